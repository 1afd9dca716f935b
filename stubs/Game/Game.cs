// Stand-in for the game itself: its start (shipped shaders, cursor, scene hook) and its scene,
// built in code for any scene name with one of each object the plugin looks for, with the game's own values.
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using SSSAO;

public static class Game
{
    public const string SharpenShader = "Hidden/YassifySharpening";
    public const string GlitchShader = "Hidden/GlitchImageEffect";
    public const string FirstScene = "Chapter1";

    /// <summary>A fresh engine with the game started; its first scene is loaded by SceneManager.LoadScene.</summary>
    public static void Boot()
    {
        Engine.Reset();
        Engine.ShippedShaders.Add(SharpenShader);
        Engine.ShippedShaders.Add(GlitchShader);
        Engine.SceneBuilder = Build;
        ZoomIn.zooming = false;
        Settings.unlockMouse = false;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    private static void Build(string scene)
    {
        RenderSettings.fog = true;
        RenderSettings.fogMode = FogMode.Exponential;
        RenderSettings.fogDensity = 0.02f;
        QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;

        var player = new GameObject("Player");
        ClimbingAbilityV2 climb = player.AddComponent<ClimbingAbilityV2>();
        player.AddComponent<Dash>();
        player.AddComponent<ZoomIn>();
        player.AddComponent<LockMouse>();
        player.AddComponent<WallMouseLook>();
        player.AddComponent<ECM.Components.MouseLook>();

        climb.defaultCamera = new GameObject("Default Camera") { tag = "MainCamera" };
        climb.defaultCamera.AddComponent<Camera>();
        climb.defaultCamera.AddComponent<PostProcessLayer>().antialiasingMode = PostProcessLayer.Antialiasing.SubpixelMorphologicalAntialiasing;
        climb.defaultCamera.GetComponent<PostProcessLayer>().subpixelMorphologicalAntialiasing.quality = SubpixelMorphologicalAntialiasing.Quality.Medium;
        climb.defaultCamera.AddComponent<AmplifyOcclusionEffect>();
        climb.defaultCamera.AddComponent<SimpleScreenSpaceAmbientOcclusion>().enabled = false;
        climb.defaultCamera.AddComponent<Crepuscular>();
        climb.defaultCamera.AddComponent<GlitchImageEffect>();
        climb.climbingCamera = new GameObject("Climbing Camera");
        climb.climbingCamera.AddComponent<Camera>().enabled = false;
        climb.climbingCamera.AddComponent<PostProcessLayer>().antialiasingMode = PostProcessLayer.Antialiasing.SubpixelMorphologicalAntialiasing;

        var systems = new GameObject("Game Systems");
        systems.AddComponent<Settings>();
        systems.AddComponent<SettingsLoader>();
        PostProcessProfile options = Profile("Game Post Processing");
        Effect<Bloom>(options).intensity.value = 2f;
        AmbientOcclusion ao = Effect<AmbientOcclusion>(options);
        ao.intensity.value = 0.5f;
        ao.quality.value = AmbientOcclusionQuality.High;
        Effect<ColorGrading>(options).contrast.value = 10f;
        Effect<Vignette>(options).intensity.value = 0.3f;
        Effect<MotionBlur>(options).shutterAngle.value = 180f;
        Effect<ScreenSpaceReflections>(options).preset.value = ScreenSpaceReflectionPreset.Low;
        systems.AddComponent<GameOptions>().postProcessing.Add(options);

        PostProcessProfile area = Profile("Area Volume");
        Effect<Vignette>(area).intensity.value = 0.45f;
        Effect<Grain>(area).intensity.value = 0.2f;
        new GameObject("Post Volume").AddComponent<PostProcessVolume>().sharedProfile = area;

        new GameObject("Fog Volume").AddComponent<FogVolumeRenderer>();
        Terrain terrain = new GameObject("Terrain").AddComponent<Terrain>();
        terrain.detailObjectDistance = 250f;
        terrain.treeDistance = 1500f;
        terrain.treeBillboardDistance = 250f;

        var hud = new GameObject("LLUI");
        Canvas hudCanvas = hud.AddComponent<Canvas>();
        CanvasScaler hudScaler = hud.AddComponent<CanvasScaler>();
        hudScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        hudScaler.referenceResolution = new Vector2(1920, 1080);
        hud.AddComponent<HideUIToggle>().LLUI = hudCanvas;

        var menu = new GameObject("Menu Canvas");
        menu.AddComponent<Canvas>();
        menu.AddComponent<CanvasScaler>().uiScaleMode = CanvasScaler.ScaleMode.ConstantPixelSize;
    }

    private static PostProcessProfile Profile(string name)
    {
        PostProcessProfile p = ScriptableObject.CreateInstance<PostProcessProfile>();
        p.name = name;
        return p;
    }

    // An effect the profile carries, active, enabled, its values overridden.
    private static T Effect<T>(PostProcessProfile p) where T : PostProcessEffectSettings
    {
        T e = p.AddSettings<T>();
        e.enabled.overrideState = true;
        e.enabled.value = true;
        foreach (var f in typeof(T).GetFields())
            if (f.GetValue(e) is ParameterOverride o) o.overrideState = true;
        return e;
    }
}
