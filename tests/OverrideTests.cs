/*
 * Checks that each override writes its value to the engine, the game's components or the UI while
 * on, and gives the game's own value back when switched off. Each test sets Cfg entries directly,
 * runs a frame for the plugin to apply them, then reads QualitySettings, RenderSettings, cameras,
 * terrain or canvases. Some checks also show the defaults of entries a test never sets, and that
 * values already handed back are not taken again.
 */
using System.Linq;
using UngodlyGFX;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class OverrideTests : HostTest
{
    [Fact]
    public void Frame_pacing_is_enforced_and_the_games_own_cap_and_vsync_come_back()
    {
        Load();
        Cfg.FpsCap.Value = 144;
        Cfg.VSyncOverride.Value = true;
        Cfg.VSyncCount.Value = 2;
        Frames();
        Assert.Equal(144, Application.targetFrameRate);
        Assert.Equal(2, QualitySettings.vSyncCount);

        Cfg.FpsCap.Value = 0;
        Cfg.VSyncOverride.Value = false;
        Frames();
        // Turning both off gives back what the game had: an uncapped -1 and vSyncCount 1.
        Assert.Equal(-1, Application.targetFrameRate);
        Assert.Equal(1, QualitySettings.vSyncCount);
    }

    [Fact]
    public void Fps_cap_0_leaves_the_games_cap_alone_and_a_game_fps_under_600_comes_back_as_is()
    {
        Load();
        Application.targetFrameRate = 90;
        Frames();
        // With FpsCap at 0, a cap the game sets itself (90) is left in force.
        Assert.Equal(90, Application.targetFrameRate);

        Find<Settings>().FPS = 120;
        Cfg.FpsCap.Value = 60;
        Frames();
        Cfg.FpsCap.Value = 0;
        Frames();
        // Switching the cap off again restores 120 from the game's Settings.FPS, which is under
        // 600, rather than the 90 in force before.
        Assert.Equal(120, Application.targetFrameRate);
    }

    [Fact]
    public void Quality_overrides_are_enforced_and_restored()
    {
        Load();
        // Anisotropic filtering is already forced on right after loading, before any entry is
        // changed.
        Assert.Equal(AnisotropicFiltering.ForceEnable, QualitySettings.anisotropicFiltering);
        Cfg.AnisoLevel.Value = 8;
        Cfg.TextureMipOverride.Value = true; Cfg.TextureMipLimit.Value = 2;
        Cfg.LodOverride.Value = true; Cfg.LodBias.Value = 3f; Cfg.MaxLodLevel.Value = 1;
        Cfg.PixelLightsOverride.Value = true;
        Cfg.ShadowsOverride.Value = true; Cfg.ShadowMode.Value = ShadowModeChoice.Disable; Cfg.ShadowResolution.Value = ShadowResChoice.Low;
        Cfg.ShadowCascades.Value = 2; Cfg.ShadowProjection.Value = ShadowProjChoice.CloseFit;
        Cfg.SoftParticles.Value = FxMode.ForceOff; Cfg.RealtimeReflectionProbes.Value = FxMode.ForceOff;
        Cfg.ParticleBudgetOverride.Value = true; Cfg.ParticleRaycastBudget.Value = 256;
        Cfg.SkinWeightsOverride.Value = true; Cfg.SkinWeights.Value = SkinWeightsChoice.TwoBones;
        Frames();

        // While filtering is forced on, Texture.anisotropicFiltering reads the forced minimum,
        // here AnisoLevel 8.
        Assert.Equal(8, Texture.anisotropicFiltering);
        Assert.Equal(2, QualitySettings.masterTextureLimit);
        Assert.Equal((3f, 1), (QualitySettings.lodBias, QualitySettings.maximumLODLevel));
        // The 20 pixel lights, the 8000 m shadow distance, soft vegetation and the 4 / 32 upload
        // values come from entries this test leaves at their defaults.
        Assert.Equal(20, QualitySettings.pixelLightCount);
        Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);
        Assert.Equal(8000f, QualitySettings.shadowDistance);
        Assert.Equal(ShadowResolution.Low, QualitySettings.shadowResolution);
        Assert.Equal(2, QualitySettings.shadowCascades);
        Assert.Equal(ShadowProjection.CloseFit, QualitySettings.shadowProjection);
        Assert.False(QualitySettings.softParticles);
        Assert.False(QualitySettings.realtimeReflectionProbes);
        Assert.True(QualitySettings.softVegetation);
        Assert.Equal(256, QualitySettings.particleRaycastBudget);
        Assert.Equal(SkinWeights.TwoBones, QualitySettings.skinWeights);
        Assert.Equal((4, 32), (QualitySettings.asyncUploadTimeSlice, QualitySettings.asyncUploadBufferSize));

        Cfg.AnisoEnable.Value = false;
        Cfg.TextureMipOverride.Value = false; Cfg.LodOverride.Value = false; Cfg.PixelLightsOverride.Value = false;
        Cfg.ShadowsOverride.Value = false; Cfg.SoftParticles.Value = FxMode.GameDefault; Cfg.RealtimeReflectionProbes.Value = FxMode.GameDefault;
        Cfg.ParticleBudgetOverride.Value = false; Cfg.SkinWeightsOverride.Value = false; Cfg.AsyncUploadBoost.Value = false;
        Frames();

        Assert.Equal(AnisotropicFiltering.Disable, QualitySettings.anisotropicFiltering);
        // When not forced, Texture.anisotropicFiltering reads the global maximum of 16.
        Assert.Equal(16, Texture.anisotropicFiltering);
        Assert.Equal(0, QualitySettings.masterTextureLimit);
        Assert.Equal((1f, 0), (QualitySettings.lodBias, QualitySettings.maximumLODLevel));
        Assert.Equal(4, QualitySettings.pixelLightCount);
        Assert.Equal((ShadowQuality.All, 150f, ShadowResolution.High, 4, ShadowProjection.StableFit),
            (QualitySettings.shadows, QualitySettings.shadowDistance, QualitySettings.shadowResolution, QualitySettings.shadowCascades, QualitySettings.shadowProjection));
        Assert.True(QualitySettings.softParticles);
        Assert.True(QualitySettings.realtimeReflectionProbes);
        Assert.Equal(4096, QualitySettings.particleRaycastBudget);
        Assert.Equal(SkinWeights.FourBones, QualitySettings.skinWeights);
        Assert.Equal((2, 16), (QualitySettings.asyncUploadTimeSlice, QualitySettings.asyncUploadBufferSize));
    }

    [Theory]
    [InlineData(1, 2)]
    [InlineData(3, 4)]
    public void Shadow_cascades_1_and_3_are_rounded_up(int configured, int written)
    {
        // Unity uses 0, 2 or 4 shadow cascades, so 1 is written as 2 and 3 as 4.
        Load();
        Cfg.ShadowsOverride.Value = true;
        Cfg.ShadowCascades.Value = configured;
        Frames();
        Assert.Equal(written, QualitySettings.shadowCascades);
    }

    [Fact]
    public void Fov_clip_planes_and_fog_are_enforced_and_restored()
    {
        // alsoInScene adds a camera with no special role, to show which overrides reach every
        // camera.
        Load(alsoInScene: s => new GameObject("Map Camera").AddComponent<Camera>());
        Cfg.FovOverride.Value = true; Cfg.Fov.Value = 110f;
        Cfg.FarClipOverride.Value = true; Cfg.NearClipOverride.Value = true;
        Cfg.FogOverride.Value = true; Cfg.FogDensityMult.Value = 2f;
        Camera other = Find<Camera>("Map Camera");
        Frames();

        // One FOV value reaches the game's Settings, the Dash and ZoomIn defaults, and both game
        // cameras.
        Assert.Equal(110f, Find<Settings>().FOV);
        Assert.Equal((110f, 110f), (Find<Dash>().defaultFOV, Find<ZoomIn>().defaultFOV));
        Assert.Equal((110f, 110f), (DefaultCam.fieldOfView, ClimbCam.fieldOfView));
        // The far clip reaches all three cameras, but the near clip of 0.05 reaches only the
        // default and climbing cameras, so the extra camera keeps 0.3.
        Assert.All(new[] { DefaultCam, ClimbCam, other }, c => Assert.Equal(70000f, c.farClipPlane));
        Assert.Equal((0.05f, 0.05f, 0.3f), (DefaultCam.nearClipPlane, ClimbCam.nearClipPlane, other.nearClipPlane));
        // Fog density is the game's 0.02 times the multiplier 2.
        Assert.Equal(0.04f, RenderSettings.fogDensity, 5);

        // While zooming, or while Dash holds the FOV, the cameras are left alone.
        ZoomIn.zooming = true;
        Cfg.Fov.Value = 100f;
        Frames();
        Assert.Equal((100f, 110f), (Find<Settings>().FOV, DefaultCam.fieldOfView));
        ZoomIn.zooming = false;
        Find<Dash>().allowExternalFOVChange = false;
        Cfg.Fov.Value = 95f;
        Frames();
        // While Dash refuses outside changes, ZoomIn's default still takes 95 but the camera keeps
        // 110.
        Assert.Equal((95f, 110f), (Find<ZoomIn>().defaultFOV, DefaultCam.fieldOfView));
        Find<Dash>().allowExternalFOVChange = true;

        Cfg.FogEnabled.Value = false;
        Frames();
        Assert.False(RenderSettings.fog);

        Cfg.FovOverride.Value = false; Cfg.FarClipOverride.Value = false; Cfg.NearClipOverride.Value = false; Cfg.FogOverride.Value = false;
        Frames();
        Assert.Equal((90f, 90f), (Find<Settings>().FOV, DefaultCam.fieldOfView));
        Assert.All(new[] { DefaultCam, ClimbCam, other }, c => Assert.Equal(1000f, c.farClipPlane));
        Assert.Equal(0.3f, DefaultCam.nearClipPlane);
        Assert.True(RenderSettings.fog);
        Assert.Equal(0.02f, RenderSettings.fogDensity);
    }

    [Theory]
    [InlineData(10f, 110f, 5f, 55f)]
    // An inverted baseline keeps a span of 0.01, divided like the rest.
    [InlineData(50f, 40f, 25f, 25.005f)]
    public void Linear_fog_pulls_both_ends_toward_the_camera(float start, float end, float newStart, float newEnd)
    {
        Load();
        RenderSettings.fogMode = FogMode.Linear;
        RenderSettings.fogStartDistance = start;
        RenderSettings.fogEndDistance = end;
        Cfg.FogOverride.Value = true;
        Cfg.FogDensityMult.Value = 2f;
        Frames();
        // Both distances are divided by the multiplier 2, so 10 and 110 become 5 and 55. The
        // inverted 50 and 40 is taken as 50 and 50.01, giving 25 and 25.005.
        Assert.Equal(newStart, RenderSettings.fogStartDistance, 4);
        Assert.Equal(newEnd, RenderSettings.fogEndDistance, 4);
    }

    [Fact]
    public void World_fx_are_forced_tweaked_and_restored()
    {
        Load();
        var amplify = Find<AmplifyOcclusionEffect>();
        var sssao = Find<SSSAO.SimpleScreenSpaceAmbientOcclusion>();
        Cfg.AmplifyAoMode.Value = FxMode.ForceOff;
        Cfg.SssaoMode.Value = FxMode.ForceOn;
        Cfg.SssaoTweak.Value = true; Cfg.SssaoQuality.Value = SssaoQualityChoice.Ultrahigh; Cfg.SssaoDownsampling.Value = 2;
        Cfg.FogVolumePerf.Value = true;
        Cfg.GodRaysMode.Value = FxMode.ForceOff;
        Cfg.TerrainOverride.Value = true;
        Frames();

        Assert.False(amplify.enabled);
        Assert.True(sssao.enabled);
        Assert.Equal((SSSAO.SimpleScreenSpaceAmbientOcclusion.Quality.Ultrahigh, 2), (sssao.m_Quality, sssao.m_Downsampling));
        // FogVolumePerf sets the fog volume renderer's downsample to 2, and the game's 1 comes
        // back below.
        Assert.Equal(2, Find<FogVolumeRenderer>()._Downsample);
        Assert.False(Find<Crepuscular>().enabled);
        var t = Find<Terrain>();
        // The terrain override writes density 1 and distances 400, 2500 and 500, and the game's
        // own 250, 1500 and 250 come back below.
        Assert.Equal((1f, 400f, 2500f, 500f), (t.detailObjectDensity, t.detailObjectDistance, t.treeDistance, t.treeBillboardDistance));

        Cfg.AmplifyAoMode.Value = FxMode.ForceOn;
        Cfg.AmplifyAoTweak.Value = true; Cfg.AmplifyAoIntensity.Value = 0.5f; Cfg.AmplifyAoSamples.Value = AmplifySamplesChoice.VeryHigh;
        Frames();
        Assert.True(amplify.enabled);
        // Blur sharpness becomes 15 even though no entry here sets it, and it returns to the
        // game's 10 once the tweak is off.
        Assert.Equal((0.5f, AmplifyOcclusion.SampleCountLevel.VeryHigh, 15f), (amplify.Intensity, amplify.SampleCount, amplify.BlurSharpness));

        Cfg.AmplifyAoMode.Value = FxMode.GameDefault; Cfg.AmplifyAoTweak.Value = false;
        Cfg.SssaoMode.Value = FxMode.GameDefault; Cfg.SssaoTweak.Value = false;
        Cfg.FogVolumePerf.Value = false; Cfg.GodRaysMode.Value = FxMode.GameDefault; Cfg.TerrainOverride.Value = false;
        Frames();
        Assert.True(amplify.enabled);
        Assert.Equal((1f, AmplifyOcclusion.SampleCountLevel.Medium, 10f), (amplify.Intensity, amplify.SampleCount, amplify.BlurSharpness));
        // SSSAO returns to disabled, the state the game had before it was forced on.
        Assert.False(sssao.enabled);
        Assert.Equal((SSSAO.SimpleScreenSpaceAmbientOcclusion.Quality.High, 1), (sssao.m_Quality, sssao.m_Downsampling));
        Assert.Equal(1, Find<FogVolumeRenderer>()._Downsample);
        Assert.True(Find<Crepuscular>().enabled);
        Assert.Equal((1f, 250f, 1500f, 250f), (t.detailObjectDensity, t.detailObjectDistance, t.treeDistance, t.treeBillboardDistance));

        // Given back once: the game's own later changes stay.
        amplify.enabled = false; amplify.Intensity = 0.3f;
        sssao.enabled = true;
        Find<Crepuscular>().enabled = false;
        // 130 frames span over two seconds at the 60 FPS the overlay test reports, past the
        // default ReconcileSeconds of 2, and still none of the game's changes is undone.
        Frames(130);
        Assert.Equal((false, 0.3f, true, false), (amplify.enabled, amplify.Intensity, sssao.enabled, Find<Crepuscular>().enabled));
    }

    [Fact]
    public void Ui_canvases_are_scaled_excluded_pixel_snapped_faded_and_restored()
    {
        Load();
        var hud = Find<CanvasScaler>("LLUI");
        var menu = Find<CanvasScaler>("Menu Canvas");
        Cfg.UiScaleEnable.Value = true; Cfg.HudScale.Value = 2f; Cfg.MenuScale.Value = 1.5f;
        Cfg.ForcePixelPerfectUi.Value = true;
        Cfg.HudOpacity.Value = 0.5f;
        Frames();

        // Hud scale 2 halves the reference resolution from 1920×1080 to 960×540, while the menu
        // canvas takes 1.5 directly as its scale factor.
        Assert.Equal((960f, 540f), (hud.referenceResolution.x, hud.referenceResolution.y));
        Assert.Equal(1.5f, menu.scaleFactor);
        Assert.True(hud.GetComponent<Canvas>().pixelPerfect);
        Assert.Equal(0.5f, hud.GetComponent<CanvasGroup>().alpha);

        // Names are separated by commas and matched without regard to case, so MENU catches Menu
        // Canvas, while "nothing" matches no canvas and changes nothing.
        Cfg.UiExcludeCanvases.Value = "nothing, MENU";
        Frames();
        // An excluded canvas gets its scale factor and pixel snapping back at once, while the HUD
        // keeps its scaling.
        Assert.Equal(1f, menu.scaleFactor);
        Assert.False(menu.GetComponent<Canvas>().pixelPerfect);
        Assert.Equal(960f, hud.referenceResolution.x);

        Cfg.UiScaleEnable.Value = false; Cfg.ForcePixelPerfectUi.Value = false; Cfg.HudOpacity.Value = 1f;
        Frames();
        Assert.Equal((1920f, 1080f), (hud.referenceResolution.x, hud.referenceResolution.y));
        Assert.False(hud.GetComponent<Canvas>().pixelPerfect);
        // The CanvasGroup used for the fade is removed once opacity is back at 1, so only the
        // override needed it.
        Assert.Null(hud.GetComponent<CanvasGroup>());
    }
}
