/*
 * Keeps a set of user-chosen graphics, camera, world-effect and UI overrides in force on a running
 * Unity game, and puts back each value it changed once its option is turned off. Requests only
 * queue a pass; Update runs the queued pass, or a periodic reconcile pass, and each pass refreshes
 * object references before applying frame pacing, quality settings, camera and fog values, world
 * effects, UI scaling, post effects and camera components in that order. Per feature, an enforced
 * flag records that this code wrote the value, and the baseline captured before the first write is
 * restored once on the pass after the option goes off. Per-object baselines are keyed by instance
 * ID and dropped on scene load, while quality baselines are captured once for the whole run. A
 * separate freeze path pauses time and mouse look while the mod menu is open.
 */
using BepInEx.Configuration;
using ECM.Components;
using SSSAO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UngodlyGFX
{
    /// <summary>
    /// Persistent enforcement coordinator. All mutable Unity state is driven from here. Each
    /// value the mod overrides is captured first, and restore paths put back that captured
    /// original rather than a value this mod wrote.
    /// </summary>
    public class GfxDirector : MonoBehaviour
    {
        /// <summary>
        /// Pending-pass state written by RequestApply and consumed by the next Update, so several
        /// requests in one frame collapse into a single pass.
        /// </summary>
        private bool _applyQueued;
        /// <summary>
        /// Any full request in the batch makes the whole pass full, because RequestApply ORs this
        /// flag instead of overwriting it.
        /// </summary>
        private bool _applyFull;
        /// <summary>
        /// Only the reason of the last request in a batch survives; it is used only for logging.
        /// </summary>
        private string _applyReason = "";
        /// <summary>
        /// Deadline in unscaled time, so reconcile passes keep running while the menu has set
        /// Time.timeScale to 0.
        /// </summary>
        private float _nextReconcile;
        /// <summary>
        /// Counts reconcile passes; its low two bits pick which passes re-enumerate every camera
        /// and effect component.
        /// </summary>
        private int _reconcileTick;

        /// <summary>
        /// Gameplay cameras, resolved again on every Refresh; FOV, near clip and the
        /// supersample/sharpen components act only on these, not on every camera.
        /// </summary>
        internal Camera CamDefault;
        internal Camera CamClimbing;
        private Settings _settings;
        private Dash _dash;
        private ZoomIn _zoomIn;
        /// <summary>
        /// Looked up only while null, so once found it is kept until Unity destroys it and its null
        /// check fails.
        /// </summary>
        private GameOptions _gameOptions;

        internal ConfigMenu Menu;
        internal StatusOverlay Overlay;

        /// <summary>
        /// Scene-wide lists rebuilt only on a full refresh; between full refreshes destroyed
        /// entries become Unity-null, and every loop over them skips null.
        /// </summary>
        private readonly System.Collections.Generic.List<Camera> _allCams = new System.Collections.Generic.List<Camera>(8);
        /// <summary>
        /// Starting as empty arrays lets every effect loop run safely before the first full refresh
        /// fills them.
        /// </summary>
        private AmplifyOcclusionEffect[] _amplify = new AmplifyOcclusionEffect[0];
        private SimpleScreenSpaceAmbientOcclusion[] _sssao = new SimpleScreenSpaceAmbientOcclusion[0];
        private FogVolumeRenderer[] _fogVolumes = new FogVolumeRenderer[0];
        private Crepuscular[] _godRays = new Crepuscular[0];
        private Terrain[] _terrains = new Terrain[0];

        // Original values, captured per instance on first sight and cleared on scene load.
        private readonly System.Collections.Generic.Dictionary<int, float> _baseFarClip = new System.Collections.Generic.Dictionary<int, float>();
        /// <summary>
        /// All baseline maps key on GetInstanceID; a first write is preceded by a ContainsKey
        /// check, so the stored value is always what the object had before this code touched it.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<int, float> _baseNearClip = new System.Collections.Generic.Dictionary<int, float>();
        private readonly System.Collections.Generic.Dictionary<int, bool> _baseAmplifyEnabled = new System.Collections.Generic.Dictionary<int, bool>();
        private readonly System.Collections.Generic.Dictionary<int, AmplifySnapshot> _baseAmplifyValues = new System.Collections.Generic.Dictionary<int, AmplifySnapshot>();
        private readonly System.Collections.Generic.Dictionary<int, bool> _baseSssaoEnabled = new System.Collections.Generic.Dictionary<int, bool>();
        private readonly System.Collections.Generic.Dictionary<int, SssaoSnapshot> _baseSssaoValues = new System.Collections.Generic.Dictionary<int, SssaoSnapshot>();
        private readonly System.Collections.Generic.Dictionary<int, int> _baseFogVolDown = new System.Collections.Generic.Dictionary<int, int>();
        private readonly System.Collections.Generic.Dictionary<int, bool> _baseGodRays = new System.Collections.Generic.Dictionary<int, bool>();
        private readonly System.Collections.Generic.Dictionary<int, TerrainSnapshot> _baseTerrain = new System.Collections.Generic.Dictionary<int, TerrainSnapshot>();
        /// <summary>
        /// One record per captured root canvas, holding both its original scaler values and whether
        /// scale or pixel-perfect is currently applied.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<int, CanvasRec> _canvases = new System.Collections.Generic.Dictionary<int, CanvasRec>();
        /// <summary>
        /// The HUD's CanvasGroup, plus whether this code created it; restore destroys a created
        /// group but only resets alpha on a group the game already had.
        /// </summary>
        private CanvasGroup _hudGroup;
        private bool _hudGroupAdded;
        /// <summary>
        /// True while HUD alpha is being forced below 1; the pass after it goes false restores the
        /// group once.
        /// </summary>
        private bool _opacityEnforced;
        private float _baseHudAlpha = 1f;
        /// <summary>
        /// Freeze state: _menuPaused records whether this particular freeze set timeScale to 0, and
        /// _frozenTimeScale holds the value it replaced.
        /// </summary>
        private bool _inputFrozen;
        private float _frozenTimeScale = 1f;
        private bool _menuPaused;
        /// <summary>
        /// Parallel lists: entry i of each value list holds the original setting of the component
        /// at entry i of the matching component list.
        /// </summary>
        private readonly System.Collections.Generic.List<WallMouseLook> _frozenWall = new System.Collections.Generic.List<WallMouseLook>(4);
        private readonly System.Collections.Generic.List<bool> _frozenWallPause = new System.Collections.Generic.List<bool>(4);
        private readonly System.Collections.Generic.List<MouseLook> _frozenLook = new System.Collections.Generic.List<MouseLook>(4);
        private readonly System.Collections.Generic.List<Vector2> _frozenLookSens = new System.Collections.Generic.List<Vector2>(4);
        private readonly System.Collections.Generic.List<LockMouse> _frozenLockers = new System.Collections.Generic.List<LockMouse>(4);
        private readonly System.Collections.Generic.List<bool> _frozenLockersVal = new System.Collections.Generic.List<bool>(4);

        /// <summary>
        /// Post-processing overrides live in a separate applier that receives the scene camera list
        /// on each pass and is told about scene changes.
        /// </summary>
        internal readonly PostFxApplier PostFx = new PostFxApplier();
        /// <summary>
        /// Shared buffer returned by GameplayCams; each call clears it, so a caller must finish
        /// with one result before calling again.
        /// </summary>
        private readonly System.Collections.Generic.List<Camera> _gameplayCamsScratch = new System.Collections.Generic.List<Camera>(2);

        private class CanvasRec
        {
            public Canvas Canvas;
            public CanvasScaler Scaler;
            /// <summary>
            /// The original scale mode decides which scaler field scaling writes: reference
            /// resolution or scale factor.
            /// </summary>
            public CanvasScaler.ScaleMode OrigMode;
            public Vector2 OrigRef;
            public float OrigFactor;
            public bool OrigPixelPerfect;
            /// <summary>
            /// Chooses HudScale versus MenuScale; fixed when the record is created.
            /// </summary>
            public bool IsHud;
            /// <summary>
            /// These two flags ensure restore writes only to canvases whose scale or pixel-perfect
            /// this code actually changed.
            /// </summary>
            public bool ScaleApplied;
            public bool PixelApplied;
        }

        /// <summary>
        /// Amplify parameters as first seen, written back when tweaking turns off or the master
        /// switch goes off.
        /// </summary>
        private struct AmplifySnapshot
        {
            public float Intensity;
            public float Radius;
            public float Power;
            public float BlurSharp;
            public float FadeStart;
            public float FadeLen;
            public AmplifyOcclusion.SampleCountLevel Samples;
            public bool Downsample;
            public bool Blur;
            public bool Fade;
        }

        /// <summary>
        /// SSSAO parameters as first seen, restored the same way as the Amplify snapshot.
        /// </summary>
        private struct SssaoSnapshot
        {
            public float Intensity;
            public float Radius;
            public SimpleScreenSpaceAmbientOcclusion.Quality Quality;
            public int Down;
        }

        /// <summary>
        /// Terrain draw distances and density as first seen, restored when the terrain override
        /// turns off.
        /// </summary>
        private struct TerrainSnapshot
        {
            public float DetailDensity;
            public float DetailDist;
            public float TreeDist;
            public float BillboardStart;
        }

        /// <summary>
        /// Menu and overlay are added as components on this same GameObject, so they live and die
        /// with the director.
        /// </summary>
        private void Awake()
        {
            Menu = gameObject.AddComponent<ConfigMenu>();
            Overlay = gameObject.AddComponent<StatusOverlay>();
            // Paired with the unsubscribe in OnDestroy; without it the static sceneLoaded event
            // would keep calling into a destroyed object.
            SceneManager.sceneLoaded += OnSceneLoaded;
            // Only queues the work; the first real pass runs in the first Update, after all Awake
            // calls have finished.
            RequestApply("startup", true);
        }

        private void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        /// <summary>
        /// Clears per-object baselines because the new scene brings new objects; enforced flags are
        /// kept, so overrides that are still on capture fresh baselines on the next pass.
        /// </summary>
        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            Util.V("Scene loaded: " + scene.name + " (" + mode + ")");
            _baseFarClip.Clear(); _baseNearClip.Clear();
            // RenderSettings fog is per scene, so the fog baseline is taken again from the new
            // scene on the next fog pass.
            _fogBaselined = false;
            _canvases.Clear();
            // Drops the old HUD's CanvasGroup reference; ApplyUi looks the group up again on the
            // new HUD canvas.
            _hudGroup = null;
            _hudGroupAdded = false;
            _baseAmplifyEnabled.Clear(); _baseAmplifyValues.Clear();
            _baseSssaoEnabled.Clear(); _baseSssaoValues.Clear();
            _baseFogVolDown.Clear(); _baseGodRays.Clear(); _baseTerrain.Clear();
            // PostFX volumes belong to the scene; the new scene brings its own.
            PostFx.OnSceneChanged();
            // Full, so the new scene's cameras and effect components are enumerated before
            // anything is applied.
            RequestApply("scene:" + scene.name, true);
        }

        /// <summary>
        /// Does no work itself; the pass runs on the next Update, so this can be called from
        /// config-change handlers at any time.
        /// </summary>
        internal void RequestApply(string reason, bool full = false)
        {
            _applyQueued = true;
            _applyFull |= full;
            _applyReason = reason;
        }

        private void Update()
        {
            // Key checks run every frame, independently of whether a pass is due.
            if (Input.GetKeyDown(Cfg.MenuKey.Value)) Menu.Toggle();
            // Flips the config entry itself; the overlay reacts to that value.
            if (Input.GetKeyDown(Cfg.OverlayKey.Value)) Cfg.OverlayEnable.Value = !Cfg.OverlayEnable.Value;

            // A queued pass takes priority and pushes the reconcile deadline forward, so a
            // reconcile pass never runs right after a requested one.
            if (_applyQueued)
            {
                _applyQueued = false;
                // The queue flag is cleared before ApplyAll runs, so a request made during the
                // pass queues another pass for the next frame instead of being lost.
                bool full = _applyFull; _applyFull = false;
                ApplyAll(_applyReason, full);
                // The interval is floored at 0.5 s; for example, a ReconcileSeconds of 0 or -3
                // still waits half a second between passes.
                _nextReconcile = Time.unscaledTime + Mathf.Max(0.5f, Cfg.ReconcileSeconds.Value);
            }
            else if (Time.unscaledTime >= _nextReconcile)
            {
                _nextReconcile = Time.unscaledTime + Mathf.Max(0.5f, Cfg.ReconcileSeconds.Value);
                // With ReconcileSeconds at 2, ticks 4, 8 and 12 are full, so components are
                // enumerated roughly every 8 seconds and references alone are refreshed in
                // between.
                _reconcileTick++;
                // Cheap every tick; full enumeration only every 4th tick.
                ApplyAll("watchdog", (_reconcileTick & 3) == 0);
            }

            // Reapplied every frame while frozen, so any cursor lock set during the frame is
            // undone at the next Update.
            if (_inputFrozen) EnforceFrozenCursor();
        }

        /// <summary>
        /// The cheap part, Settings and the gameplay cameras and controllers, runs on every call;
        /// the scene-wide component enumeration runs only when full is true.
        /// </summary>
        private void Refresh(bool full)
        {
            _settings = FindObjectOfType<Settings>();
            if (_gameOptions == null) _gameOptions = FindObjectOfType<GameOptions>();

            ClimbingAbilityV2 climb = FindObjectOfType<ClimbingAbilityV2>();
            // Cleared first, so cameras from a climbing object that no longer exists are not kept.
            CamDefault = null;
            CamClimbing = null;
            if (climb != null)
            {
                if (climb.defaultCamera != null) CamDefault = climb.defaultCamera.GetComponent<Camera>();
                if (climb.climbingCamera != null) CamClimbing = climb.climbingCamera.GetComponent<Camera>();
            }
            // With no climbing ability or no default camera on it, the main camera becomes the
            // default gameplay camera.
            if (CamDefault == null && Camera.main != null) CamDefault = Camera.main;
            // Prefers the Dash and ZoomIn on the climbing object, and searches the scene only when
            // that finds nothing.
            _dash = climb != null ? climb.GetComponent<Dash>() : null;
            if (_dash == null) _dash = FindObjectOfType<Dash>();
            _zoomIn = climb != null ? climb.GetComponent<ZoomIn>() : null;
            if (_zoomIn == null) _zoomIn = FindObjectOfType<ZoomIn>();

            if (full)
            {
                // Rebuilt in place, because callers keep the _allCams list reference.
                _allCams.Clear();
                Camera[] cams = FindObjectsOfType<Camera>();
                for (int i = 0; i < cams.Length; i++) _allCams.Add(cams[i]);

                _amplify = FindObjectsOfType<AmplifyOcclusionEffect>();
                _sssao = FindObjectsOfType<SimpleScreenSpaceAmbientOcclusion>();
                _fogVolumes = FindObjectsOfType<FogVolumeRenderer>();
                _godRays = FindObjectsOfType<Crepuscular>();
                _terrains = FindObjectsOfType<Terrain>();
            }
        }

        // ------------------------------------------------------------------
        // Master apply
        // ------------------------------------------------------------------

        internal void ApplyAll(string reason, bool fullRefresh)
        {
            // Refresh runs first so every step sees current references; any exception is logged
            // and swallowed, which skips the remaining steps of this pass, and the next reconcile
            // pass tries again.
            try
            {
                Refresh(fullRefresh);

                // With the master switch off, no apply step runs and every enforced feature is put
                // back instead.
                if (!Cfg.MasterEnable.Value)
                {
                    RestoreEverything();
                    return;
                }

                Util.V("Apply (" + reason + ")");
                // Must run before any quality write in this pass, so the captured values are the
                // game's own and never values this code wrote.
                CaptureQualityBaselineOnce();

                ApplyFramePacing();
                ApplyQuality();
                ApplyCameraWorld();
                ApplyWorldFx();
                ApplyUi();
                // Post effects get the full scene camera list, while camera components below only
                // touch the gameplay cameras.
                PostFx.ApplyAll(_gameOptions, _allCams);
                EnsureCameraComponents();
            }
            catch (System.Exception ex)
            {
                Plugin.Log.LogError("ApplyAll(" + reason + ") failed: " + ex);
            }
        }

        // ------------------------------------------------------------------
        // Quality / pacing
        // ------------------------------------------------------------------

        // Startup only: the true game defaults. Not refreshed during the run — the game may change
        // these itself, and restore-on-disable reverts to the real original, never a mod value.
        private bool _qualityBaselined;
        private AnisotropicFiltering _truAniso;
        private int _truMipLimit;
        private float _truLodBias;
        private int _truMaxLod;
        private int _truPixelLights;
        private ShadowQuality _truShadowMode;
        private float _truShadowDist;
        private ShadowResolution _truShadowRes;
        private int _truShadowCascades;
        private ShadowProjection _truShadowProj;
        private bool _truSoftParticles;
        private bool _truSoftVeg;
        private bool _truRtProbes;
        private bool _truBillboards;
        private int _truParticleBudget;
        private SkinWeights _truSkinWeights;
        private int _truAsyncSlice;
        private int _truAsyncBuffer;
        /// <summary>
        /// VSync is baselined separately, at the start of each enforcement period, rather than in
        /// the one-time capture.
        /// </summary>
        private bool _vsyncEnforced;
        private int _truVsync;
        /// <summary>
        /// There is no captured original for the frame cap; restore derives it from the game's
        /// Settings.FPS.
        /// </summary>
        private bool _fpsEnforced;
        private void CaptureQualityBaselineOnce()
        {
            // The flag is set before the reads, so the capture happens exactly once per run even
            // across scene loads.
            if (_qualityBaselined) return;
            _qualityBaselined = true;
            _truAniso = QualitySettings.anisotropicFiltering;
            _truMipLimit = QualitySettings.masterTextureLimit;
            _truLodBias = QualitySettings.lodBias;
            _truMaxLod = QualitySettings.maximumLODLevel;
            _truPixelLights = QualitySettings.pixelLightCount;
            _truShadowMode = QualitySettings.shadows;
            _truShadowDist = QualitySettings.shadowDistance;
            _truShadowRes = QualitySettings.shadowResolution;
            _truShadowCascades = QualitySettings.shadowCascades;
            _truShadowProj = QualitySettings.shadowProjection;
            _truSoftParticles = QualitySettings.softParticles;
            _truSoftVeg = QualitySettings.softVegetation;
            _truRtProbes = QualitySettings.realtimeReflectionProbes;
            _truBillboards = QualitySettings.billboardsFaceCameraPosition;
            _truParticleBudget = QualitySettings.particleRaycastBudget;
            _truSkinWeights = QualitySettings.skinWeights;
            _truAsyncSlice = QualitySettings.asyncUploadTimeSlice;
            _truAsyncBuffer = QualitySettings.asyncUploadBufferSize;
        }

        internal void ApplyFramePacing()
        {
            // A cap of 0 or below means no override.
            int capActive = Cfg.FpsCap.Value;
            if (capActive > 0)
            {
                // Compared before writing, so reconcile passes do not reassign an unchanged value.
                if (Application.targetFrameRate != capActive)
                    Application.targetFrameRate = capActive;
                _fpsEnforced = true;
            }
            else if (_fpsEnforced)
            {
                _fpsEnforced = false;
                // Restores from the game's FPS setting: 144 stays 144, while 600 or more, or
                // missing Settings (treated as 600), becomes -1, Unity's default target frame
                // rate.
                int gameFps = _settings != null ? _settings.FPS : 600;
                Application.targetFrameRate = gameFps >= 600 ? -1 : gameFps;
            }

            if (Cfg.VSyncOverride.Value)
            {
                // Captured on each switch from off to on, so the game's current vSyncCount at that
                // moment is what comes back.
                if (!_vsyncEnforced) { _truVsync = QualitySettings.vSyncCount; _vsyncEnforced = true; }
                if (QualitySettings.vSyncCount != Cfg.VSyncCount.Value) QualitySettings.vSyncCount = Cfg.VSyncCount.Value;
            }
            else if (_vsyncEnforced)
            {
                _vsyncEnforced = false;
                QualitySettings.vSyncCount = _truVsync;
            }
        }

        /// <summary>
        /// Each flag is true while its override is active and is cleared on the first pass after
        /// the option goes off, which is the only pass that writes the baseline back.
        /// </summary>
        private bool _anisoEnforced, _mipEnforced, _lodEnforced, _plEnforced, _shadowsEnforced;
        private bool _softPartEnforced, _softVegEnforced, _probesEnforced, _billboardsEnforced;
        private bool _particleEnforced, _skinEnforced, _asyncEnforced;

        internal void ApplyQuality()
        {
            if (Cfg.AnisoEnable.Value)
            {
                _anisoEnforced = true;
                if (QualitySettings.anisotropicFiltering != AnisotropicFiltering.ForceEnable)
                    QualitySettings.anisotropicFiltering = AnisotropicFiltering.ForceEnable;
                // Clamped to 1 to 16, so 0 becomes 1 and 32 becomes 16; min and max are set to the
                // same level, forcing every texture to exactly that level.
                int level = Mathf.Clamp(Cfg.AnisoLevel.Value, 1, 16);
                Texture.SetGlobalAnisotropicFilteringLimits(level, level);
            }
            else if (_anisoEnforced)
            {
                _anisoEnforced = false;
                // Writes fixed limits of 1 and 16 rather than captured values, because the global
                // limits are never captured.
                Texture.SetGlobalAnisotropicFilteringLimits(1, 16);
                QualitySettings.anisotropicFiltering = _truAniso;
            }

            if (Cfg.TextureMipOverride.Value) { _mipEnforced = true; if (QualitySettings.masterTextureLimit != Cfg.TextureMipLimit.Value) QualitySettings.masterTextureLimit = Cfg.TextureMipLimit.Value; }
            else if (_mipEnforced) { _mipEnforced = false; QualitySettings.masterTextureLimit = _truMipLimit; }

            if (Cfg.LodOverride.Value)
            {
                _lodEnforced = true;
                // The float comparison uses Approximately, so a value the engine stores with
                // rounding does not trigger a write on every pass.
                if (!Mathf.Approximately(QualitySettings.lodBias, Cfg.LodBias.Value)) QualitySettings.lodBias = Cfg.LodBias.Value;
                if (QualitySettings.maximumLODLevel != Cfg.MaxLodLevel.Value) QualitySettings.maximumLODLevel = Cfg.MaxLodLevel.Value;
            }
            else if (_lodEnforced) { _lodEnforced = false; QualitySettings.lodBias = _truLodBias; QualitySettings.maximumLODLevel = _truMaxLod; }

            if (Cfg.PixelLightsOverride.Value) { _plEnforced = true; if (QualitySettings.pixelLightCount != Cfg.PixelLightCount.Value) QualitySettings.pixelLightCount = Cfg.PixelLightCount.Value; }
            else if (_plEnforced) { _plEnforced = false; QualitySettings.pixelLightCount = _truPixelLights; }

            if (Cfg.ShadowsOverride.Value)
            {
                _shadowsEnforced = true;
                // Any choice other than Disable or HardOnly maps to All.
                ShadowQuality sq = Cfg.ShadowMode.Value == ShadowModeChoice.Disable ? ShadowQuality.Disable
                    : Cfg.ShadowMode.Value == ShadowModeChoice.HardOnly ? ShadowQuality.HardOnly : ShadowQuality.All;
                if (QualitySettings.shadows != sq) QualitySettings.shadows = sq;
                if (!Mathf.Approximately(QualitySettings.shadowDistance, Cfg.ShadowDistance.Value)) QualitySettings.shadowDistance = Cfg.ShadowDistance.Value;
                // The config integer is cast straight to ShadowResolution, so its numbering must
                // match Unity's enum.
                ShadowResolution sr = (ShadowResolution)Cfg.ShadowResolution.Value;
                if (QualitySettings.shadowResolution != sr) QualitySettings.shadowResolution = sr;
                int cas = Cfg.ShadowCascades.Value;
                // Unity supports 0, 2 or 4 cascades, so 1 is raised to 2 and 3 to 4; other values
                // pass through unchanged.
                if (cas == 1) cas = 2;
                if (cas == 3) cas = 4;
                if (QualitySettings.shadowCascades != cas) QualitySettings.shadowCascades = cas;
                // Any choice other than CloseFit maps to StableFit.
                ShadowProjection sp = Cfg.ShadowProjection.Value == ShadowProjChoice.CloseFit ? ShadowProjection.CloseFit : ShadowProjection.StableFit;
                if (QualitySettings.shadowProjection != sp) QualitySettings.shadowProjection = sp;
            }
            else if (_shadowsEnforced)
            {
                _shadowsEnforced = false;
                QualitySettings.shadows = _truShadowMode; QualitySettings.shadowDistance = _truShadowDist;
                QualitySettings.shadowResolution = _truShadowRes; QualitySettings.shadowCascades = _truShadowCascades; QualitySettings.shadowProjection = _truShadowProj;
            }

            // The four boolean quality toggles share the three-state helper; each setter compares
            // before writing.
            ApplyTri(Cfg.SoftParticles.Value, ref _softPartEnforced, _truSoftParticles, v => { if (QualitySettings.softParticles != v) QualitySettings.softParticles = v; });
            ApplyTri(Cfg.SoftVegetation.Value, ref _softVegEnforced, _truSoftVeg, v => { if (QualitySettings.softVegetation != v) QualitySettings.softVegetation = v; });
            ApplyTri(Cfg.RealtimeReflectionProbes.Value, ref _probesEnforced, _truRtProbes, v => { if (QualitySettings.realtimeReflectionProbes != v) QualitySettings.realtimeReflectionProbes = v; });
            ApplyTri(Cfg.BillboardsFaceCamera.Value, ref _billboardsEnforced, _truBillboards, v => { if (QualitySettings.billboardsFaceCameraPosition != v) QualitySettings.billboardsFaceCameraPosition = v; });

            if (Cfg.ParticleBudgetOverride.Value) { _particleEnforced = true; if (QualitySettings.particleRaycastBudget != Cfg.ParticleRaycastBudget.Value) QualitySettings.particleRaycastBudget = Cfg.ParticleRaycastBudget.Value; }
            else if (_particleEnforced) { _particleEnforced = false; QualitySettings.particleRaycastBudget = _truParticleBudget; }

            if (Cfg.SkinWeightsOverride.Value)
            {
                _skinEnforced = true;
                // OneBone, TwoBones and FourBones map directly, and any other choice maps to
                // Unlimited.
                SkinWeights w = Cfg.SkinWeights.Value == SkinWeightsChoice.OneBone ? SkinWeights.OneBone : Cfg.SkinWeights.Value == SkinWeightsChoice.TwoBones ? SkinWeights.TwoBones : Cfg.SkinWeights.Value == SkinWeightsChoice.FourBones ? SkinWeights.FourBones : SkinWeights.Unlimited;
                if (QualitySettings.skinWeights != w) QualitySettings.skinWeights = w;
            }
            else if (_skinEnforced) { _skinEnforced = false; QualitySettings.skinWeights = _truSkinWeights; }

            if (Cfg.AsyncUploadBoost.Value)
            {
                _asyncEnforced = true;
                // Fixed targets for the async upload time slice (4 ms per frame) and the upload
                // buffer size (32 MB).
                const int sliceTarget = 4, bufTarget = 32;
                if (QualitySettings.asyncUploadTimeSlice != sliceTarget) QualitySettings.asyncUploadTimeSlice = sliceTarget;
                if (QualitySettings.asyncUploadBufferSize != bufTarget) QualitySettings.asyncUploadBufferSize = bufTarget;
            }
            else if (_asyncEnforced) { _asyncEnforced = false; QualitySettings.asyncUploadTimeSlice = _truAsyncSlice; QualitySettings.asyncUploadBufferSize = _truAsyncBuffer; }
        }

        /// <summary>
        /// ForceOn and ForceOff write on every pass and set the flag; any other mode writes the
        /// baseline once if the flag was set, then leaves the game's value alone.
        /// </summary>
        private static void ApplyTri(FxMode mode, ref bool enforced, bool baseline, System.Action<bool> setter)
        {
            if (mode == FxMode.ForceOn) { enforced = true; setter(true); return; }
            if (mode == FxMode.ForceOff) { enforced = true; setter(false); return; }
            if (enforced) { enforced = false; setter(baseline); }
        }

        /// <summary>
        /// ApplyTri for a component's enabled state. The caller keeps the enforced flag per
        /// feature, so the captured state is written back only on the pass after enforcement
        /// ends, and otherwise the game's value is left alone.
        /// </summary>
        private static void ApplyTriComp(FxMode mode, Behaviour b, bool baseline, bool wasEnforced)
        {
            // The caller passes the previous pass's flag and updates it after the loop; for
            // example, after ForceOff the first GameDefault pass sees wasEnforced true and
            // re-enables a component that was originally on, and later passes see false and write
            // nothing.
            if (mode == FxMode.ForceOn) { if (!b.enabled) b.enabled = true; }
            else if (mode == FxMode.ForceOff) { if (b.enabled) b.enabled = false; }
            else if (wasEnforced && b.enabled != baseline) b.enabled = baseline;
        }

        // ------------------------------------------------------------------
        // Camera world: FOV / clip / fog
        // ------------------------------------------------------------------

        private bool _fovBaselined;
        /// <summary>
        /// Taken once from Settings.FOV the first time Settings is found and never refreshed, not
        /// even on scene load.
        /// </summary>
        private float _truFov;
        private bool _fovEnforced, _farEnforced, _nearEnforced;
        private bool _fogBaselined;
        private bool _baseFogOn;
        private FogMode _baseFogMode;
        private float _baseFogDensity, _baseFogStart, _baseFogEnd;
        private bool _fogEnforced;
        private bool _terrainEnforced, _fogVolEnforced;
        /// <summary>
        /// Each of these holds the previous pass's mode or tweak state; the effect loops read it
        /// and reassign it after each loop.
        /// </summary>
        private bool _amplifyEnforced, _amplifyTweaked, _sssaoEnforced, _sssaoTweaked, _godRaysEnforced;

        internal void ApplyCameraWorld()
        {
            // If Settings is never found, there is no FOV baseline and turning the override off
            // restores nothing.
            if (_settings != null && !_fovBaselined) { _fovBaselined = true; _truFov = _settings.FOV; }

            if (Cfg.FovOverride.Value)
            {
                _fovEnforced = true;
                // Pushed on every pass, so FOV values the game writes itself are overwritten again
                // at the next reconcile.
                PushFov(Cfg.Fov.Value);
            }
            else if (_fovEnforced)
            {
                _fovEnforced = false;
                if (_fovBaselined) PushFov(_truFov);
            }

            if (Cfg.FarClipOverride.Value)
            {
                _farEnforced = true;
                // Far clip applies to every scene camera, while near clip below applies only to
                // the gameplay cameras.
                for (int i = 0; i < _allCams.Count; i++)
                {
                    Camera c = _allCams[i];
                    if (c == null) continue;
                    int id = c.GetInstanceID();
                    // ContainsKey keeps the first value, so later passes never record this code's
                    // own far clip as the baseline.
                    if (!_baseFarClip.ContainsKey(id)) _baseFarClip[id] = c.farClipPlane;
                    if (!Mathf.Approximately(c.farClipPlane, Cfg.FarClip.Value)) c.farClipPlane = Cfg.FarClip.Value;
                }
            }
            else if (_farEnforced)
            {
                _farEnforced = false;
                for (int i = 0; i < _allCams.Count; i++)
                {
                    Camera c = _allCams[i];
                    if (c == null) continue;
                    float f;
                    // Cameras with no recorded baseline are skipped and keep whatever far clip
                    // they have.
                    if (_baseFarClip.TryGetValue(c.GetInstanceID(), out f)) c.farClipPlane = f;
                }
            }

            if (Cfg.NearClipOverride.Value)
            {
                _nearEnforced = true;
                System.Collections.Generic.List<Camera> gp = GameplayCams();
                for (int i = 0; i < gp.Count; i++)
                {
                    Camera c = gp[i];
                    if (c == null) continue;
                    int id = c.GetInstanceID();
                    // Same first-sight capture as far clip, keyed per gameplay camera.
                    if (!_baseNearClip.ContainsKey(id)) _baseNearClip[id] = c.nearClipPlane;
                    if (!Mathf.Approximately(c.nearClipPlane, Cfg.NearClip.Value)) c.nearClipPlane = Cfg.NearClip.Value;
                }
            }
            else if (_nearEnforced)
            {
                _nearEnforced = false;
                System.Collections.Generic.List<Camera> gp = GameplayCams();
                for (int i = 0; i < gp.Count; i++)
                {
                    Camera c = gp[i];
                    if (c == null) continue;
                    float n;
                    if (_baseNearClip.TryGetValue(c.GetInstanceID(), out n)) c.nearClipPlane = n;
                }
            }

            if (Cfg.FogOverride.Value)
            {
                // Captured on the first fog pass after each scene load, because OnSceneLoaded
                // resets the flag.
                if (!_fogBaselined)
                {
                    _fogBaselined = true;
                    _baseFogOn = RenderSettings.fog; _baseFogMode = RenderSettings.fogMode;
                    _baseFogDensity = RenderSettings.fogDensity;
                    _baseFogStart = RenderSettings.fogStartDistance; _baseFogEnd = RenderSettings.fogEndDistance;
                }
                _fogEnforced = true;
                // Fog stays on only if the scene's own fog was on and the multiplier is above
                // 0.0001, so this override can thin or drop fog but never adds fog to a scene that
                // had none.
                bool wantOn = Cfg.FogEnabled.Value && Cfg.FogDensityMult.Value > 0.0001f && _baseFogOn;
                if (RenderSettings.fog != wantOn) RenderSettings.fog = wantOn;
                if (wantOn)
                {
                    // Floored to avoid dividing by zero below.
                    float mult = Mathf.Max(0.0001f, Cfg.FogDensityMult.Value);
                    if (_baseFogMode == FogMode.Linear)
                    {
                        // Linear fog gets both its start and its span divided by the multiplier:
                        // start 10 and end 110 with multiplier 2 give start 5 and end 55, and
                        // multiplier 0.5 gives start 20 and end 220; the span is floored at 0.01
                        // when end is not past start.
                        float span = Mathf.Max(0.01f, _baseFogEnd - _baseFogStart) / mult;
                        RenderSettings.fogStartDistance = _baseFogStart / mult;
                        RenderSettings.fogEndDistance = _baseFogStart / mult + span;
                    }
                    else
                    {
                        // Exponential modes scale the captured density, for example 0.02 × 2 =
                        // 0.04; because the base value is used, repeated passes do not compound.
                        RenderSettings.fogDensity = _baseFogDensity * mult;
                    }
                }
            }
            else if (_fogEnforced)
            {
                _fogEnforced = false;
                if (_fogBaselined)
                {
                    // Fog mode is not restored here because this code never writes it.
                    RenderSettings.fog = _baseFogOn;
                    RenderSettings.fogDensity = _baseFogDensity;
                    RenderSettings.fogStartDistance = _baseFogStart; RenderSettings.fogEndDistance = _baseFogEnd;
                }
            }
        }

        /// <summary>
        /// The game-side FOV fields on Settings, Dash and ZoomIn are written on every call, while
        /// the live camera fieldOfView is set only when FovCamerasWritable allows it and differs by
        /// more than 0.01.
        /// </summary>
        internal void PushFov(float fov)
        {
            if (_settings != null) _settings.FOV = fov;
            if (_dash != null) _dash.defaultFOV = fov;
            if (_zoomIn != null) _zoomIn.defaultFOV = fov;

            if (!FovCamerasWritable()) return;
            if (CamDefault != null && Mathf.Abs(CamDefault.fieldOfView - fov) > 0.01f) CamDefault.fieldOfView = fov;
            if (CamClimbing != null && Mathf.Abs(CamClimbing.fieldOfView - fov) > 0.01f) CamClimbing.fieldOfView = fov;
        }

        private bool FovCamerasWritable()
        {
            // While the static ZoomIn.zooming is true, or Dash disallows external FOV changes,
            // only the stored defaults change and the cameras keep their current FOV.
            if (_zoomIn != null && ZoomIn.zooming) return false;
            if (_dash != null && !_dash.allowExternalFOVChange) return false;
            return true;
        }

        internal System.Collections.Generic.List<Camera> GameplayCams()
        {
            // Holds zero to two cameras depending on which references resolved in the last
            // Refresh.
            _gameplayCamsScratch.Clear();
            if (CamDefault != null) _gameplayCamsScratch.Add(CamDefault);
            if (CamClimbing != null) _gameplayCamsScratch.Add(CamClimbing);
            return _gameplayCamsScratch;
        }

        // ------------------------------------------------------------------
        // World FX
        // ------------------------------------------------------------------

        internal void ApplyWorldFx()
        {
            // Amplify AO.
            for (int i = 0; i < _amplify.Length; i++)
            {
                AmplifyOcclusionEffect a = _amplify[i];
                if (a == null) continue;
                int id = a.GetInstanceID();
                // Enabled state and parameters are captured together the first time an instance is
                // seen in this scene.
                if (!_baseAmplifyEnabled.ContainsKey(id))
                {
                    _baseAmplifyEnabled[id] = a.enabled;
                    _baseAmplifyValues[id] = new AmplifySnapshot { Intensity = a.Intensity, Radius = a.Radius, Power = a.PowerExponent, Samples = a.SampleCount, Downsample = a.Downsample, Blur = a.BlurEnabled, BlurSharp = a.BlurSharpness, Fade = a.FadeEnabled, FadeStart = a.FadeStart, FadeLen = a.FadeLength };
                }
                // Passes the previous pass's flag, so a switch to GameDefault restores the
                // captured enabled state once.
                ApplyTriComp(Cfg.AmplifyAoMode.Value, a, _baseAmplifyEnabled[id], _amplifyEnforced);
                // With ForceOff the tweak values are neither written nor restored; the component
                // is disabled, so its parameters are left as they were. The snapshot is written
                // back once, on the pass after tweaking goes off.
                if (Cfg.AmplifyAoMode.Value != FxMode.ForceOff && Cfg.AmplifyAoTweak.Value)
                {
                    // Tweaks are written on every pass without comparison, overwriting any value
                    // the component holds.
                    a.Intensity = Cfg.AmplifyAoIntensity.Value;
                    a.Radius = Cfg.AmplifyAoRadius.Value;
                    a.PowerExponent = Cfg.AmplifyAoPower.Value;
                    a.SampleCount = (AmplifyOcclusion.SampleCountLevel)Cfg.AmplifyAoSamples.Value;
                    a.Downsample = Cfg.AmplifyAoDownsample.Value;
                    a.BlurEnabled = Cfg.AmplifyAoBlur.Value;
                    a.BlurSharpness = Cfg.AmplifyAoBlurSharpness.Value;
                    a.FadeEnabled = Cfg.AmplifyAoFade.Value;
                    a.FadeStart = Cfg.AmplifyAoFadeStart.Value;
                    a.FadeLength = Cfg.AmplifyAoFadeLength.Value;
                }
                else if (!Cfg.AmplifyAoTweak.Value && _amplifyTweaked)
                {
                    // Runs only on the first pass after tweaking goes off, because _amplifyTweaked
                    // still holds the previous pass's value.
                    AmplifySnapshot s = _baseAmplifyValues[id];
                    a.Intensity = s.Intensity; a.Radius = s.Radius; a.PowerExponent = s.Power;
                    a.SampleCount = s.Samples; a.Downsample = s.Downsample;
                    a.BlurEnabled = s.Blur; a.BlurSharpness = s.BlurSharp;
                    a.FadeEnabled = s.Fade; a.FadeStart = s.FadeStart; a.FadeLength = s.FadeLen;
                }
            }
            // Updated after the loop, so every instance in the pass saw the same previous-pass
            // flags, and the next pass sees this pass's settings.
            _amplifyEnforced = Cfg.AmplifyAoMode.Value != FxMode.GameDefault;
            _amplifyTweaked = Cfg.AmplifyAoTweak.Value;

            // SSSAO.
            for (int i = 0; i < _sssao.Length; i++)
            {
                SimpleScreenSpaceAmbientOcclusion s = _sssao[i];
                if (s == null) continue;
                int id = s.GetInstanceID();
                if (!_baseSssaoEnabled.ContainsKey(id))
                {
                    _baseSssaoEnabled[id] = s.enabled;
                    // The captured fields are the component's public m_ members, restored below
                    // when tweaking goes off.
                    _baseSssaoValues[id] = new SssaoSnapshot { Intensity = s.m_OcclusionIntensity, Radius = s.m_Radius, Quality = s.m_Quality, Down = s.m_Downsampling };
                }
                ApplyTriComp(Cfg.SssaoMode.Value, s, _baseSssaoEnabled[id], _sssaoEnforced);
                if (Cfg.SssaoMode.Value != FxMode.ForceOff && Cfg.SssaoTweak.Value)
                {
                    s.m_OcclusionIntensity = Cfg.SssaoIntensity.Value;
                    s.m_Radius = Cfg.SssaoRadius.Value;
                    // The config integers are cast straight to the component's Quality enum.
                    s.m_Quality = (SimpleScreenSpaceAmbientOcclusion.Quality)Cfg.SssaoQuality.Value;
                    s.m_Downsampling = Cfg.SssaoDownsampling.Value;
                }
                else if (!Cfg.SssaoTweak.Value && _sssaoTweaked)
                {
                    SssaoSnapshot b = _baseSssaoValues[id];
                    s.m_OcclusionIntensity = b.Intensity; s.m_Radius = b.Radius; s.m_Quality = b.Quality; s.m_Downsampling = b.Down;
                }
            }
            // Same after-loop update as for Amplify, so each instance restores at most once per
            // switch.
            _sssaoEnforced = Cfg.SssaoMode.Value != FxMode.GameDefault;
            _sssaoTweaked = Cfg.SssaoTweak.Value;

            // Fog volumes.
            if (Cfg.FogVolumePerf.Value)
            {
                _fogVolEnforced = true;
                for (int i = 0; i < _fogVolumes.Length; i++)
                {
                    FogVolumeRenderer f = _fogVolumes[i];
                    if (f == null) continue;
                    int id = f.GetInstanceID();
                    // Records the downsample value before the first change for each fog volume.
                    if (!_baseFogVolDown.ContainsKey(id)) _baseFogVolDown[id] = f._Downsample;
                    // Goes through setDownsample rather than the field, and only on a mismatch, so
                    // an unchanged value causes no call.
                    if (f._Downsample != Cfg.FogVolumeDownsample.Value) f.setDownsample(Cfg.FogVolumeDownsample.Value);
                }
            }
            else if (_fogVolEnforced)
            {
                _fogVolEnforced = false;
                for (int i = 0; i < _fogVolumes.Length; i++)
                {
                    FogVolumeRenderer f = _fogVolumes[i];
                    if (f == null) continue;
                    int ds;
                    // Calls setDownsample only for volumes with a baseline whose current value
                    // differs from it.
                    if (_baseFogVolDown.TryGetValue(f.GetInstanceID(), out ds) && f._Downsample != ds) f.setDownsample(ds);
                }
            }

            // Crepuscular god rays.
            for (int i = 0; i < _godRays.Length; i++)
            {
                Crepuscular c = _godRays[i];
                if (c == null) continue;
                int id = c.GetInstanceID();
                // Only the enabled state is captured and forced for god rays; they have no
                // parameter tweaks.
                if (!_baseGodRays.ContainsKey(id)) _baseGodRays[id] = c.enabled;
                ApplyTriComp(Cfg.GodRaysMode.Value, c, _baseGodRays[id], _godRaysEnforced);
            }
            _godRaysEnforced = Cfg.GodRaysMode.Value != FxMode.GameDefault;

            // Terrain distances / density.
            if (Cfg.TerrainOverride.Value)
            {
                // Terrain values are written on every pass without comparison.
                _terrainEnforced = true;
                for (int i = 0; i < _terrains.Length; i++)
                {
                    Terrain t = _terrains[i];
                    if (t == null) continue;
                    int id = t.GetInstanceID();
                    if (!_baseTerrain.ContainsKey(id))
                        _baseTerrain[id] = new TerrainSnapshot { DetailDensity = t.detailObjectDensity, DetailDist = t.detailObjectDistance, TreeDist = t.treeDistance, BillboardStart = t.treeBillboardDistance };
                    t.detailObjectDensity = Cfg.TerrainDetailDensity.Value;
                    t.detailObjectDistance = Cfg.TerrainDetailDistance.Value;
                    t.treeDistance = Cfg.TerrainTreeDistance.Value;
                    t.treeBillboardDistance = Cfg.TerrainBillboardStart.Value;
                }
            }
            else if (_terrainEnforced)
            {
                // Terrains without a snapshot, or destroyed since the last full refresh, are
                // skipped.
                _terrainEnforced = false;
                for (int i = 0; i < _terrains.Length; i++)
                {
                    Terrain t = _terrains[i];
                    TerrainSnapshot o;
                    if (t != null && _baseTerrain.TryGetValue(t.GetInstanceID(), out o))
                    {
                        t.detailObjectDensity = o.DetailDensity; t.detailObjectDistance = o.DetailDist;
                        t.treeDistance = o.TreeDist; t.treeBillboardDistance = o.BillboardStart;
                    }
                }
            }
        }

        // ------------------------------------------------------------------
        // UI scale / HUD opacity
        // ------------------------------------------------------------------

        private void CaptureCanvases(Canvas hud)
        {
            // Runs on every UI pass, so canvases created since the last pass are picked up, while
            // existing records keep their first-seen originals.
            foreach (CanvasScaler cs in FindObjectsOfType<CanvasScaler>())
            {
                if (cs == null) continue;
                Canvas c = cs.GetComponent<Canvas>();
                // Nested canvases are skipped, because their scaling follows their root canvas.
                if (c == null || !c.isRootCanvas) continue;
                // World-space canvases are left alone; only screen-space root canvases are scaled.
                if (c.renderMode == RenderMode.WorldSpace) continue;
                int id = c.GetInstanceID();
                if (_canvases.ContainsKey(id)) continue;
                // IsHud is true for the canvas HideUIToggle exposes as LLUI, or for any canvas
                // named LLUI, ignoring case.
                _canvases[id] = new CanvasRec
                {
                    Canvas = c, Scaler = cs,
                    OrigMode = cs.uiScaleMode, OrigRef = cs.referenceResolution, OrigFactor = cs.scaleFactor,
                    OrigPixelPerfect = c.pixelPerfect,
                    IsHud = (hud != null && c == hud) || string.Equals(c.name, "LLUI", System.StringComparison.OrdinalIgnoreCase)
                };
            }
        }

        internal void ApplyUi()
        {
            Canvas hud = null;
            HideUIToggle hide = FindObjectOfType<HideUIToggle>();
            // With no HideUIToggle in the scene, hud stays null and the opacity block below does
            // nothing.
            if (hide != null) hud = hide.LLUI;

            CaptureCanvases(hud);

            // An empty or null exclusion string gives a null list, meaning no canvas is excluded;
            // otherwise the entries are comma-separated name fragments.
            string[] excl = (Cfg.UiExcludeCanvases.Value ?? "").Length > 0
                ? Cfg.UiExcludeCanvases.Value.Split(',') : null;
            bool scaleOn = Cfg.UiScaleEnable.Value;
            bool pixelOn = Cfg.ForcePixelPerfectUi.Value;

            foreach (System.Collections.Generic.KeyValuePair<int, CanvasRec> kv in _canvases)
            {
                CanvasRec r = kv.Value;
                // Destroyed canvases stay in the dictionary until the next scene load but are
                // skipped.
                if (r.Canvas == null || r.Scaler == null) continue;

                // Excluded canvases are restored on every pass, so adding a name to the list
                // undoes scaling already applied to that canvas.
                if (IsExcluded(r.Canvas.name, excl))
                {
                    RestoreCanvas(r);
                    continue;
                }

                if (scaleOn)
                {
                    float s = r.IsHud ? Cfg.HudScale.Value : Cfg.MenuScale.Value;
                    // Clamped to 0.5 to 2, so a configured 3 scales by 2.
                    s = Mathf.Clamp(s, 0.5f, 2f);
                    // Set even for ConstantPhysicalSize scalers, which get no write; restore then
                    // writes nothing for them either.
                    r.ScaleApplied = true;
                    if (r.OrigMode == CanvasScaler.ScaleMode.ScaleWithScreenSize)
                    {
                        // >1 => bigger text => fewer reference pixels => reference shrinks.
                        Vector2 desired = r.OrigRef / s;
                        // A 1920×1080 reference with scale 1.5 becomes 1280×720; the
                        // squared-distance threshold of 0.01 skips writes that would change
                        // nothing visible.
                        if ((r.Scaler.referenceResolution - desired).sqrMagnitude > 0.01f)
                            r.Scaler.referenceResolution = desired;
                    }
                    else if (r.OrigMode == CanvasScaler.ScaleMode.ConstantPixelSize)
                    {
                        // A pixel-size scaler's factor is multiplied, for example 1 × 1.25 = 1.25,
                        // always from the captured original, so passes do not compound.
                        float desired = r.OrigFactor * s;
                        if (!Mathf.Approximately(r.Scaler.scaleFactor, desired)) r.Scaler.scaleFactor = desired;
                    }
                }
                else if (r.ScaleApplied)
                {
                    // The scale is reverted once on the pass after scaling turns off.
                    r.ScaleApplied = false;
                    if (r.OrigMode == CanvasScaler.ScaleMode.ScaleWithScreenSize) r.Scaler.referenceResolution = r.OrigRef;
                    else if (r.OrigMode == CanvasScaler.ScaleMode.ConstantPixelSize) r.Scaler.scaleFactor = r.OrigFactor;
                }

                if (pixelOn)
                {
                    r.PixelApplied = true;
                    // Pixel-perfect is forced on but never forced off; turning the option off
                    // restores the captured value.
                    if (!r.Canvas.pixelPerfect) r.Canvas.pixelPerfect = true;
                }
                else if (r.PixelApplied)
                {
                    r.PixelApplied = false;
                    r.Canvas.pixelPerfect = r.OrigPixelPerfect;
                }
            }

            // HUD opacity via CanvasGroup (no per-frame writes).
            if (hud != null)
            {
                // Opacity at 0.999 or above counts as off, so a configured 1.0 leaves the HUD
                // untouched.
                if (Cfg.HudOpacity.Value < 0.999f)
                {
                    _opacityEnforced = true;
                    // The group is looked up once per scene, because OnSceneLoaded clears the
                    // cached reference.
                    if (_hudGroup == null)
                    {
                        _hudGroup = hud.GetComponent<CanvasGroup>();
                        if (_hudGroup == null)
                        {
                            _hudGroup = hud.gameObject.AddComponent<CanvasGroup>();
                            _hudGroupAdded = true;
                            // A newly added group starts at alpha 1, which is also its restore
                            // value until it is destroyed.
                            _baseHudAlpha = 1f;
                        }
                        else _baseHudAlpha = _hudGroup.alpha;
                    }
                    // Alpha is written only on a change, so the group is not touched each pass.
                    if (!Mathf.Approximately(_hudGroup.alpha, Cfg.HudOpacity.Value))
                        _hudGroup.alpha = Cfg.HudOpacity.Value;
                }
                else if (_opacityEnforced)
                {
                    _opacityEnforced = false;
                    if (_hudGroup != null)
                    {
                        // A group created by this code is destroyed instead of reset, leaving the
                        // HUD as the game built it.
                        if (_hudGroupAdded) { UnityEngine.Object.Destroy(_hudGroup); _hudGroup = null; _hudGroupAdded = false; }
                        else _hudGroup.alpha = _baseHudAlpha;
                    }
                }
            }
        }

        /// <summary>
        /// Case-insensitive substring match on trimmed entries, skipping empty ones; for example,
        /// the entry "menu" excludes a canvas named "PauseMenu".
        /// </summary>
        private static bool IsExcluded(string canvasName, string[] parts)
        {
            if (parts == null) return false;
            for (int i = 0; i < parts.Length; i++)
            {
                string p = parts[i].Trim();
                if (p.Length == 0) continue;
                if (canvasName.IndexOf(p, System.StringComparison.OrdinalIgnoreCase) >= 0) return true;
            }
            return false;
        }

        /// <summary>
        /// Reverts only the parts whose applied flag is set; shared by the exclusion path and the
        /// master restore.
        /// </summary>
        private static void RestoreCanvas(CanvasRec r)
        {
            if (r.ScaleApplied)
            {
                r.ScaleApplied = false;
                if (r.OrigMode == CanvasScaler.ScaleMode.ScaleWithScreenSize) r.Scaler.referenceResolution = r.OrigRef;
                else if (r.OrigMode == CanvasScaler.ScaleMode.ConstantPixelSize) r.Scaler.scaleFactor = r.OrigFactor;
            }
            if (r.PixelApplied) { r.PixelApplied = false; r.Canvas.pixelPerfect = r.OrigPixelPerfect; }
        }

        // ------------------------------------------------------------------
        // Supersampler / sharpen chain
        // ------------------------------------------------------------------

        internal void EnsureCameraComponents()
        {
            // Gameplay cameras only; other scene cameras never get these components.
            System.Collections.Generic.List<Camera> gp = GameplayCams();
            for (int i = 0; i < gp.Count; i++)
            {
                Camera c = gp[i];
                if (c == null) continue;

                SuperSampler ss = c.GetComponent<SuperSampler>();
                if (Cfg.RenderScaleEnable.Value)
                {
                    // KeepLast is called on every pass once the supersampler exists.
                    if (ss == null) ss = c.gameObject.AddComponent<SuperSampler>();
                    ss.KeepLast();
                }
                else if (ss != null) Object.Destroy(ss);

                UngodlySharpen us = c.GetComponent<UngodlySharpen>();
                if (Cfg.SharpenEnable.Value)
                {
                    if (us == null) us = c.gameObject.AddComponent<UngodlySharpen>();
                }
                else if (us != null) Object.Destroy(us);

                // Called again when both components exist, after the sharpener may have been added
                // during this pass.
                if (ss != null && us != null) ss.KeepLast();
            }
        }

        internal void OnGameplayCameraSwitched()
        {
            // A light refresh only: gameplay camera references update, but the scene camera list
            // and effect arrays stay as they were.
            Refresh(false);
            EnsureCameraComponents();
            PostFx.ApplyLayerAa(GameplayCams());
            // FOV is pushed only while the override is on; there is no restore here.
            if (Cfg.FovOverride.Value) PushFov(Cfg.Fov.Value);
        }

        // ------------------------------------------------------------------
        // Disable / restore-to-game-base
        // ------------------------------------------------------------------

        private void RestoreEverything()
        {
            // Mirrors the off branch of each apply step, writing each baseline once and clearing
            // its flag so a later enabled pass starts fresh.
            if (_fpsEnforced)
            {
                _fpsEnforced = false;
                int gameFps = _settings != null ? _settings.FPS : 600;
                Application.targetFrameRate = gameFps >= 600 ? -1 : gameFps;
            }
            if (_vsyncEnforced) { _vsyncEnforced = false; QualitySettings.vSyncCount = _truVsync; }

            if (_anisoEnforced) { _anisoEnforced = false; Texture.SetGlobalAnisotropicFilteringLimits(1, 16); QualitySettings.anisotropicFiltering = _truAniso; }
            if (_mipEnforced) { _mipEnforced = false; QualitySettings.masterTextureLimit = _truMipLimit; }
            if (_lodEnforced) { _lodEnforced = false; QualitySettings.lodBias = _truLodBias; QualitySettings.maximumLODLevel = _truMaxLod; }
            if (_plEnforced) { _plEnforced = false; QualitySettings.pixelLightCount = _truPixelLights; }
            if (_shadowsEnforced) { _shadowsEnforced = false; QualitySettings.shadows = _truShadowMode; QualitySettings.shadowDistance = _truShadowDist; QualitySettings.shadowResolution = _truShadowRes; QualitySettings.shadowCascades = _truShadowCascades; QualitySettings.shadowProjection = _truShadowProj; }
            if (_softPartEnforced) { _softPartEnforced = false; QualitySettings.softParticles = _truSoftParticles; }
            if (_softVegEnforced) { _softVegEnforced = false; QualitySettings.softVegetation = _truSoftVeg; }
            if (_probesEnforced) { _probesEnforced = false; QualitySettings.realtimeReflectionProbes = _truRtProbes; }
            if (_billboardsEnforced) { _billboardsEnforced = false; QualitySettings.billboardsFaceCameraPosition = _truBillboards; }
            if (_particleEnforced) { _particleEnforced = false; QualitySettings.particleRaycastBudget = _truParticleBudget; }
            if (_skinEnforced) { _skinEnforced = false; QualitySettings.skinWeights = _truSkinWeights; }
            if (_asyncEnforced) { _asyncEnforced = false; QualitySettings.asyncUploadTimeSlice = _truAsyncSlice; QualitySettings.asyncUploadBufferSize = _truAsyncBuffer; }

            // Needs a captured FOV; without one the flag stays set and nothing is written.
            if (_fovEnforced && _fovBaselined) { _fovEnforced = false; PushFov(_truFov); }
            if (_farEnforced)
            {
                _farEnforced = false;
                // Only cameras with a recorded baseline are reverted.
                for (int i = 0; i < _allCams.Count; i++) { Camera c = _allCams[i]; float f; if (c != null && _baseFarClip.TryGetValue(c.GetInstanceID(), out f)) c.farClipPlane = f; }
            }
            if (_nearEnforced)
            {
                _nearEnforced = false;
                System.Collections.Generic.List<Camera> gp = GameplayCams();
                for (int i = 0; i < gp.Count; i++) { Camera c = gp[i]; float n; if (c != null && _baseNearClip.TryGetValue(c.GetInstanceID(), out n)) c.nearClipPlane = n; }
            }
            // Requires a fog baseline from this scene, because the flag that marks it is reset on
            // every scene load.
            if (_fogEnforced && _fogBaselined)
            {
                _fogEnforced = false;
                RenderSettings.fog = _baseFogOn; RenderSettings.fogDensity = _baseFogDensity;
                RenderSettings.fogStartDistance = _baseFogStart; RenderSettings.fogEndDistance = _baseFogEnd;
            }

            // World effects, UI, post effects and camera components are restored after the global
            // settings, each through its own helper.
            RestoreWorldFxToOriginals();
            RestoreUiToOriginals();
            PostFx.RestoreAll();
            StripCameraComponents();
        }

        // Return any FX components the mod toggled and any values it tweaked to what we captured at
        // first sight. Staged disable still reverts each feature as it turns off; this catches the
        // rest, once, when the master switch goes away.
        private void RestoreWorldFxToOriginals()
        {
            // Driven by the previous pass's flags, so each instance is reverted only for the
            // aspects, enabled state or parameters, that were being enforced.
            for (int i = 0; i < _amplify.Length; i++)
            {
                AmplifyOcclusionEffect a = _amplify[i];
                if (a == null) continue;
                int id = a.GetInstanceID();
                bool be;
                // Instances first seen after the baselines were cleared have no entry and keep
                // their current state.
                if (_amplifyEnforced && _baseAmplifyEnabled.TryGetValue(id, out be)) a.enabled = be;
                AmplifySnapshot s;
                if (_amplifyTweaked && _baseAmplifyValues.TryGetValue(id, out s))
                {
                    a.Intensity = s.Intensity; a.Radius = s.Radius; a.PowerExponent = s.Power;
                    a.SampleCount = s.Samples; a.Downsample = s.Downsample;
                    a.BlurEnabled = s.Blur; a.BlurSharpness = s.BlurSharp;
                    a.FadeEnabled = s.Fade; a.FadeStart = s.FadeStart; a.FadeLength = s.FadeLen;
                }
            }
            for (int i = 0; i < _sssao.Length; i++)
            {
                SimpleScreenSpaceAmbientOcclusion s = _sssao[i];
                if (s == null) continue;
                int id = s.GetInstanceID();
                bool be;
                if (_sssaoEnforced && _baseSssaoEnabled.TryGetValue(id, out be)) s.enabled = be;
                SssaoSnapshot v;
                if (_sssaoTweaked && _baseSssaoValues.TryGetValue(id, out v))
                {
                    s.m_OcclusionIntensity = v.Intensity; s.m_Radius = v.Radius; s.m_Quality = v.Quality; s.m_Downsampling = v.Down;
                }
            }
            if (_fogVolEnforced)
            {
                _fogVolEnforced = false;
                for (int i = 0; i < _fogVolumes.Length; i++)
                {
                    FogVolumeRenderer f = _fogVolumes[i];
                    int ds;
                    if (f != null && _baseFogVolDown.TryGetValue(f.GetInstanceID(), out ds)) f.setDownsample(ds);
                }
            }
            for (int i = 0; i < _godRays.Length; i++)
            {
                Crepuscular c = _godRays[i];
                bool be;
                if (_godRaysEnforced && c != null && _baseGodRays.TryGetValue(c.GetInstanceID(), out be)) c.enabled = be;
            }
            // Cleared after the loops, so that when the master switch returns every effect starts
            // as not enforced and nothing is restored before it is first forced.
            _amplifyEnforced = _amplifyTweaked = _sssaoEnforced = _sssaoTweaked = _godRaysEnforced = false;
            if (_terrainEnforced)
            {
                _terrainEnforced = false;
                for (int i = 0; i < _terrains.Length; i++)
                {
                    Terrain t = _terrains[i];
                    TerrainSnapshot o;
                    if (t != null && _baseTerrain.TryGetValue(t.GetInstanceID(), out o))
                    {
                        t.detailObjectDensity = o.DetailDensity; t.detailObjectDistance = o.DetailDist;
                        t.treeDistance = o.TreeDist; t.treeBillboardDistance = o.BillboardStart;
                    }
                }
            }
        }

        private void RestoreUiToOriginals()
        {
            // Every recorded live canvas goes through RestoreCanvas, which skips parts that were
            // never applied.
            foreach (System.Collections.Generic.KeyValuePair<int, CanvasRec> kv in _canvases)
            {
                CanvasRec r = kv.Value;
                if (r.Canvas == null || r.Scaler == null) continue;
                RestoreCanvas(r);
            }
            // Same group handling as in ApplyUi: a created group is destroyed, and an existing one
            // gets its alpha back.
            if (_opacityEnforced)
            {
                _opacityEnforced = false;
                if (_hudGroup != null)
                {
                    if (_hudGroupAdded) { UnityEngine.Object.Destroy(_hudGroup); _hudGroup = null; _hudGroupAdded = false; }
                    else _hudGroup.alpha = _baseHudAlpha;
                }
            }
        }

        private void StripCameraComponents()
        {
            // Removes every SuperSampler and UngodlySharpen on the gameplay cameras, whoever added
            // them.
            System.Collections.Generic.List<Camera> gp = GameplayCams();
            for (int i = 0; i < gp.Count; i++)
            {
                Camera c = gp[i];
                if (c == null) continue;
                SuperSampler ss = c.GetComponent<SuperSampler>();
                if (ss != null) Object.Destroy(ss);
                UngodlySharpen us = c.GetComponent<UngodlySharpen>();
                if (us != null) Object.Destroy(us);
            }
        }

        // ------------------------------------------------------------------
        // Input freeze
        // ------------------------------------------------------------------

        internal void FreezeGameplayInput(bool freeze)
        {
            // Repeated calls with the same value return at once, so the originals are captured
            // only on a real switch.
            if (freeze == _inputFrozen) return;
            _inputFrozen = freeze;
            if (freeze)
            {
                // The pause setting is read when the menu opens; the close path relies on this
                // stored value, not on the current one.
                _menuPaused = Cfg.PauseWhileMenuOpen.Value;
                if (_menuPaused)
                {
                    // The time scale is saved only when pausing is enabled, and it is restored
                    // only if this open paused the game, whatever the setting is by the close.
                    _frozenTimeScale = Time.timeScale;
                    Time.timeScale = 0f; // singleplayer: gameplay pauses while the mod menu is open
                }
                _frozenWall.Clear(); _frozenWallPause.Clear();
                WallMouseLook[] walls = FindObjectsOfType<WallMouseLook>();
                // Each wall-look component's pause flag is saved, then set to true.
                for (int i = 0; i < walls.Length; i++) { _frozenWall.Add(walls[i]); _frozenWallPause.Add(walls[i].pause); walls[i].pause = true; }

                _frozenLook.Clear(); _frozenLookSens.Clear();
                MouseLook[] looks = FindObjectsOfType<MouseLook>();
                for (int i = 0; i < looks.Length; i++)
                {
                    // Sensitivities are saved as a Vector2, x lateral and y vertical, then zeroed,
                    // so the mouse no longer turns the view.
                    _frozenLook.Add(looks[i]); _frozenLookSens.Add(new Vector2(looks[i].lateralSensitivity, looks[i].verticalSensitivity));
                    looks[i].lateralSensitivity = 0f; looks[i].verticalSensitivity = 0f;
                }

                _frozenLockers.Clear(); _frozenLockersVal.Clear();
                LockMouse[] lms = FindObjectsOfType<LockMouse>();
                for (int i = 0; i < lms.Length; i++)
                {
                    // Each lock component's unlock flag is saved, then set to true.
                    _frozenLockers.Add(lms[i]); _frozenLockersVal.Add(lms[i].unlockMouse);
                    lms[i].unlockMouse = true;
                }

                // Frees the cursor immediately rather than waiting for the next Update.
                EnforceFrozenCursor();
            }
            else
            {
                // Time scale is restored only if it is still 0, so a value set by something else
                // while the menu was open is kept.
                if (_menuPaused && Mathf.Approximately(Time.timeScale, 0f))
                    Time.timeScale = _frozenTimeScale;
                // Components destroyed while the menu was open are skipped; the index pairs each
                // component with its saved value.
                for (int i = 0; i < _frozenWall.Count; i++) if (_frozenWall[i] != null) _frozenWall[i].pause = _frozenWallPause[i];
                for (int i = 0; i < _frozenLook.Count; i++)
                    if (_frozenLook[i] != null) { _frozenLook[i].lateralSensitivity = _frozenLookSens[i].x; _frozenLook[i].verticalSensitivity = _frozenLookSens[i].y; }
                for (int i = 0; i < _frozenLockers.Count; i++) if (_frozenLockers[i] != null) _frozenLockers[i].unlockMouse = _frozenLockersVal[i];
                // Cleared so the next freeze captures fresh components and values.
                _frozenWall.Clear(); _frozenWallPause.Clear(); _frozenLook.Clear(); _frozenLookSens.Clear(); _frozenLockers.Clear(); _frozenLockersVal.Clear();

                // Hand cursor lock back to the game per its own unlock-mouse setting.
                if (!Settings.unlockMouse)
                {
                    // When the game's static unlockMouse is true, the cursor is left free and
                    // visible.
                    Cursor.lockState = CursorLockMode.Locked;
                    Cursor.visible = false;
                }
            }
        }

        /// <summary>
        /// Compares before writing, because this runs every frame while frozen.
        /// </summary>
        private static void EnforceFrozenCursor()
        {
            if (Cursor.lockState != CursorLockMode.None) Cursor.lockState = CursorLockMode.None;
            if (!Cursor.visible) Cursor.visible = true;
        }
    }
}
