/*
 * Declares the plugin's settings as static BepInEx ConfigEntry fields on Cfg and registers them in
 * Bind against a ConfigFile. Each registration gives an entry a section, key, default, user-facing
 * description and, for many numeric entries, an AcceptableValueRange. The fields stay null until
 * Bind runs, so Bind has to be called before any other code reads them. After that, each entry's
 * Value holds the saved value, or the default when none is saved. Numeric prefixes on the section
 * names group the entries into eight sections, from Master to Overlay, and nothing in this class
 * reads the values.
 */
using BepInEx.Configuration;
using UnityEngine;

namespace UngodlyGFX
{
    /// <summary>
    /// Static, so the entries form one process-wide set of handles; readers go through each entry's
    /// Value property, and touching any field before Bind has assigned it throws a
    /// NullReferenceException.
    /// </summary>
    internal static class Cfg
    {
        /// <summary>
        /// Master section handles. The bool and KeyCode entries carry no acceptable-value object,
        /// so any value of the type is accepted as saved.
        /// </summary>
        public static ConfigEntry<bool> MasterEnable;
        /// <summary>
        /// MenuKey and OverlayKey are independent entries, and nothing here stops a user from
        /// giving both the same key.
        /// </summary>
        public static ConfigEntry<KeyCode> MenuKey;
        public static ConfigEntry<KeyCode> OverlayKey;
        public static ConfigEntry<bool> PauseWhileMenuOpen;
        /// <summary>
        /// Polling period in seconds for whatever code reads it; the only constraint kept here is
        /// the 0.5 to 10 range applied in Bind.
        /// </summary>
        public static ConfigEntry<float> ReconcileSeconds;
        public static ConfigEntry<bool> VerboseLogging;
        /// <summary>
        /// Display section. FpsCap uses 0 as a "leave alone" sentinel rather than a literal cap, so
        /// a reader must test for 0 before treating it as a rate.
        /// </summary>
        public static ConfigEntry<int> FpsCap;
        /// <summary>
        /// VSyncOverride is the gate and VSyncCount the value; per their descriptions the count
        /// only matters while the gate is ON.
        /// </summary>
        public static ConfigEntry<bool> VSyncOverride;
        public static ConfigEntry<int> VSyncCount;
        /// <summary>
        /// RenderScaleEnable gates RenderScale and RenderScaleFilter; the scale default of 1.5 has
        /// no effect while the switch keeps its default of false.
        /// </summary>
        public static ConfigEntry<bool> RenderScaleEnable;
        public static ConfigEntry<float> RenderScale;
        public static ConfigEntry<ScaleFilter> RenderScaleFilter;
        /// <summary>
        /// Quality section. Most entries come in pairs: a bool gate named ...Override or ...Enable
        /// followed by the value it releases.
        /// </summary>
        public static ConfigEntry<bool> AnisoEnable;
        public static ConfigEntry<int> AnisoLevel;
        /// <summary>
        /// Gate and value for the global mip limit; the limit defaults to 0, so enabling the gate
        /// alone changes nothing until the limit is raised.
        /// </summary>
        public static ConfigEntry<bool> TextureMipOverride;
        public static ConfigEntry<int> TextureMipLimit;
        /// <summary>
        /// LodOverride releases both LodBias and MaxLodLevel together; neither value has its own
        /// switch.
        /// </summary>
        public static ConfigEntry<bool> LodOverride;
        public static ConfigEntry<float> LodBias;
        public static ConfigEntry<int> MaxLodLevel;
        /// <summary>
        /// Gate and count for per-pixel lights; the count's default of 20 applies only once the
        /// gate is ON.
        /// </summary>
        public static ConfigEntry<bool> PixelLightsOverride;
        public static ConfigEntry<int> PixelLightCount;
        /// <summary>
        /// ShadowsOverride is the single gate for the five shadow entries that follow it, from
        /// ShadowMode through ShadowProjection.
        /// </summary>
        public static ConfigEntry<bool> ShadowsOverride;
        public static ConfigEntry<ShadowModeChoice> ShadowMode;
        public static ConfigEntry<float> ShadowDistance;
        public static ConfigEntry<ShadowResChoice> ShadowResolution;
        public static ConfigEntry<int> ShadowCascades;
        public static ConfigEntry<ShadowProjChoice> ShadowProjection;
        /// <summary>
        /// Four FxMode entries with no separate gate; the mode itself carries the choice, and every
        /// FxMode entry bound here defaults to GameDefault.
        /// </summary>
        public static ConfigEntry<FxMode> SoftParticles;
        public static ConfigEntry<FxMode> SoftVegetation;
        public static ConfigEntry<FxMode> RealtimeReflectionProbes;
        public static ConfigEntry<FxMode> BillboardsFaceCamera;
        /// <summary>
        /// Gate and value for the particle raycast budget; the value only applies while the gate is
        /// ON.
        /// </summary>
        public static ConfigEntry<bool> ParticleBudgetOverride;
        public static ConfigEntry<int> ParticleRaycastBudget;
        /// <summary>
        /// Gate and choice for skin weights; the Unlimited default applies only once the gate is
        /// ON.
        /// </summary>
        public static ConfigEntry<bool> SkinWeightsOverride;
        public static ConfigEntry<SkinWeightsChoice> SkinWeights;
        /// <summary>
        /// One of only two Quality switches that default to true (AnisoEnable is the other); no
        /// entry stores the time-slice and buffer sizes its description quotes.
        /// </summary>
        public static ConfigEntry<bool> AsyncUploadBoost;
        /// <summary>
        /// Camera &amp; World section. FOV, far clip and near clip each pair a gate with a float
        /// value.
        /// </summary>
        public static ConfigEntry<bool> FovOverride;
        public static ConfigEntry<float> Fov;
        public static ConfigEntry<bool> FarClipOverride;
        public static ConfigEntry<float> FarClip;
        public static ConfigEntry<bool> NearClipOverride;
        public static ConfigEntry<float> NearClip;
        /// <summary>
        /// FogOverride gates both FogEnabled and FogDensityMult; FogEnabled defaults to true, so
        /// turning the gate on keeps fog and only scales it.
        /// </summary>
        public static ConfigEntry<bool> FogOverride;
        public static ConfigEntry<bool> FogEnabled;
        public static ConfigEntry<float> FogDensityMult;
        /// <summary>
        /// PostFX section. AaMode picks the algorithm, and the TAA, SMAA and FXAA entries after it
        /// each describe themselves as tuning only their own mode.
        /// </summary>
        public static ConfigEntry<AaChoice> AaMode;
        public static ConfigEntry<float> TaaSharpness;
        public static ConfigEntry<float> TaaJitter;
        public static ConfigEntry<float> TaaStationaryBlend;
        public static ConfigEntry<float> TaaMotionBlend;
        public static ConfigEntry<SmaaQualityChoice> SmaaQuality;
        public static ConfigEntry<bool> FxaaFastMode;
        /// <summary>
        /// Bloom shows the PostFX pattern: an FxMode switch, a Tweak bool that lets the sliders
        /// overwrite authored values, then the sliders themselves.
        /// </summary>
        public static ConfigEntry<FxMode> BloomMode;
        public static ConfigEntry<bool> BloomTweak;
        public static ConfigEntry<float> BloomIntensity;
        public static ConfigEntry<float> BloomThreshold;
        public static ConfigEntry<float> BloomSoftKnee;
        public static ConfigEntry<float> BloomDiffusion;
        public static ConfigEntry<float> BloomAnamorphic;
        public static ConfigEntry<bool> BloomFastMode;
        /// <summary>
        /// Same Mode / Tweak / sliders pattern for the PpAo entries; PpAoTweak's description names
        /// the four entries that follow it.
        /// </summary>
        public static ConfigEntry<FxMode> PpAoMode;
        public static ConfigEntry<bool> PpAoTweak;
        public static ConfigEntry<float> PpAoIntensity;
        public static ConfigEntry<float> PpAoRadius;
        public static ConfigEntry<AoQualityChoice> PpAoQuality;
        public static ConfigEntry<bool> PpAoAmbientOnly;
        /// <summary>
        /// ColorTweak has no FxMode partner; the five grading floats that follow all default to 0,
        /// the neutral point of each.
        /// </summary>
        public static ConfigEntry<bool> ColorTweak;
        public static ConfigEntry<float> PostExposure;
        public static ConfigEntry<float> ColorContrast;
        public static ConfigEntry<float> ColorSaturation;
        public static ConfigEntry<float> ColorTemperature;
        public static ConfigEntry<float> ColorTint;
        /// <summary>
        /// Vignette, ChromAb, MotionBlur and Grain each repeat the Mode / Tweak / sliders pattern
        /// with their own slider set.
        /// </summary>
        public static ConfigEntry<FxMode> VignetteMode;
        public static ConfigEntry<bool> VignetteTweak;
        public static ConfigEntry<float> VignetteIntensity;
        public static ConfigEntry<float> VignetteSmoothness;
        public static ConfigEntry<FxMode> ChromAbMode;
        public static ConfigEntry<bool> ChromAbTweak;
        public static ConfigEntry<float> ChromAbIntensity;
        public static ConfigEntry<bool> ChromAbFastMode;
        public static ConfigEntry<FxMode> MotionBlurMode;
        public static ConfigEntry<bool> MotionBlurTweak;
        public static ConfigEntry<float> MotionBlurShutter;
        public static ConfigEntry<int> MotionBlurSamples;
        public static ConfigEntry<FxMode> GrainMode;
        public static ConfigEntry<bool> GrainTweak;
        public static ConfigEntry<float> GrainIntensity;
        public static ConfigEntry<float> GrainSize;
        public static ConfigEntry<bool> GrainColored;
        /// <summary>
        /// AutoExposureMode and DofMode are bare FxMode switches with no Tweak or slider entries.
        /// </summary>
        public static ConfigEntry<FxMode> AutoExposureMode;
        public static ConfigEntry<FxMode> DofMode;
        /// <summary>
        /// SsrMode switches SSR, and SsrPreset picks its quality step; the preset only matters when
        /// SSR ends up on.
        /// </summary>
        public static ConfigEntry<FxMode> SsrMode;
        public static ConfigEntry<SsrPresetChoice> SsrPreset;
        /// <summary>
        /// WorldFX section. The AmplifyAo block is the largest Mode / Tweak group: ten entries
        /// follow the Tweak flag, including a distance fade with its own bool gate.
        /// </summary>
        public static ConfigEntry<FxMode> AmplifyAoMode;
        public static ConfigEntry<bool> AmplifyAoTweak;
        public static ConfigEntry<float> AmplifyAoIntensity;
        public static ConfigEntry<float> AmplifyAoRadius;
        public static ConfigEntry<float> AmplifyAoPower;
        public static ConfigEntry<AmplifySamplesChoice> AmplifyAoSamples;
        public static ConfigEntry<bool> AmplifyAoDownsample;
        public static ConfigEntry<bool> AmplifyAoBlur;
        public static ConfigEntry<float> AmplifyAoBlurSharpness;
        public static ConfigEntry<bool> AmplifyAoFade;
        public static ConfigEntry<float> AmplifyAoFadeStart;
        public static ConfigEntry<float> AmplifyAoFadeLength;
        /// <summary>
        /// The Sssao block repeats the Mode / Tweak pattern with four tuning entries.
        /// </summary>
        public static ConfigEntry<FxMode> SssaoMode;
        public static ConfigEntry<bool> SssaoTweak;
        public static ConfigEntry<float> SssaoIntensity;
        public static ConfigEntry<float> SssaoRadius;
        public static ConfigEntry<SssaoQualityChoice> SssaoQuality;
        public static ConfigEntry<int> SssaoDownsampling;
        /// <summary>
        /// FogVolumePerf gates FogVolumeDownsample. GodRaysMode and DisableGlitchFx after them are
        /// standalone entries.
        /// </summary>
        public static ConfigEntry<bool> FogVolumePerf;
        public static ConfigEntry<int> FogVolumeDownsample;
        public static ConfigEntry<FxMode> GodRaysMode;
        public static ConfigEntry<bool> DisableGlitchFx;
        /// <summary>
        /// SharpenEnable gates eleven float channels; except for SharpenAmount, every default sits
        /// at what its description calls neutral.
        /// </summary>
        public static ConfigEntry<bool> SharpenEnable;
        public static ConfigEntry<float> SharpenAmount;
        public static ConfigEntry<float> SharpenIntensity;
        public static ConfigEntry<float> SharpenSmooth;
        public static ConfigEntry<float> SharpenBlurRadius;
        public static ConfigEntry<float> SharpenGlow;
        public static ConfigEntry<float> SharpenContrast;
        public static ConfigEntry<float> SharpenSaturation;
        public static ConfigEntry<float> SharpenEdgeGlow;
        public static ConfigEntry<float> SharpenChromAb;
        public static ConfigEntry<float> SharpenShadowLift;
        public static ConfigEntry<float> SharpenGrain;
        /// <summary>
        /// TerrainOverride pushes all four terrain floats at once; there is no per-value gate.
        /// </summary>
        public static ConfigEntry<bool> TerrainOverride;
        public static ConfigEntry<float> TerrainDetailDensity;
        public static ConfigEntry<float> TerrainDetailDistance;
        public static ConfigEntry<float> TerrainTreeDistance;
        public static ConfigEntry<float> TerrainBillboardStart;
        /// <summary>
        /// UI section. UiScaleEnable gates the scale and opacity floats; ForcePixelPerfectUi and
        /// UiExcludeCanvases are separate entries.
        /// </summary>
        public static ConfigEntry<bool> UiScaleEnable;
        public static ConfigEntry<float> HudScale;
        public static ConfigEntry<float> MenuScale;
        public static ConfigEntry<float> HudOpacity;
        public static ConfigEntry<bool> ForcePixelPerfectUi;
        /// <summary>
        /// Held as one raw string; any splitting on commas and matching against canvas names
        /// happens wherever the entry is read.
        /// </summary>
        public static ConfigEntry<string> UiExcludeCanvases;
        /// <summary>
        /// Overlay section: a visibility flag, a corner choice, a text scale and a switch for the
        /// stats readout.
        /// </summary>
        public static ConfigEntry<bool> OverlayEnable;
        public static ConfigEntry<OverlayCorner> OverlayPosition;
        public static ConfigEntry<float> OverlayScale;
        public static ConfigEntry<bool> OverlayShowStats;

        /// <summary>
        /// Registers every field in declaration order, one Bind call each, against the ConfigFile
        /// passed in. Bind returns the entry already stored under a section and key if one exists,
        /// so a saved value wins over the default shown here. The type argument comes from the
        /// default's type, which is why 2f, 0 and enum literals are written exactly.
        /// </summary>
        public static void Bind(ConfigFile c)
        {
            // The section and key strings together identify a saved setting: renaming either one
            // leaves the old value in the file unread, and the default takes over.
            MasterEnable = c.Bind("1. Master", "MasterEnable", true, new ConfigDescription(
                "Master kill-switch for the whole plugin. ON = every override below can act. OFF = the plugin restores the " +
                "game's own values everywhere and goes to sleep — flip this if you ever want a 100% vanilla frame for comparison " +
                "or bug reports. Zero performance cost when off."));
            // KeyCode.F10 is only the default; Bind checks it against no other key, so a user edit
            // can make it collide with OverlayKey.
            MenuKey = c.Bind("1. Master", "MenuKey", KeyCode.F10, new ConfigDescription(
                "Keyboard key that opens/closes the in-game UngodlyGFX configuration menu (solid-background panel with every " +
                "setting, live-applied). Pick any key that Lorn's Lure doesn't already use — the game uses Tab for its own options and " +
                "F8 for its joke 'Yassify' filter, so F10 is safe."));
            OverlayKey = c.Bind("1. Master", "OverlayKey", KeyCode.F9, new ConfigDescription(
                "Keyboard key that toggles the lightweight FPS / status overlay. The overlay is allocation-free and costs effectively " +
                "nothing, so feel free to leave it on while you tune settings to watch your framerate react in real time."));
            // Defaults to true; like the other bools it is written to the file as true or false,
            // and the description alone carries the meaning.
            PauseWhileMenuOpen = c.Bind("1. Master", "PauseWhileMenuOpen", true, new ConfigDescription(
                "ON = the game world freezes (time scale 0) and your camera stops turning while the UngodlyGFX menu is open, exactly like the " +
                "game's own pause menu — you can tune sliders mid-climb without plummeting to your death. OFF = the world keeps running " +
                "behind the menu (useful for watching an effect animate while you tune it)."));
            // The AcceptableValueRange makes BepInEx clamp stored values: a hand-edited 0.2 reads
            // back as 0.5, and 30 reads back as 10.
            ReconcileSeconds = c.Bind("1. Master", "ReconcileSeconds", 2f, new ConfigDescription(
                "How often (in seconds) the background watchdog re-checks that every override is still in force. The game's own options " +
                "code loves to stomp values back (it force-disables anisotropic filtering, for example); the watchdog quietly stomps them " +
                "right back to YOUR values. Lower = overrides recover faster after the game fights back, at a microscopic CPU cost. " +
                "2 seconds is invisible on any PC.", new AcceptableValueRange<float>(0.5f, 10f)));
            // Defaults to false, so the extra logging is opt-in.
            VerboseLogging = c.Bind("1. Master", "VerboseLogging", false, new ConfigDescription(
                "ON = the plugin narrates everything it does into the BepInEx console/LogOutput.log (every camera it touches, every profile it edits). " +
                "Great for troubleshooting, spammy for daily play. No framerate impact either way."));

            // Range 0 to 1000 with 0 reserved as the sentinel, so the smallest real cap is 1; a
            // saved value of 2000 is clamped to 1000.
            FpsCap = c.Bind("2. Display", "FpsCap", 0, new ConfigDescription(
                "Framerate cap override. 0 = don't touch it / leave uncapped exactly as the game decides (the game's own '600' slider position means uncapped). " +
                "Any other value hard-caps the framerate: cap to your monitor's refresh rate to stop your GPU from rendering frames you can never see " +
                "(cooler, quieter, less coil whine), or cap to something like 60 on laptops to save battery. Climbing feel is best with the cap at or above your refresh rate.",
                new AcceptableValueRange<int>(0, 1000)));
            VSyncOverride = c.Bind("2. Display", "VSyncOverride", false, new ConfigDescription(
                "ON = the VSyncCount value below replaces the game's V-Sync setting and the plugin keeps it enforced. OFF = the game's own options menu stays in charge of V-Sync."));
            // Integer interval from 0 to 4. On a 60 Hz display, counts of 1, 2, 3 and 4 give
            // ceilings of 60, 30, 20 and 15 fps; 0 means no sync.
            VSyncCount = c.Bind("2. Display", "VSyncCount", 0, new ConfigDescription(
                "V-Sync interval when VSyncOverride is ON. 0 = off (lowest input lag — the right choice for precision climbing, especially with G-Sync/FreeSync). " +
                "1 = sync every refresh (no tearing, adds a little input latency). 2/3/4 = sync every 2nd/3rd/4th refresh (halves/thirds/quarters your framerate — think 30 fps on a 60 Hz panel; only for very weak GPUs or cinematic screenshots).",
                new AcceptableValueRange<int>(0, 4)));
            RenderScaleEnable = c.Bind("2. Display", "RenderScaleEnable", false, new ConfigDescription(
                "Master switch for the internal render-scale system (super-sampling / down-sampling of the 3D world only — menus and HUD always stay razor sharp at native resolution). " +
                "This is the single biggest image-quality dial in the plugin."));
            // The scale applies per axis, which is how 1.5 yields the 2.25x pixel count the
            // description cites. At 1920x1080, 1.5 renders 2880x1620, and the 0.25 floor renders
            // 480x270.
            RenderScale = c.Bind("2. Display", "RenderScale", 1.5f, new ConfigDescription(
                "Multiplier on the resolution the 3D world is rendered at, relative to your screen. ABOVE 1.0 = super-sampling: 1.5 renders 2.25x the pixels, 2.0 renders 4x — " +
                "brutally effective anti-aliasing that makes distant girders and cables stop shimmering, at a matching GPU cost. " +
                "BELOW 1.0 = performance mode / extra-chunky PSX look: 0.5 renders quarter the pixels for a huge fps win on weak GPUs and leans hard into the game's retro aesthetic (pair with the Point filter below). 1.0 = native.",
                new AcceptableValueRange<float>(0.25f, 2.0f)));
            // The ScaleFilter default is Bilinear; the description pairs Point with scales below
            // 1.0.
            RenderScaleFilter = c.Bind("2. Display", "RenderScaleFilter", ScaleFilter.Bilinear, new ConfigDescription(
                "How the scaled image is stretched back to your screen. Bilinear = smooth (the right choice when super-sampling above 1.0). " +
                "Point = raw nearest-neighbour pixels — at scales below 1.0 this gives perfectly crisp, evenly-sized retro pixels instead of a blurry smear, which suits Lorn's Lure's PSX vibe beautifully."));

            // Defaults to true, unlike most gates in this file, so this override is active on a
            // fresh config file.
            AnisoEnable = c.Bind("3. Quality", "AnisoEnable", true, new ConfigDescription(
                "Anisotropic filtering — THE flagship fix. Lorn's Lure force-DISABLES anisotropic filtering in its own options code no matter what you pick, which is " +
                "why floor and wall textures turn to mud a few metres ahead of you. ON = the plugin force-enables it on every texture at the level below, so ledges, rust and warning stripes stay sharp all the way to the horizon. " +
                "Near-zero cost on any GPU from the last decade. Turn OFF only if you want the authentic vanilla smear."));
            // Range 1 to 16 matches the span Unity accepts for texture anisotropy levels; 16 is
            // both the default and the ceiling.
            AnisoLevel = c.Bind("3. Quality", "AnisoLevel", 16, new ConfigDescription(
                "Anisotropic filtering strength (1–16). 16 = maximum sharpness at grazing angles, and on modern GPUs it costs about the same as 4, so there is no reason to go lower unless you're on genuinely ancient hardware. " +
                "Higher = sharper textures on surfaces you view edge-on — which in a climbing game is basically every surface.", new AcceptableValueRange<int>(1, 16)));
            TextureMipOverride = c.Bind("3. Quality", "TextureMipOverride", false, new ConfigDescription(
                "ON = apply the TextureMipLimit below. The game already runs full-resolution textures, so this override only exists as a PERFORMANCE lever for very low-VRAM cards."));
            // Each step halves both texture dimensions. At a limit of 2, a 2048x2048 texture drops
            // to 512x512, one sixteenth of the texels.
            TextureMipLimit = c.Bind("3. Quality", "TextureMipLimit", 0, new ConfigDescription(
                "Global texture resolution limit. 0 = full resolution (how the game normally runs). 1 = half resolution, 2 = quarter, 3 = eighth. Each step roughly quarters texture memory use and blurs everything one notch — only useful if you're VRAM-starved and hitching.",
                new AcceptableValueRange<int>(0, 3)));
            LodOverride = c.Bind("3. Quality", "LodOverride", false, new ConfigDescription(
                "ON = apply the LodBias / MaxLodLevel values below instead of the game's Ultra defaults. Controls how far away objects keep their detailed 3D models before swapping to simpler ones."));
            // Range 0.1 to 10, default 4. Under the multiplier reading the description gives, a
            // mesh that switched detail at 25 m with bias 1 keeps it to about 100 m at 4.
            LodBias = c.Bind("3. Quality", "LodBias", 4f, new ConfigDescription(
                "Level-of-detail distance multiplier. The game's own range is 0.4 (Low) to 3 (Ultra). Higher = detailed geometry survives further into the distance — on Lorn's Lure's giant megastructure vistas, pushing past 3 visibly firms up far-off architecture. Costs GPU proportionally; 4–6 is a sweet spot on mid/high-end cards, 8–10 is for screenshot flexing.",
                new AcceptableValueRange<float>(0.1f, 10f)));
            // Range 0 to 2; 0 leaves every LOD level available, and each step removes one more top
            // level.
            MaxLodLevel = c.Bind("3. Quality", "MaxLodLevel", 0, new ConfigDescription(
                "Strips the top N detail levels off every model. 0 = full detail everywhere (leave it here for quality). 1–2 = every object skips its best mesh(es) — an emergency framerate lever for potato PCs; the world gets visibly chunkier.",
                new AcceptableValueRange<int>(0, 2)));
            PixelLightsOverride = c.Bind("3. Quality", "PixelLightsOverride", false, new ConfigDescription(
                "ON = apply PixelLightCount below. Controls how many lights may fully light a single object at once (the game uses 0/1/10/20 across Low→Ultra)."));
            // Range 0 to 50 with default 20; 0 is a valid setting per the description, not a
            // sentinel.
            PixelLightCount = c.Bind("3. Quality", "PixelLightCount", 20, new ConfigDescription(
                "Maximum per-pixel lights per object. Higher = flares, glowsticks and machine lights all illuminate surfaces simultaneously instead of popping on and off as you move; the game's Ultra is 20 and going a bit past that future-proofs dense light clusters. Lower toward 0 for big fps savings in light-heavy interiors at the cost of flat, vertex-lit surfaces.",
                new AcceptableValueRange<int>(0, 50)));
            // Defaults to false, so the five shadow values below are dormant on a fresh config.
            ShadowsOverride = c.Bind("3. Quality", "ShadowsOverride", false, new ConfigDescription(
                "ON = the plugin takes full control of the shadow pipeline using the five settings below (and re-asserts them whenever the game's own options try to change shadows). OFF = the game's shadow settings apply untouched."));
            ShadowMode = c.Bind("3. Quality", "ShadowMode", ShadowModeChoice.All, new ConfigDescription(
                "All = soft + hard shadows (best looking). HardOnly = crisp-edged shadows only, a little cheaper. Disable = no realtime shadows at all — an enormous fps win that makes the world look strangely flat; the nuclear performance option."));
            // Range 0 to 20000 m, default 8000. Per the description, the shadow map's resolution
            // is spread across this whole distance, so raising it with fixed resolution and
            // cascades coarsens each shadow.
            ShadowDistance = c.Bind("3. Quality", "ShadowDistance", 8000f, new ConfigDescription(
                "How far from the camera shadows are drawn, in metres. The game's presets: Off=0, Low=20, Normal=50, High=500, Ultra=5000. On the huge open vistas, 8000 keeps distant towers casting shadows instead of floating in flat light. " +
                "This is the #1 shadow performance dial — halve it if shadows are eating your framerate, and remember shadow RESOLUTION is spread across this distance, so bigger distance = softer/blockier individual shadows unless you also raise resolution/cascades.",
                new AcceptableValueRange<float>(0f, 20000f)));
            // VeryHigh is the default; the enum's other steps are named only inside the
            // description text.
            ShadowResolution = c.Bind("3. Quality", "ShadowResolution", ShadowResChoice.VeryHigh, new ConfigDescription(
                "Shadow map sharpness. The game tops out at High even on Ultra — VeryHigh is a genuine upgrade over vanilla that noticeably de-jaggies shadow edges on railings and ledges. " +
                "Each step up costs GPU memory and fill rate; drop to Medium/Low on weak cards."));
            // Integer range 0 to 4; the description names 0, 2 and 4 as the meaningful choices.
            ShadowCascades = c.Bind("3. Quality", "ShadowCascades", 4, new ConfigDescription(
                "How many concentric quality zones the shadow distance is split into (0, 2 or 4). 4 = sharp shadows near you AND acceptable ones far away — essential when you raise ShadowDistance. " +
                "2 = cheaper middle ground. 0 = one zone, blocky beyond a few metres; only for max-performance builds.",
                new AcceptableValueRange<int>(0, 4)));
            // StableFit is the default projection choice.
            ShadowProjection = c.Bind("3. Quality", "ShadowProjection", ShadowProjChoice.StableFit, new ConfigDescription(
                "StableFit = shadow edges hold still while you turn the camera (no crawling shimmer) — the right default. " +
                "CloseFit = squeezes slightly more resolution out of the shadow map but edges 'swim' as you look around; some people trade that for the extra sharpness."));
            // GameDefault defers to the game; only ForceOn and ForceOff change anything, per the
            // description.
            SoftParticles = c.Bind("3. Quality", "SoftParticles", FxMode.GameDefault, new ConfigDescription(
                "Soft particles fade smoke/dust/fog sprites where they intersect walls instead of showing a hard seam. ForceOn = nicer volumetrics for a tiny GPU cost (needs the depth buffer, which this game already renders). " +
                "ForceOff = tiny savings, visible hard edges where dust meets geometry. GameDefault = leave it to the game's quality level."));
            SoftVegetation = c.Bind("3. Quality", "SoftVegetation", FxMode.GameDefault, new ConfigDescription(
                "Smooth alpha-blended edges on grass/plant sprites instead of hard cutouts. ForceOn = softer overgrowth in the vegetated zones for a small cost. ForceOff = crunchy edges, marginal savings. GameDefault = untouched."));
            // Same three-way FxMode choice; ForceOff here trades reflection freshness for frame
            // time, as the description lays out.
            RealtimeReflectionProbes = c.Bind("3. Quality", "RealtimeReflectionProbes", FxMode.GameDefault, new ConfigDescription(
                "Lets reflection probes re-capture their surroundings live so shiny surfaces reflect changes. The game enables this on High/Ultra. " +
                "ForceOff = a solid fps win in scenes that use them, reflections just go slightly stale. ForceOn = guarantees live reflections everywhere they exist."));
            // This Bind passes the ConfigDescription on its own line, but the call shape is the
            // same as the others.
            BillboardsFaceCamera = c.Bind("3. Quality", "BillboardsFaceCamera", FxMode.GameDefault,
                new ConfigDescription("ForceOn = billboard sprites (distant tree/detail imposters) rotate to face the camera's exact position rather than merely its facing direction — " +
                                      "kills the weird 'sliding' look when you strafe past them, for essentially free. GameDefault = untouched."));
            ParticleBudgetOverride = c.Bind("3. Quality", "ParticleBudgetOverride", false, new ConfigDescription(
                "ON = apply ParticleRaycastBudget below. Governs how many collision rays particle systems may cast per frame (sparks bouncing off geometry, debris, etc.)."));
            // Range 16 to 4096 with default 1024; stored values outside it are clamped, so 0 reads
            // back as 16.
            ParticleRaycastBudget = c.Bind("3. Quality", "ParticleRaycastBudget", 1024, new ConfigDescription(
                "Particle collision rays per frame. Higher = spark showers and debris collide with the world accurately even in huge bursts. Lower = particles start ghosting through geometry under load but the CPU relaxes. " +
                "256–1024 covers everything this game throws; 4096 is overkill headroom.",
                new AcceptableValueRange<int>(16, 4096)));
            SkinWeightsOverride = c.Bind("3. Quality", "SkinWeightsOverride", false, new ConfigDescription(
                "ON = apply SkinWeights below — how many bones can influence each vertex of animated/skinned meshes (your climbing picks, creatures, the few characters)."));
            // Unlimited is the default choice, applied only while SkinWeightsOverride is ON.
            SkinWeights = c.Bind("3. Quality", "SkinWeights", SkinWeightsChoice.Unlimited, new ConfigDescription(
                "OneBone = cheapest, robotic deformation. TwoBones/FourBones = the usual console tiers. Unlimited = every authored bone weight is honoured — smoothest possible deformation; the handful of skinned meshes in this game make the cost irrelevant, so Unlimited is free quality."));
            // Defaults to true. The 4 ms and 32 MB figures appear only in the text, so changing
            // the numbers actually applied means updating this description as well.
            AsyncUploadBoost = c.Bind("3. Quality", "AsyncUploadBoost", true, new ConfigDescription(
                "ON = widens Unity's background streaming pipe (async upload time-slice 4 ms, buffer 32 MB) so textures/meshes stream to the GPU in fewer, fatter gulps — fewer micro-hitches when big chunks of the megastructure load in. " +
                "The 'cost' is ~2 ms of frame budget ONLY during heavy loading moments and a bit of RAM. Recommended ON; turn off only to A/B-test stutter causes."));

            // Camera & World section opens here. FovOverride defaults to false, so the Fov value
            // below is inert until enabled.
            FovOverride = c.Bind("4. Camera & World", "FovOverride", false, new ConfigDescription(
                "ON = the Fov value below overrides the game's Field-of-View slider EVERYWHERE it matters — the walking camera, the climbing camera, and the game's dash-kick / zoom " +
                "systems (which store their own copy of your FOV and would otherwise snap it back the first time you dashed). Fully zoom-friendly: while you HOLD the Zoom button (Q by default) or a dash FOV-kick is " +
                "playing, the plugin never touches the camera — the game finishes its own animation and glides back to YOUR FOV on release. OFF = the game's own FOV slider rules."));
            // Vertical FOV, range 60 to 140. On a 16:9 screen the 105 default gives about 133
            // degrees horizontally (2·atan(tan 52.5° × 16/9)), against about 121 for the game's
            // 90.
            Fov = c.Bind("4. Camera & World", "Fov", 105f, new ConfigDescription(
                "Vertical field of view in degrees (game default 90). Higher = wider peripheral vision — you spot ledges and handholds beside you without swinging the mouse, and the sense of speed on dashes/falls is amped; " +
                "too high adds fisheye distortion at the edges and can trigger motion sickness. Lower = zoomed, flatter, calmer. 100–110 is the sweet spot for fast climbing on a 16:9 monitor; go higher on ultrawides.",
                new AcceptableValueRange<float>(60f, 140f)));
            FarClipOverride = c.Bind("4. Camera & World", "FarClipOverride", false, new ConfigDescription(
                "ON = apply FarClip below to every camera (the game hard-codes 70000 on all quality levels). This is the 'how far can I literally see' dial."));
            // Range 1000 to 300000 m with a default of 70000, the figure the description gives as
            // the game's own.
            FarClip = c.Bind("4. Camera & World", "FarClip", 70000f, new ConfigDescription(
                "Maximum view distance in metres before the world is clipped away. Raising past 70000 can reveal even more distant megastructure on the biggest sightlines (cost scales with how much extra geometry becomes visible). " +
                "LOWERING it is a legitimate performance trick in dense interior chapters — 20000 there is indistinguishable and cheaper. " +
                "Warning: very large values slightly reduce depth-buffer precision, which can cause distant surfaces to flicker (z-fighting); if you see that, back it off or raise NearClip a touch.",
                new AcceptableValueRange<float>(1000f, 300000f)));
            NearClipOverride = c.Bind("4. Camera & World", "NearClipOverride", false, new ConfigDescription(
                "ON = apply NearClip below. The near plane is the distance below which geometry is clipped away right in front of your face. Leave OFF unless you know you want this."));
            // Range 0.01 to 1 m. Depth precision falls as far/near grows: the defaults give
            // 70000/0.05 = 1.4 million, and the extremes 300000/0.01 give 30 million.
            NearClip = c.Bind("4. Camera & World", "NearClip", 0.05f, new ConfigDescription(
                "Near clipping distance in metres. LOWER = you can press your face right against a wall before it clips (nice with high FOV), but it burns depth-buffer precision and makes distant z-fighting more likely — the classic trade-off against a huge FarClip. " +
                "HIGHER = better depth precision at distance; too high and nearby geometry visibly disappears when you hug walls.",
                new AcceptableValueRange<float>(0.01f, 1f)));
            // Gate for both fog entries below; with it off, neither FogEnabled nor FogDensityMult
            // is meant to act.
            FogOverride = c.Bind("4. Camera & World", "FogOverride", false, new ConfigDescription(
                "ON = the plugin takes control of the global distance-fog using the two settings below, per scene, on top of whatever the level authored. " +
                "Lorn's Lure uses fog heavily for mood AND to hide the draw distance — treat this as an artistic dial."));
            FogEnabled = c.Bind("4. Camera & World", "FogEnabled", true, new ConfigDescription(
                "OFF (with FogOverride ON) = strips the global distance fog entirely for maximum raw visibility — stunning with a raised FarClip, but it removes intended atmosphere and can expose the world's unfinished distant edges. ON = fog stays, governed by the density multiplier below."));
            // Range 0 to 4, applied as a multiplier on authored density: 0.5 halves it, and 0 has
            // the same effect as disabling fog.
            FogDensityMult = c.Bind("4. Camera & World", "FogDensityMult", 1f, new ConfigDescription(
                "Multiplier on each scene's authored fog density. 1.0 = exactly as the developer tuned it. 0.5 = half as thick — you see roughly twice as far through the haze while keeping the mood. " +
                "2.0+ = thicker, oppressive, horror-leaning atmosphere (and a free performance placebo since more gets hidden). 0 = same as disabling.",
                new AcceptableValueRange<float>(0f, 4f)));

            // PostFX section opens here. The AaChoice default is GameDefault, which leaves the
            // game's own AA pick in place.
            AaMode = c.Bind("5. PostFX", "AaMode", AaChoice.GameDefault, new ConfigDescription(
                "Anti-aliasing algorithm on the gameplay cameras. GameDefault = whatever the game's own AA option picked. Off = raw pixels — crunchy, fastest, very PSX. " +
                "FXAA = cheapest smoothing, slightly blurs everything. SMAA = smarter edge smoothing, sharper than FXAA, small cost. " +
                "TAA = temporal AA, the smoothest result on all the thin girders/cables in this game and the best at killing shimmer-in-motion, at the price of slight softness and minor ghosting on fast motion (tune with the TAA sliders below). " +
                "Tip: SuperSampling (RenderScale > 1) plus SMAA is the premium look; TAA alone is the cheap 'clean' look."));
            // Range 0 to 3 with default 0.25; the description gives 0.25 as the neutral point.
            TaaSharpness = c.Bind("5. PostFX", "TaaSharpness", 0.25f, new ConfigDescription(
                "TAA post-sharpen. Counteracts TAA's inherent softness. Higher = crisper but can ring/over-etch fine texture; 0.25 is Unity's neutral default, 0.5–0.8 works well at 1080p, keep lower at 4K.",
                new AcceptableValueRange<float>(0f, 3f)));
            // Range 0.1 to 1; the floor stops a stored value from reaching 0.
            TaaJitter = c.Bind("5. PostFX", "TaaJitter", 0.75f, new ConfigDescription(
                "How far TAA wiggles the camera each frame to gather sub-pixel detail. Higher = better fine-detail reconstruction but more visible flicker on specular pings; lower = steadier but softer.",
                new AcceptableValueRange<float>(0.1f, 1f)));
            // The stationary and motion blends both cap at 0.99, so a stored 1.0 is clamped and
            // full history can't be set. The defaults keep more history for still pixels (0.95)
            // than moving ones (0.85), but nothing enforces that order.
            TaaStationaryBlend = c.Bind("5. PostFX", "TaaStationaryBlend", 0.95f, new ConfigDescription(
                "How much history TAA keeps for pixels that aren't moving. Higher = smoother, more stable standing-still image; too high can leave faint trails when things start moving.",
                new AcceptableValueRange<float>(0.5f, 0.99f)));
            TaaMotionBlend = c.Bind("5. PostFX", "TaaMotionBlend", 0.85f, new ConfigDescription(
                "How much history TAA keeps for MOVING pixels. LOWER this if you notice ghost trails behind your picks or falling debris; raising it smooths motion further at the cost of more ghosting.",
                new AcceptableValueRange<float>(0.5f, 0.99f)));
            // Only relevant when AaMode is SMAA; High is the default.
            SmaaQuality = c.Bind("5. PostFX", "SmaaQuality", SmaaQualityChoice.High, new ConfigDescription(
                "SMAA preset when AaMode = SMAA. High = best edge detection for a still-tiny cost on modern GPUs; Medium/Low shave fractions of a millisecond."));
            // Only relevant when AaMode is FXAA; defaults to false.
            FxaaFastMode = c.Bind("5. PostFX", "FxaaFastMode", false, new ConfigDescription(
                "FXAA's economy mode (when AaMode = FXAA): lower-precision math, slightly worse edges, slightly faster. Meant for weak/mobile GPUs — on desktop leave OFF."));

            // With BloomMode at GameDefault, the game's own Bloom option decides, per the
            // description.
            BloomMode = c.Bind("5. PostFX", "BloomMode", FxMode.GameDefault, new ConfigDescription(
                "Bloom = light sources softly spilling glow. GameDefault = respect the game's own Bloom option. ForceOn = bloom active in every scene profile even where the game turned it off. ForceOff = no glow at all (marginally faster, drier look)."));
            // BloomTweak is off by default, so the slider defaults below do not replace authored
            // bloom until it is turned on.
            BloomTweak = c.Bind("5. PostFX", "BloomTweak", false, new ConfigDescription(
                "ON = the six Bloom sliders below overwrite the values inside the game's post-processing profiles (BloomMode must not be ForceOff). OFF = only on/off is controlled; the devs' authored bloom look is preserved."));
            BloomIntensity = c.Bind("5. PostFX", "BloomIntensity", 3f, new ConfigDescription(
                "Overall bloom strength. Higher = flares, screens and skylights glow harder — great for the neon-industrial shots; too high washes the image milky.",
                new AcceptableValueRange<float>(0f, 20f)));
            // Range 0 to 4, default 1; lowering it widens what counts as bright enough to bloom.
            BloomThreshold = c.Bind("5. PostFX", "BloomThreshold", 1f, new ConfigDescription(
                "Brightness a pixel must exceed before it blooms. LOWER = more of the scene glows (dreamier, hazier). HIGHER = only genuinely bright emitters glow (cleaner, punchier).",
                new AcceptableValueRange<float>(0f, 4f)));
            BloomSoftKnee = c.Bind("5. PostFX", "BloomSoftKnee", 0.5f, new ConfigDescription(
                "How gradually pixels near the threshold start blooming. 0 = hard on/off cutoff; 1 = very gentle roll-in. 0.5 is the natural middle.",
                new AcceptableValueRange<float>(0f, 1f)));
            BloomDiffusion = c.Bind("5. PostFX", "BloomDiffusion", 7f, new ConfigDescription(
                "How far the glow spreads. Lower = tight halo hugging the light; higher = wide atmospheric wash across the screen.",
                new AcceptableValueRange<float>(1f, 10f)));
            // Signed range −1 to 1: the description maps negative values to horizontal stretch,
            // positive to vertical, and 0 to round.
            BloomAnamorphic = c.Bind("5. PostFX", "BloomAnamorphic", 0f, new ConfigDescription(
                "Stretches bloom horizontally (negative) or vertically (positive) for that cinematic anamorphic-lens streak. 0 = round, natural glow.",
                new AcceptableValueRange<float>(-1f, 1f)));
            // A bool placed after the sliders; it belongs to the same Bloom group.
            BloomFastMode = c.Bind("5. PostFX", "BloomFastMode", false, new ConfigDescription(
                "Cheaper bloom math: slightly blockier glow, measurably faster. Worth ON for low-end GPUs; imperceptible loss at high render scales."));

            // The FxMode switch for the PpAo entries; the description says ForceOn adds the effect
            // using the quality and intensity entries below.
            PpAoMode = c.Bind("5. PostFX", "PpAoMode", FxMode.GameDefault, new ConfigDescription(
                "The post-processing stack's own Ambient Occlusion (contact shading in corners/crevices). NOTE: this game mostly ships AO through its two dedicated systems in the '6. WorldFX' section — " +
                "this switch controls the PP-stack AO where profiles include it. ForceOn adds it to profiles that lack it (uses the quality/intensity below)."));
            PpAoTweak = c.Bind("5. PostFX", "PpAoTweak", false, new ConfigDescription(
                "ON = the four AO parameters below overwrite the profiles' authored values. OFF = only on/off control."));
            PpAoIntensity = c.Bind("5. PostFX", "PpAoIntensity", 1f, new ConfigDescription(
                "AO darkening strength. Higher = deeper, moodier corner shadows that ground objects; too high looks like dirt smeared in every crease.",
                new AcceptableValueRange<float>(0f, 4f)));
            // Range 0.05 to 5 m; the description limits its effect to one AO mode.
            PpAoRadius = c.Bind("5. PostFX", "PpAoRadius", 0.3f, new ConfigDescription(
                "(Scalable AO mode) How far the effect searches for nearby occluders, in metres. Bigger = broader, softer shading pools; smaller = tight contact shadows only.",
                new AcceptableValueRange<float>(0.05f, 5f)));
            // Medium is the default AoQualityChoice.
            PpAoQuality = c.Bind("5. PostFX", "PpAoQuality", AoQualityChoice.Medium, new ConfigDescription(
                "Sample-count preset for PP AO. Each step up = smoother, less noisy occlusion and more GPU time. Medium is the value/perf sweet spot; Ultra for screenshots."));
            PpAoAmbientOnly = c.Bind("5. PostFX", "PpAoAmbientOnly", false, new ConfigDescription(
                "ON = AO darkens only ambient light, never direct light (physically nicer, needs deferred-style data; if it appears to do nothing in a scene, that scene's renderer doesn't support it — harmless). OFF = classic full-scene darkening."));

            // ColorTweak defaults to false; the description says the values are reapplied after
            // the game's own Gamma and Contrast sliders.
            ColorTweak = c.Bind("5. PostFX", "ColorTweak", false, new ConfigDescription(
                "ON = the five colour-grading sliders below overwrite the game's grade on top of its profiles (the game's own Gamma/Contrast menu sliders keep working through their own channels — the plugin re-applies yours after them). " +
                "This is your 'make it MINE' colour section."));
            // EV stops are powers of two, so +1 doubles brightness and the −3 to +3 range spans
            // 1/8x to 8x.
            PostExposure = c.Bind("5. PostFX", "PostExposure", 0f, new ConfigDescription(
                "Scene brightness in EV stops, applied before tonemapping. +0.5 gently lifts the whole game out of murk; -0.5 crushes it darker and scarier. Small numbers go a long way.",
                new AcceptableValueRange<float>(-3f, 3f)));
            // Contrast, Saturation, Temperature and Tint share the −100 to 100 range with 0 as
            // neutral.
            ColorContrast = c.Bind("5. PostFX", "ColorContrast", 0f, new ConfigDescription(
                "Expands (+) or flattens (-) the gap between darks and brights. +10 to +25 gives the visuals extra bite; negative values give a washed, dreamlike flatness.",
                new AcceptableValueRange<float>(-100f, 100f)));
            ColorSaturation = c.Bind("5. PostFX", "ColorSaturation", 0f, new ConfigDescription(
                "Colour vividness. Positive = rust, hazard-yellow and skies pop harder; -100 = full monochrome doom. The game's palette is deliberately muted, so even +15 changes the mood a lot.",
                new AcceptableValueRange<float>(-100f, 100f)));
            ColorTemperature = c.Bind("5. PostFX", "ColorTemperature", 0f, new ConfigDescription(
                "White-balance warm/cool. Positive = warmer amber cast (cosier, sodium-lamp vibe); negative = colder blue cast (sterile, more hostile).",
                new AcceptableValueRange<float>(-100f, 100f)));
            ColorTint = c.Bind("5. PostFX", "ColorTint", 0f, new ConfigDescription(
                "Green↔magenta axis of white balance. Positive = magenta, negative = green. Handy for correcting the vibe after big Temperature moves, or for deliberate sickly-green industrial grading.",
                new AcceptableValueRange<float>(-100f, 100f)));

            // ForceOn here uses the vignette sliders only when VignetteTweak is also ON, per the
            // description.
            VignetteMode = c.Bind("5. PostFX", "VignetteMode", FxMode.GameDefault, new ConfigDescription(
                "Darkened screen corners. GameDefault = as the devs shipped per scene. ForceOff = fully clean corners (some players find the vanilla vignette claustrophobic). ForceOn = present everywhere, using the sliders below if Tweak is on."));
            VignetteTweak = c.Bind("5. PostFX", "VignetteTweak", false, new ConfigDescription(
                "ON = the two vignette sliders below overwrite the profiles' authored values."));
            // Range 0 to 1; 0.35 is the default darkness.
            VignetteIntensity = c.Bind("5. PostFX", "VignetteIntensity", 0.35f, new ConfigDescription(
                "How dark the corners get. Subtle values (0.2–0.4) focus the eye centre-screen; high values tunnel your vision — some climbers actually like that for focus.",
                new AcceptableValueRange<float>(0f, 1f)));
            // The lower bound is 0.01, not 0, so smoothness can't be clamped to exactly zero.
            VignetteSmoothness = c.Bind("5. PostFX", "VignetteSmoothness", 0.4f, new ConfigDescription(
                "How gradually the darkening ramps in from the corners. Low = hard porthole ring; high = gentle wash.",
                new AcceptableValueRange<float>(0.01f, 1f)));

            // ChromAb switch; the description ties custom amounts to ForceOn or to the Tweak flag
            // below.
            ChromAbMode = c.Bind("5. PostFX", "ChromAbMode", FxMode.GameDefault, new ConfigDescription(
                "Chromatic aberration — colour fringing at the screen edges, part of the game's analog look. ForceOff = clean edge-to-edge sharpness (also a favourite for motion-sickness-prone players). ForceOn/Tweak = dial your own amount."));
            ChromAbTweak = c.Bind("5. PostFX", "ChromAbTweak", false, new ConfigDescription(
                "ON = the intensity slider below overwrites the profiles' authored fringing amount."));
            ChromAbIntensity = c.Bind("5. PostFX", "ChromAbIntensity", 0.3f, new ConfigDescription(
                "Fringing strength. Even 0.1 reads clearly; 1.0 is full broken-VHS.",
                new AcceptableValueRange<float>(0f, 1f)));
            // Quality mode for the same effect; it sits outside the Tweak gate's one-slider
            // description.
            ChromAbFastMode = c.Bind("5. PostFX", "ChromAbFastMode", false, new ConfigDescription(
                "Cheaper 3-tap aberration instead of the smooth spectral version. ON = faster, slightly steppier fringes."));

            // At GameDefault the game's own Motion Blur option stays in charge, per the
            // description.
            MotionBlurMode = c.Bind("5. PostFX", "MotionBlurMode", FxMode.GameDefault, new ConfigDescription(
                "Per-object/camera motion blur. GameDefault = follow the game's own Motion Blur option. ForceOff = maximum clarity while whipping the camera around — the competitive-climber choice. ForceOn = cinematic smear on every fall and dash."));
            MotionBlurTweak = c.Bind("5. PostFX", "MotionBlurTweak", false, new ConfigDescription(
                "ON = the two motion-blur sliders below overwrite the profiles (the game's own slider writes shutter angle too; the plugin re-applies yours after it)."));
            // Shutter angle in degrees, 0 to 360. At 60 fps a frame lasts about 16.7 ms, so the
            // 270 default blurs over three quarters of it, roughly 12.5 ms.
            MotionBlurShutter = c.Bind("5. PostFX", "MotionBlurShutter", 270f, new ConfigDescription(
                "Virtual shutter angle: how LONG the streaks are. 180 = filmic standard, 270 = heavy Hollywood smear, under 90 = barely-there hint.",
                new AcceptableValueRange<float>(0f, 360f)));
            // Integer range 4 to 32, default 10.
            MotionBlurSamples = c.Bind("5. PostFX", "MotionBlurSamples", 10, new ConfigDescription(
                "How SMOOTH the streaks are. Low = visible stepping in fast blur; high = silky but costs GPU. 8–12 is plenty at normal shutter angles.",
                new AcceptableValueRange<int>(4, 32)));

            // FxMode switch for grain; the three grain entries after GrainTweak tune it.
            GrainMode = c.Bind("5. PostFX", "GrainMode", FxMode.GameDefault, new ConfigDescription(
                "Animated film grain. ForceOn adds it to every scene (great with the analog-horror aesthetic and it masks colour banding in fog); ForceOff strips it for a clean digital image."));
            GrainTweak = c.Bind("5. PostFX", "GrainTweak", false, new ConfigDescription(
                "ON = the grain sliders below overwrite the profiles' authored values."));
            GrainIntensity = c.Bind("5. PostFX", "GrainIntensity", 0.3f, new ConfigDescription(
                "Grain visibility. 0.1–0.3 = subtle texture; 0.6+ = full late-night-VHS.",
                new AcceptableValueRange<float>(0f, 1f)));
            // Range 0.3 to 3, default 1.
            GrainSize = c.Bind("5. PostFX", "GrainSize", 1f, new ConfigDescription(
                "Grain particle size. Bigger = chunkier, more 16mm; smaller = fine digital noise.",
                new AcceptableValueRange<float>(0.3f, 3f)));
            GrainColored = c.Bind("5. PostFX", "GrainColored", false, new ConfigDescription(
                "ON = grain carries colour noise like real film stock. OFF = pure luminance grain (cleaner, cheaper)."));

            // Bare FxMode switch, with no Tweak flag or sliders.
            AutoExposureMode = c.Bind("5. PostFX", "AutoExposureMode", FxMode.GameDefault, new ConfigDescription(
                "Eye-adaptation: the image auto-brightens in the dark and dims in glare, like your pupils. ForceOff = fixed exposure — the dark stays DARK (scarier, more honest, and screenshots stop pumping). ForceOn = adaptation active wherever a profile carries it."));

            // Bare FxMode switch, like AutoExposureMode.
            DofMode = c.Bind("5. PostFX", "DofMode", FxMode.GameDefault, new ConfigDescription(
                "Depth of field — camera-lens focus blur. ForceOff = everything sharp at all distances (most players' pick for gameplay clarity in a game about judging distant ledges). ForceOn = photographic focus falloff wherever profiles carry it. GPU cost when on is moderate."));

            // SSR switch; SsrPreset below picks its quality when it is on.
            SsrMode = c.Bind("5. PostFX", "SsrMode", FxMode.GameDefault, new ConfigDescription(
                "Screen-space reflections — live mirror-ish reflections on wet/glossy surfaces built from what's on screen. ForceOn can add real presence to wet zones; it's one of the pricier effects, and it can only reflect what the camera currently sees. ForceOff = solid fps win in scenes that use it."));
            // The SsrPresetChoice default is Medium; the description orders the steps from Lower
            // to Overkill.
            SsrPreset = c.Bind("5. PostFX", "SsrPreset", SsrPresetChoice.Medium, new ConfigDescription(
                "SSR quality ladder (when SSR is on): each step raises ray-march precision and resolution. Lower/Low for perf, Medium/High balanced, Ultra/Overkill for glamour shots — Overkill genuinely earns its name in GPU cost."));

            // WorldFX section opens here. The description says ForceOn only enables the component
            // where a scene already has it.
            AmplifyAoMode = c.Bind("6. WorldFX", "AmplifyAoMode", FxMode.GameDefault, new ConfigDescription(
                "Amplify Occlusion — the game's premium HBAO-style ambient occlusion component found on cameras in many scenes. This is where most of Lorn's Lure's contact shading really comes from. " +
                "GameDefault = as shipped per scene. ForceOn = enable it wherever the component exists. ForceOff = disable it everywhere (a real fps win, a visibly flatter world)."));
            // AmplifyAoTweak gates every AmplifyAo slider below; OFF keeps per-scene authored
            // values.
            AmplifyAoTweak = c.Bind("6. WorldFX", "AmplifyAoTweak", false, new ConfigDescription(
                "ON = the Amplify sliders below overwrite the per-scene authored values on every Amplify Occlusion component found. OFF = only on/off control; the devs' tuning stays."));
            // Range 0 to 1 with default 1: the entry is capped at the same 1 the description gives
            // for the component.
            AmplifyAoIntensity = c.Bind("6. WorldFX", "AmplifyAoIntensity", 1f, new ConfigDescription(
                "Occlusion strength. 1 = full authored effect; below 1 fades it back; note this component clamps at 1, so 'more than the devs' comes from Radius/Power below.",
                new AcceptableValueRange<float>(0f, 1f)));
            // Range 0.1 to 10 m, default 2.
            AmplifyAoRadius = c.Bind("6. WorldFX", "AmplifyAoRadius", 2f, new ConfigDescription(
                "World-space reach of the occlusion search, in metres. Bigger = broad soft shading between distant structural members (gorgeous on the megastructure); smaller = tight crevice-only shading. Bigger also costs more.",
                new AcceptableValueRange<float>(0.1f, 10f)));
            // Range 0.1 to 16, default 1.8.
            AmplifyAoPower = c.Bind("6. WorldFX", "AmplifyAoPower", 1.8f, new ConfigDescription(
                "Contrast curve of the occlusion. Higher = darker, punchier creases; lower = gentle even shading.",
                new AcceptableValueRange<float>(0.1f, 16f)));
            // High is the default AmplifySamplesChoice.
            AmplifyAoSamples = c.Bind("6. WorldFX", "AmplifyAoSamples", AmplifySamplesChoice.High, new ConfigDescription(
                "Rays per pixel. Each step up = smoother, less 'crawly' occlusion and more GPU. High is a visible step over the usual Medium; VeryHigh is for screenshots."));
            // One of the few bools in this file that default to true, along with AmplifyAoBlur.
            AmplifyAoDownsample = c.Bind("6. WorldFX", "AmplifyAoDownsample", true, new ConfigDescription(
                "ON = AO computed at half resolution then intelligently upsampled — roughly half the cost for a barely-softer result (recommended). OFF = full-resolution AO: crispest possible contact edges, roughly double the AO cost."));
            AmplifyAoBlur = c.Bind("6. WorldFX", "AmplifyAoBlur", true, new ConfigDescription(
                "ON = smart blur cleans residual AO noise (keep it on). OFF = raw samples — only sensible at VeryHigh sample count, otherwise it looks dirty."));
            // Range 0 to 20, default 15; only meaningful while AmplifyAoBlur is ON.
            AmplifyAoBlurSharpness = c.Bind("6. WorldFX", "AmplifyAoBlurSharpness", 15f, new ConfigDescription(
                "How hard the blur respects geometric edges. Higher = crisp AO borders that don't bleed across depth changes; too high can re-admit noise.",
                new AcceptableValueRange<float>(0f, 20f)));
            // Gate for the two fade distances below; off by default.
            AmplifyAoFade = c.Bind("6. WorldFX", "AmplifyAoFade", false, new ConfigDescription(
                "ON = fade AO out with distance using the two values below — a smart performance trim on the huge vistas where distant AO is invisible anyway."));
            // Range 10 to 2000 m. With the defaults, fading starts at 100 m.
            AmplifyAoFadeStart = c.Bind("6. WorldFX", "AmplifyAoFadeStart", 100f, new ConfigDescription(
                "Distance (metres) where AO starts fading when Fade is ON.",
                new AcceptableValueRange<float>(10f, 2000f)));
            // Range 10 to 1000 m, measured past FadeStart: with start 100 and length 50, occlusion
            // is gone by 150 m.
            AmplifyAoFadeLength = c.Bind("6. WorldFX", "AmplifyAoFadeLength", 50f, new ConfigDescription(
                "How many metres the fade-out takes after FadeStart.",
                new AcceptableValueRange<float>(10f, 1000f)));

            // Three-way switch for the Sssao entries.
            SssaoMode = c.Bind("6. WorldFX", "SssaoMode", FxMode.GameDefault, new ConfigDescription(
                "The game's second, simpler SSAO system (used on some cameras/scenes). Same idea as Amplify: GameDefault / ForceOn where present / ForceOff everywhere."));
            SssaoTweak = c.Bind("6. WorldFX", "SssaoTweak", false, new ConfigDescription(
                "ON = the SSSAO sliders below overwrite authored values on every SSSAO component found."));
            // Range 0 to 20, unlike AmplifyAoIntensity's 0 to 1; the default is 2.
            SssaoIntensity = c.Bind("6. WorldFX", "SssaoIntensity", 2f, new ConfigDescription(
                "SSSAO occlusion strength (this one goes well past 1 — it's a different algorithm). 2 is its authored default; 4–6 gets very moody.",
                new AcceptableValueRange<float>(0f, 20f)));
            SssaoRadius = c.Bind("6. WorldFX", "SssaoRadius", 0.2f, new ConfigDescription(
                "SSSAO world-space reach in metres.",
                new AcceptableValueRange<float>(0f, 10f)));
            SssaoQuality = c.Bind("6. WorldFX", "SssaoQuality", SssaoQualityChoice.High, new ConfigDescription(
                "SSSAO sample quality ladder — higher is smoother and costlier."));
            // Integer divisor from 1 to 4, default 1 (full resolution).
            SssaoDownsampling = c.Bind("6. WorldFX", "SssaoDownsampling", 1, new ConfigDescription(
                "SSSAO internal resolution divisor. 1 = full res (sharpest, priciest), 2 = half (good trade), 4 = quarter (fast, soft).",
                new AcceptableValueRange<int>(1, 4)));

            // Gate for FogVolumeDownsample; off by default.
            FogVolumePerf = c.Bind("6. WorldFX", "FogVolumePerf", false, new ConfigDescription(
                "ON = apply the FogVolumeDownsample value below to the game's volumetric-fog renderers. Volumetric fog is one of the most expensive things this engine draws — this is your dedicated lever for it."));
            // The description's "2 = quarter the pixels" means the divisor applies per axis, so 4
            // renders one sixteenth of them.
            FogVolumeDownsample = c.Bind("6. WorldFX", "FogVolumeDownsample", 2, new ConfigDescription(
                "Resolution divisor for volumetric fog rendering. 1 = full resolution (sharpest fog, heaviest). 2 = quarter the fog pixels — big fps win, the bilateral upsampler keeps edges " +
                "clean, mild softening inside the fog itself. 3–4 = aggressive performance mode for weak GPUs; fog goes noticeably soft.",
                new AcceptableValueRange<int>(1, 4)));

            // Bare FxMode switch, GameDefault by default.
            GodRaysMode = c.Bind("6. WorldFX", "GodRaysMode", FxMode.GameDefault, new ConfigDescription(
                "Crepuscular light shafts (god rays) streaming from bright sources. GameDefault = as authored. ForceOn = ensure they're active wherever the effect exists. ForceOff = strip them — a moderate fps win in the scenes that use them."));

            // Defaults to false, so the overlays appear as authored unless a user opts out.
            DisableGlitchFx = c.Bind("6. WorldFX", "DisableGlitchFx", false, new ConfigDescription(
                "ACCESSIBILITY / PHOTO option. ON = the story's screen-glitch overlays are suppressed (the triggers still fire; only the visual distortion is skipped, via a clean render pass-through). " +
                "The glitches are intentional narrative flavour — this exists for photosensitive players and clean video capture. Default OFF."));

            // Gate for all eleven Sharpen floats; per the description, a missing shader leads to
            // logging and skipping, not to failure.
            SharpenEnable = c.Bind("6. WorldFX", "SharpenEnable", false, new ConfigDescription(
                "Clean post-sharpening on the active gameplay camera, driven through a shader the game already ships (its hidden 'RGSS' filter) with every joke parameter neutralised — " +
                "what's left is a genuinely good contrast-adaptive sharpener. Perfect partner for TAA's softness or for RenderScale below 1.0. If a future patch removes the shader, the plugin logs it and skips gracefully."));
            // Range 0 to 10 with default 2.2, the one channel whose default is far from its
            // neutral point.
            SharpenAmount = c.Bind("6. WorldFX", "SharpenAmount", 2.2f, new ConfigDescription(
                "Sharpening strength. 1–3 = tasteful edge snap; 5+ = crunchy; 10 = deep-fried.",
                new AcceptableValueRange<float>(0f, 10f)));
            // Range 0 to 1, a master mix: 0.5 fades the whole pass to half without changing
            // Amount.
            SharpenIntensity = c.Bind("6. WorldFX", "SharpenIntensity", 1f, new ConfigDescription(
                "Master mix of the sharpen pass (0 = off, 1 = full). Use it to fade the whole effect in/out without retuning Amount.",
                new AcceptableValueRange<float>(0f, 1f)));
            // Default 0 keeps the pre-blur out; SharpenBlurRadius only matters once this is above
            // 0.
            SharpenSmooth = c.Bind("6. WorldFX", "SharpenSmooth", 0f, new ConfigDescription(
                "ADVANCED shader channel — pre-blur amount. 0 = neutral (recommended). Raising it softens before sharpening for a stylised 'bloomed clarity'.",
                new AcceptableValueRange<float>(0f, 10f)));
            // The floor is 1, so the radius can't be clamped to 0.
            SharpenBlurRadius = c.Bind("6. WorldFX", "SharpenBlurRadius", 1f, new ConfigDescription(
                "ADVANCED — radius of the Smooth channel above. Irrelevant while Smooth = 0.",
                new AcceptableValueRange<float>(1f, 6f)));
            // Glow, EdgeGlow, ChromAb, ShadowLift and Grain channels all default to their neutral
            // 0.
            SharpenGlow = c.Bind("6. WorldFX", "SharpenGlow", 0f, new ConfigDescription(
                "ADVANCED shader channel — additive glow. 0 = neutral (recommended for pure sharpening).",
                new AcceptableValueRange<float>(0f, 10f)));
            // Contrast and Saturation use 1 as neutral rather than 0, so their defaults are 1.
            SharpenContrast = c.Bind("6. WorldFX", "SharpenContrast", 1f, new ConfigDescription(
                "ADVANCED shader channel — contrast inside the sharpen pass. 1 = neutral. Prefer the PostFX ColorContrast slider for real grading; this exists for completeness.",
                new AcceptableValueRange<float>(0.5f, 4f)));
            SharpenSaturation = c.Bind("6. WorldFX", "SharpenSaturation", 1f, new ConfigDescription(
                "ADVANCED shader channel — saturation inside the sharpen pass. 1 = neutral.",
                new AcceptableValueRange<float>(0f, 6f)));
            SharpenEdgeGlow = c.Bind("6. WorldFX", "SharpenEdgeGlow", 0f, new ConfigDescription(
                "ADVANCED shader channel — glow applied only on detected edges. 0 = neutral; small values give a subtle sci-fi edge-light.",
                new AcceptableValueRange<float>(0f, 10f)));
            SharpenChromAb = c.Bind("6. WorldFX", "SharpenChromAb", 0f, new ConfigDescription(
                "ADVANCED shader channel — extra chromatic aberration in this pass. 0 = neutral; use the PostFX section for proper CA control.",
                new AcceptableValueRange<float>(0f, 5f)));
            SharpenShadowLift = c.Bind("6. WorldFX", "SharpenShadowLift", 0f, new ConfigDescription(
                "ADVANCED shader channel — lifts the darkest tones inside this pass. 0 = neutral (blacks stay black).",
                new AcceptableValueRange<float>(0f, 2f)));
            SharpenGrain = c.Bind("6. WorldFX", "SharpenGrain", 0f, new ConfigDescription(
                "ADVANCED shader channel — grain from this pass. 0 = neutral; use the PostFX Grain section for proper grain.",
                new AcceptableValueRange<float>(0f, 5f)));

            // One gate for all four terrain values; the description says it does nothing in scenes
            // without terrain.
            TerrainOverride = c.Bind("6. WorldFX", "TerrainOverride", false, new ConfigDescription(
                "ON = the four terrain sliders below are pushed onto every terrain in the scene, replacing the game's Low/Normal/High/Ultra vegetation presets. " +
                "Only matters in the chapters that actually have terrain vegetation — elsewhere it silently does nothing."));
            // Range 0 to 1, so density can't go above the description's game Ultra value of 1.0.
            TerrainDetailDensity = c.Bind("6. WorldFX", "TerrainDetailDensity", 1f, new ConfigDescription(
                "Grass/detail clutter density multiplier (game Ultra = 1.0). Lower = sparser undergrowth and better fps in vegetated zones.",
                new AcceptableValueRange<float>(0f, 1f)));
            // Range 20 to 1000 m with a default of 400, above the 250 the description quotes for
            // game Ultra.
            TerrainDetailDistance = c.Bind("6. WorldFX", "TerrainDetailDistance", 400f, new ConfigDescription(
                "How far grass/detail keeps rendering, in metres (game Ultra = 250). Pushing to 400+ stops the distracting 'grass materialises in front of me' wave; costs GPU in vegetated areas only.",
                new AcceptableValueRange<float>(20f, 1000f)));
            // Range 50 to 5000 m, default 2500.
            TerrainTreeDistance = c.Bind("6. WorldFX", "TerrainTreeDistance", 2500f, new ConfigDescription(
                "How far full 3D trees render, in metres (game Ultra = 1500). Beyond this they vanish entirely.",
                new AcceptableValueRange<float>(50f, 5000f)));
            // Range 20 to 2000 m with a default of 500, below the 2500 tree distance; nothing here
            // enforces that BillboardStart stays under TerrainTreeDistance.
            TerrainBillboardStart = c.Bind("6. WorldFX", "TerrainBillboardStart", 500f, new ConfigDescription(
                "Distance where 3D trees swap to flat billboard sprites (game Ultra = 250). Raising it keeps real 3D trees further out — the pop is less noticeable — for extra GPU cost in tree-heavy scenes.",
                new AcceptableValueRange<float>(20f, 2000f)));

            // UI section opens here. UiScaleEnable gates the HudScale and MenuScale multipliers,
            // and the description says originals are restored when it is turned off.
            UiScaleEnable = c.Bind("7. UI", "UiScaleEnable", false, new ConfigDescription(
                "Master switch for the UI scaling system. ON = the HudScale and MenuScale multipliers below re-scale the game's interface canvases (originals are remembered and restored perfectly when you turn this off)."));
            // Range 0.5 to 2 for HUD size, default 1; MenuScale has the same range but is set
            // separately.
            HudScale = c.Bind("7. UI", "HudScale", 1f, new ConfigDescription(
                "Size multiplier for the in-game HUD (stamina bar, pickups, prompts — the 'LLUI' canvas). Below 1.0 = smaller, more screen for the world, the minimalist-immersion pick (0.75 is lovely). " +
                "Above 1.0 = bigger and more readable — the pick for couch/TV play, 4K monitors, or Steam Deck-distance eyes.",
                new AcceptableValueRange<float>(0.5f, 2f)));
            MenuScale = c.Bind("7. UI", "MenuScale", 1f, new ConfigDescription(
                "Size multiplier for menus and dialogs (pause, options, control mapper, level select…). Raise it if the options text is squint-sized on a 4K/TV setup; " +
                "lower it if menus feel comically huge on a small high-DPI laptop panel.",
                new AcceptableValueRange<float>(0.5f, 2f)));
            // Range 0.1 to 1, so the HUD can't be made fully transparent through this entry.
            HudOpacity = c.Bind("7. UI", "HudOpacity", 1f, new ConfigDescription(
                "Transparency of the in-game HUD. 1.0 = fully solid. 0.6 = translucent, present-but-unobtrusive. Down toward 0.1 = ghost HUD for near-clean screenshots while technically keeping the info. " +
                "(For a *fully* clean screen the game's own picture mode already exists — this slider is for playing.)",
                new AcceptableValueRange<float>(0.1f, 1f)));
            // Independent of UiScaleEnable; defaults to false.
            ForcePixelPerfectUi = c.Bind("7. UI", "ForcePixelPerfectUi", false, new ConfigDescription(
                "ON = forces every UI canvas to snap elements to exact pixels — text and thin UI lines get extra crisp, and moving UI elements may animate a touch more 'steppy'. " +
                "Tiny CPU cost. Mostly worthwhile at 1080p and below; at 4K you won't see the difference."));
            // Default is an empty string. Per the description, names are comma-separated and
            // matched as case-insensitive substrings, so a short entry like "Menu" would match
            // every canvas whose name contains it.
            UiExcludeCanvases = c.Bind("7. UI", "UiExcludeCanvases", "", new ConfigDescription(
                "Comma-separated list of canvas names the scaler must NEVER touch (case-insensitive substring match). Safety valve in case a future game patch adds a canvas that mis-behaves when scaled. " +
                "Example: SomeCanvas,OtherCanvas. Leave empty normally."));

            // Overlay section opens here. OverlayEnable sets initial visibility, and the
            // description says the OverlayKey from the Master section also toggles it.
            OverlayEnable = c.Bind("8. Overlay", "OverlayEnable", false, new ConfigDescription(
                "Shows the diagnostic overlay (also toggled any time with the OverlayKey). Line one is FPS + frametime; the rest is a live readout of what the plugin is currently enforcing — the fastest way to confirm an override is really active."));
            // TopLeft is the default OverlayCorner.
            OverlayPosition = c.Bind("8. Overlay", "OverlayPosition", OverlayCorner.TopLeft, new ConfigDescription(
                "Which screen corner the overlay sits in. Pick whichever corner your play style ignores."));
            // Range 0.75 to 2, so the text can shrink only a quarter below default size.
            OverlayScale = c.Bind("8. Overlay", "OverlayScale", 1f, new ConfigDescription(
                "Overlay text size multiplier — raise for 4K/TV distance viewing.",
                new AcceptableValueRange<float>(0.75f, 2f)));
            // Defaults to true; OFF reduces the overlay to the FPS line.
            OverlayShowStats = c.Bind("8. Overlay", "OverlayShowStats", true, new ConfigDescription(
                "ON = overlay includes the applied-settings readout (resolution & render scale, AA mode, vsync/fps cap, shadow distance, active enhancements). OFF = just the FPS counter."));
        }
    }
}
