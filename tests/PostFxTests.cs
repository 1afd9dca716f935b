/*
 * Checks that post-processing overrides set through Cfg reach the game's profile, the volume's
 * profile and both camera layers, and that switching them back hands the game its own values. Each
 * test calls Load, sets config entries, calls Frames, then reads the results through Effect, which
 * wraps TryGetSettings. Values are given back once: changes the game makes afterwards must survive
 * later frames. The same flow covers forced, added and tweaked effects, ambient occlusion and
 * reflection presets, and anti-aliasing.
 */
using System.Linq;
using UngodlyGFX;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

public class PostFxTests : HostTest
{
    /// <summary>
    /// Read anew on each access, so every assert sees the first profile that GameOptions holds at
    /// that moment.
    /// </summary>
    private static PostProcessProfile GameProfile { get { return Find<GameOptions>().postProcessing[0]; } }

    /// <summary>
    /// Returns null when the profile has no setting of type T, because TryGetSettings sets its out
    /// value to null in that case; the Assert.Null checks further down depend on this.
    /// </summary>
    private static T Effect<T>(PostProcessProfile p) where T : PostProcessEffectSettings
    {
        p.TryGetSettings(out T e);
        return e;
    }

    [Fact]
    public void Profiles_get_effects_forced_added_tweaked_and_restored()
    {
        Load();
        // The volume's shared profile is a second profile that the vignette tweak must also edit.
        PostProcessProfile volume = Find<PostProcessVolume>().sharedProfile;
        Cfg.GrainMode.Value = FxMode.ForceOn;
        Cfg.BloomMode.Value = FxMode.ForceOff;
        Cfg.VignetteTweak.Value = true;
        Cfg.MotionBlurTweak.Value = true; Cfg.MotionBlurSamples.Value = 16;
        Frames();

        // Grain is absent before forcing, as the null check after GameDefault shows, so forcing it
        // on must add a setting that is active, enabled and at intensity 0.3.
        Grain added = Effect<Grain>(GameProfile);
        Assert.True(added.active && added.enabled.value);
        Assert.Equal(0.3f, added.intensity.value);
        Assert.False(Effect<Bloom>(GameProfile).active);
        Assert.Equal(0.35f, Effect<Vignette>(GameProfile).intensity.value);
        Assert.Equal(0.35f, Effect<Vignette>(volume).intensity.value);
        // The volume's vignette must also have overrideState set; without it the volume's 0.35
        // would not take part in blending.
        Assert.True(Effect<Vignette>(volume).intensity.overrideState);
        Assert.Equal((270f, 16), (Effect<MotionBlur>(GameProfile).shutterAngle.value, Effect<MotionBlur>(GameProfile).sampleCount.value));

        Cfg.GrainMode.Value = FxMode.GameDefault;
        Cfg.BloomMode.Value = FxMode.GameDefault;
        Cfg.VignetteTweak.Value = false;
        Cfg.MotionBlurTweak.Value = false;
        Frames();

        Assert.Null(Effect<Grain>(GameProfile));
        Assert.True(Effect<Bloom>(GameProfile).active);
        // Each profile gets its own original back: 0.3 on the game's profile and 0.45 on the
        // volume, not one shared value.
        Assert.Equal((0.3f, 0.45f), (Effect<Vignette>(GameProfile).intensity.value, Effect<Vignette>(volume).intensity.value));
        // Motion blur returns from 270 and 16 to the game's 180 and 10.
        Assert.Equal((180f, 10), (Effect<MotionBlur>(GameProfile).shutterAngle.value, Effect<MotionBlur>(GameProfile).sampleCount.value));

        // Given back once: the game's own later changes stay.
        Effect<Bloom>(GameProfile).active = false;
        Find<GameOptions>().SetGFXMotionBlurSlider(90f);
        // 130 frames pass with no override active, and the game's bloom and 90 degree shutter
        // angle must remain.
        Frames(130);
        Assert.False(Effect<Bloom>(GameProfile).active);
        Assert.Equal(90f, Effect<MotionBlur>(GameProfile).shutterAngle.value);
    }

    [Fact]
    public void A_fresh_config_leaves_the_games_own_effect_changes_alone()
    {
        Load();
        // No Cfg entry is touched in this test, so nothing should be captured or restored over the
        // game's own edits.
        Find<GameOptions>().SetGFXMotionBlurSlider(90f);
        Effect<Bloom>(GameProfile).active = false;
        Find<AmplifyOcclusionEffect>().enabled = false;
        Find<AmplifyOcclusionEffect>().Intensity = 0.3f;
        Frames(130);

        Assert.Equal(90f, Effect<MotionBlur>(GameProfile).shutterAngle.value);
        Assert.False(Effect<Bloom>(GameProfile).active);
        Assert.Equal((false, 0.3f), (Find<AmplifyOcclusionEffect>().enabled, Find<AmplifyOcclusionEffect>().Intensity));
    }

    [Fact]
    public void A_volume_with_its_own_profile_instance_is_edited_there()
    {
        Load();
        // Reading profile gives the volume its own instance, separate from sharedProfile, so the
        // override must land on that instance.
        PostProcessProfile own = Find<PostProcessVolume>().profile;
        Cfg.GrainMode.Value = FxMode.ForceOff;
        Frames();

        Assert.False(Effect<Grain>(own).active);
        // The shared asset keeps grain active, which shows the edit did not leak into it.
        Assert.True(Effect<Grain>(Find<PostProcessVolume>().sharedProfile).active);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Ao_quality_and_ssr_preset_are_put_back_when_their_override_or_the_master_switch_ends(bool byMasterSwitch)
    {
        Load();
        Cfg.PpAoTweak.Value = true;
        Cfg.PpAoQuality.Value = AoQualityChoice.Lowest;
        Cfg.SsrMode.Value = FxMode.ForceOn;
        Cfg.SsrPreset.Value = SsrPresetChoice.Overkill;
        Frames();
        Assert.Equal(AmbientOcclusionQuality.Lowest, Effect<AmbientOcclusion>(GameProfile).quality.value);
        Assert.Equal(ScreenSpaceReflectionPreset.Overkill, Effect<ScreenSpaceReflections>(GameProfile).preset.value);

        // Both ways of ending the overrides must restore the High quality and Low preset.
        if (byMasterSwitch) Cfg.MasterEnable.Value = false;
        else { Cfg.PpAoTweak.Value = false; Cfg.SsrMode.Value = FxMode.GameDefault; }
        Frames();
        Assert.Equal(AmbientOcclusionQuality.High, Effect<AmbientOcclusion>(GameProfile).quality.value);
        Assert.Equal(ScreenSpaceReflectionPreset.Low, Effect<ScreenSpaceReflections>(GameProfile).preset.value);
    }

    [Fact]
    public void Anti_aliasing_is_set_on_every_camera_layer_and_given_back()
    {
        Load();
        // Both gameplay cameras carry a layer, and every AA setting must reach each of them.
        PostProcessLayer[] layers = { DefaultCam.GetComponent<PostProcessLayer>(), ClimbCam.GetComponent<PostProcessLayer>() };
        Cfg.AaMode.Value = AaChoice.Off;
        Frames();
        Assert.All(layers, l => Assert.Equal(PostProcessLayer.Antialiasing.None, l.antialiasingMode));

        Cfg.AaMode.Value = AaChoice.FXAA; Cfg.FxaaFastMode.Value = true;
        // Set to true by hand so that the FXAA choice is seen writing keepAlpha back to false.
        layers[0].fastApproximateAntialiasing.keepAlpha = true;
        Frames();
        Assert.Equal(PostProcessLayer.Antialiasing.FastApproximateAntialiasing, layers[0].antialiasingMode);
        Assert.True(layers[0].fastApproximateAntialiasing.fastMode);
        Assert.False(layers[0].fastApproximateAntialiasing.keepAlpha);

        Cfg.AaMode.Value = AaChoice.SMAA; Cfg.SmaaQuality.Value = SmaaQualityChoice.Low;
        Frames();
        Assert.Equal(PostProcessLayer.Antialiasing.SubpixelMorphologicalAntialiasing, layers[1].antialiasingMode);
        Assert.Equal(SubpixelMorphologicalAntialiasing.Quality.Low, layers[1].subpixelMorphologicalAntialiasing.quality);

        Cfg.AaMode.Value = AaChoice.TAA; Cfg.TaaSharpness.Value = 1.5f; Cfg.TaaMotionBlend.Value = 0.6f;
        Frames();
        Assert.Equal(PostProcessLayer.Antialiasing.TemporalAntialiasing, layers[0].antialiasingMode);
        Assert.Equal((1.5f, 0.6f), (layers[0].temporalAntialiasing.sharpness, layers[0].temporalAntialiasing.motionBlending));

        Cfg.AaMode.Value = AaChoice.GameDefault;
        Frames();
        // GameDefault restores every sub-setting the overrides wrote: SMAA on both layers, Medium
        // quality, TAA 0.25 and 0.85, and FXAA fast mode off.
        Assert.All(layers, l => Assert.Equal(PostProcessLayer.Antialiasing.SubpixelMorphologicalAntialiasing, l.antialiasingMode));
        Assert.Equal(SubpixelMorphologicalAntialiasing.Quality.Medium, layers[0].subpixelMorphologicalAntialiasing.quality);
        Assert.Equal((0.25f, 0.85f), (layers[0].temporalAntialiasing.sharpness, layers[0].temporalAntialiasing.motionBlending));
        Assert.False(layers[0].fastApproximateAntialiasing.fastMode);
    }
}
