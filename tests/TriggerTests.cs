/*
 * Checks when overrides are reasserted after something else changes the values they control. A
 * game setter is undone by the next frame, while a settings load and a camera switch are checked
 * with no Frames call in between, so the override must already be back. A scene load records the
 * new scene's originals, and a delayed reconcile restores stomped values. Turning the master
 * switch off returns the game's values, removes the added camera components, and then leaves later
 * game changes alone.
 */
using System.Linq;
using HarmonyLib;
using UngodlyGFX;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TriggerTests : HostTest
{
    [Fact]
    public void A_game_setter_that_stomps_an_override_is_undone_by_the_next_frame()
    {
        Load();
        Find<GameOptions>().SetGFXAnisotropicFiltering(2);
        // Right after the setter the game's Disable value stands; one frame later ForceEnable is
        // back.
        Assert.Equal(AnisotropicFiltering.Disable, QualitySettings.anisotropicFiltering);
        Frames();
        Assert.Equal(AnisotropicFiltering.ForceEnable, QualitySettings.anisotropicFiltering);
    }

    [Fact]
    public void The_game_loading_its_settings_gets_the_overrides_back_at_once()
    {
        Load();
        Cfg.FpsCap.Value = 144;
        Cfg.FovOverride.Value = true;
        Frames();
        Find<Settings>().FOV = 80f;
        // Calls the private Start through reflection; the asserts follow directly, so the
        // overrides must be reapplied inside that call.
        AccessTools.Method(typeof(SettingsLoader), "Start").Invoke(Find<SettingsLoader>(), null);

        Assert.Equal(144, Application.targetFrameRate);
        Assert.Equal((105f, 105f), (Find<Settings>().FOV, DefaultCam.fieldOfView));
    }

    [Fact]
    public void A_camera_switch_reasserts_the_overrides_on_the_gameplay_cameras_at_once()
    {
        Load();
        Cfg.FovOverride.Value = true;
        Cfg.AaMode.Value = AaChoice.Off;
        Frames();
        ClimbCam.fieldOfView = 70f;
        ClimbCam.GetComponent<PostProcessLayer>().antialiasingMode = PostProcessLayer.Antialiasing.TemporalAntialiasing;
        // No frame passes before the asserts, so the camera switch itself must restore 105 degrees
        // and AA off on the climbing camera.
        Find<ClimbingAbilityV2>().ActivateClimbingCamera();

        Assert.Equal(105f, ClimbCam.fieldOfView);
        Assert.Equal(PostProcessLayer.Antialiasing.None, ClimbCam.GetComponent<PostProcessLayer>().antialiasingMode);
    }

    [Fact]
    public void A_scene_load_takes_the_new_scenes_own_originals()
    {
        Load();
        Cfg.FarClipOverride.Value = true;
        Frames();
        SceneManager.LoadScene("Chapter2");
        // Set after the load and before the frame, so 500 is what gets recorded as this scene's
        // original.
        DefaultCam.farClipPlane = 500f;
        Frames();
        Assert.Equal(70000f, DefaultCam.farClipPlane);

        Cfg.FarClipOverride.Value = false;
        Frames();
        // Getting 500 rather than the first scene's value shows the original was taken from the
        // new scene.
        Assert.Equal(500f, DefaultCam.farClipPlane);
    }

    [Fact]
    public void The_watchdog_restores_a_stomped_value_after_reconcile_seconds()
    {
        Load();
        Cfg.LodOverride.Value = true;
        Frames();
        QualitySettings.lodBias = 0.5f;
        Frames(60);
        // After 60 frames the stomped 0.5 still holds, and only after 61 more, 121 in all, is 4
        // back, so the restore waits for a delay rather than running every frame.
        Assert.Equal(0.5f, QualitySettings.lodBias);
        Frames(61);
        Assert.Equal(4f, QualitySettings.lodBias);
    }

    [Fact]
    public void Master_off_gives_the_game_its_own_values_back_and_strips_the_camera_components()
    {
        Load();
        Cfg.FpsCap.Value = 30; Cfg.FovOverride.Value = true; Cfg.FogOverride.Value = true; Cfg.FogEnabled.Value = false;
        Cfg.AmplifyAoMode.Value = FxMode.ForceOff; Cfg.UiScaleEnable.Value = true; Cfg.HudScale.Value = 2f; Cfg.HudOpacity.Value = 0.5f;
        Cfg.BloomMode.Value = FxMode.ForceOff; Cfg.GrainMode.Value = FxMode.ForceOn; Cfg.AaMode.Value = AaChoice.TAA;
        Cfg.RenderScaleEnable.Value = true; Cfg.SharpenEnable.Value = true;
        Frames(2);

        Cfg.MasterEnable.Value = false;
        Frames(2);
        Assert.Equal(-1, Application.targetFrameRate);
        Assert.Equal(AnisotropicFiltering.Disable, QualitySettings.anisotropicFiltering);
        Assert.Equal(90f, DefaultCam.fieldOfView);
        Assert.True(RenderSettings.fog);
        Assert.True(Find<AmplifyOcclusionEffect>().enabled);
        Assert.Equal(1920f, Find<CanvasScaler>("LLUI").referenceResolution.x);
        // The HUD opacity override's CanvasGroup must be removed, not just reset.
        Assert.Null(Find<CanvasGroup>());
        PostProcessProfile profile = Find<GameOptions>().postProcessing[0];
        Assert.True(profile.settings.OfType<Bloom>().Single().active);
        Assert.Empty(profile.settings.OfType<Grain>());
        Assert.Equal(PostProcessLayer.Antialiasing.SubpixelMorphologicalAntialiasing, DefaultCam.GetComponent<PostProcessLayer>().antialiasingMode);
        Assert.Null(DefaultCam.GetComponent<SuperSampler>());
        Assert.Null(DefaultCam.GetComponent<UngodlySharpen>());
        // Only the game's own glitch shader blit remains on DefaultCam once the sharpen and
        // render-scale components are gone.
        Assert.Equal(Game.GlitchShader, Engine.Rendered[DefaultCam].Blits.Single().Shader);

        // Given back once: while off, the game's own changes stay.
        profile.settings.OfType<Bloom>().Single().active = false;
        Find<AmplifyOcclusionEffect>().enabled = false;
        Frames(130);
        Assert.False(profile.settings.OfType<Bloom>().Single().active);
        Assert.False(Find<AmplifyOcclusionEffect>().enabled);
    }
}
