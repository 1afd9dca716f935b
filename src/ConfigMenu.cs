/*
 * Draws an in-game IMGUI settings window over BepInEx config entries and writes each edit straight
 * back to its entry. OnGUI runs only while the window is open. It builds the styles once, finishes
 * any pending key capture, clamps the window rect to the screen and hands drawing to DrawWindow.
 * DrawWindow draws a tab strip, calls the Tab method for the selected index, then draws the file
 * and reset buttons. Each Tab method lays out rows through shared row widgets, which read ranges
 * and descriptions from the entries themselves. Toggle and OnDestroy keep the FreezeGameplayInput
 * call in step with whether the window is open.
 */
using BepInEx.Configuration;
using UnityEngine;

namespace UngodlyGFX
{
    /// <summary>
    /// Runtime config editor: IMGUI window, one tab per section, every knob
    /// shown with its description. Changes apply instantly; "Save to disk"
    /// writes the .cfg with all descriptions.
    /// </summary>
    public class ConfigMenu : MonoBehaviour
    {
        /// <summary>
        /// _open is assigned only in Toggle(), so every change to it is paired with a
        /// FreezeGameplayInput call.
        /// </summary>
        private bool _open;
        /// <summary>
        /// Starting position and width. OnGUI rewrites the height and clamps x and y on every call,
        /// and GUILayout.Window writes the dragged position back.
        /// </summary>
        private Rect _win = new Rect(80, 60, 660, 640);
        private Vector2 _scroll;
        /// <summary>
        /// Selected tab index. It indexes TabNames, TabSections and the switch in DrawWindow
        /// together, so all three must keep the same order.
        /// </summary>
        private int _tab;
        /// <summary>
        /// The key entry waiting for a key press, or null when no capture is running. KeyPicker
        /// sets it, OnGUI consumes it, and closing the window clears it.
        /// </summary>
        private ConfigEntry<KeyCode> _capturing;

        /// <summary>
        /// Guards EnsureStyles so the textures and styles are built once and reused on every later
        /// pass.
        /// </summary>
        private bool _stylesReady;
        private Texture2D _texBg, _texHeader, _texRow, _texAccent, _texBtn, _texBtnHover, _texThumb, _texRail;
        private GUIStyle _stWindow, _stSection, _stLabel, _stDesc, _stValue, _stBtn, _stTabOn, _stTabOff, _stToggle, _stRow;

        private static readonly string[] TabNames =
        {
            "Master", "Display", "Quality", "Camera/World", "PostFX", "WorldFX", "UI", "Overlay"
        };

        /// <summary>
        /// Exact section names, matched against each definition's Section in ResetSection. A name
        /// that differs in any character makes that tab's reset do nothing.
        /// </summary>
        private static readonly string[] TabSections =
        {
            "1. Master", "2. Display", "3. Quality", "4. Camera & World", "5. PostFX", "6. WorldFX", "7. UI", "8. Overlay"
        };

        public bool IsOpen => _open;

        public void Toggle()
        {
            _open = !_open;
            // Hands the new open state to Plugin.Director.FreezeGameplayInput, so each open and
            // each close is reported in turn.
            Plugin.Director.FreezeGameplayInput(_open);
            // Closing drops any pending key capture, so a key pressed later with the window shut
            // is not taken as a binding.
            if (!_open) _capturing = null;
        }

        private void OnGUI()
        {
            if (!_open) return;
            EnsureStyles();

            // Capture is handled here, before the window draws, so the key press is consumed
            // before any control in the window can act on it.
            if (_capturing != null && Event.current.type == EventType.KeyDown)
            {
                var key = Event.current.keyCode;
                // KeyDown events can carry KeyCode.None (the character events for typed text).
                // Those are skipped, so capture waits for a real key.
                if (key != KeyCode.None)
                {
                    // Escape ends capture without changing the binding. Any other key becomes the
                    // new value.
                    if (key != KeyCode.Escape) _capturing.Value = key;
                    _capturing = null;
                    // Marks the event as used so controls drawn later in this pass ignore it.
                    Event.current.Use();
                }
            }

            // The height follows the screen: maxH is never below 480 and the height is never above
            // 700. At 1080 px tall, maxH is 1000 and the height is 700. At 600, maxH is 520 and
            // the height is 520. At 400, the height stays 480 even though it overhangs the screen.
            float maxH = Mathf.Max(480, Screen.height - 80);
            _win.height = Mathf.Min(700, maxH);
            // Keeps the whole width on screen when it fits. Max(0, ...) stops the upper bound
            // going negative when the screen is narrower than the window.
            _win.x = Mathf.Clamp(_win.x, 0, Mathf.Max(0, Screen.width - _win.width));
            // Only the top edge is clamped, to at most 60 px above the bottom, so a strip of the
            // window always stays reachable to drag it back.
            _win.y = Mathf.Clamp(_win.y, 0, Mathf.Max(0, Screen.height - 60));

            // GetInstanceID gives a per-object window id. The returned rect carries any drag done
            // by DragWindow inside DrawWindow.
            _win = GUILayout.Window(GetInstanceID(), _win, DrawWindow, "UNGODLY GFX  —  Lorn's Lure   ·   by JalvaRix", _stWindow);
        }

        private void DrawWindow(int id)
        {
            GUILayout.BeginHorizontal();
            // Clicking a different tab resets the scroll to the top. Clicking the current tab
            // keeps the scroll position.
            for (int i = 0; i < TabNames.Length; i++)
                if (GUILayout.Button(TabNames[i], i == _tab ? _stTabOn : _stTabOff, GUILayout.Height(26))) { if (_tab != i) _scroll = Vector2.zero; _tab = i; }
            GUILayout.EndHorizontal();
            GUILayout.Space(4);

            // Only the tab rows scroll. The buttons and the note below stay fixed at the bottom of
            // the window.
            _scroll = GUILayout.BeginScrollView(_scroll);
            switch (_tab)
            {
                case 0: TabMaster(); break;
                case 1: TabDisplay(); break;
                case 2: TabQuality(); break;
                case 3: TabCamera(); break;
                case 4: TabPostFx(); break;
                case 5: TabWorldFx(); break;
                case 6: TabUi(); break;
                case 7: TabOverlay(); break;
            }
            GUILayout.EndScrollView();

            GUILayout.Space(6);
            GUILayout.BeginHorizontal();
            // Save and Reload act on the plugin's whole ConfigFile, not just the visible tab.
            if (GUILayout.Button("Save to disk", _stBtn, GUILayout.Height(30))) Plugin.Instance.Config.Save();
            if (GUILayout.Button("Reload file", _stBtn, GUILayout.Height(30))) Plugin.Instance.Config.Reload();
            // Relies on TabSections sharing _tab's indexing.
            if (GUILayout.Button("Reset this tab", _stBtn, GUILayout.Height(30))) ResetSection(TabSections[_tab]);
            // Resets only the listed sections. Entries bound under any other section name keep
            // their values.
            if (GUILayout.Button("Reset ALL", _stBtn, GUILayout.Height(30)))
                for (int i = 0; i < TabSections.Length; i++) ResetSection(TabSections[i]);
            // Calls the parameterless Toggle(), which closes the window. The label shows the
            // current menu key binding.
            if (GUILayout.Button("Close  [" + Cfg.MenuKey.Value + "]", _stBtn, GUILayout.Height(30))) Toggle();
            GUILayout.EndHorizontal();
            GUILayout.Label("Changes apply INSTANTLY. 'Save to disk' writes BepInEx/config/jalvarix.lornslure.ungodlygfx.cfg (fully documented, editable by hand).", _stDesc);

            // Called last so the controls above handle their clicks first. The 24 px strip at the
            // top is the drag handle; it is 10000 wide to cover any window width.
            GUI.DragWindow(new Rect(0, 0, 10000, 24));
        }

        /// <summary>
        /// Sets every entry whose definition's Section equals the given name back to its default.
        /// It uses BoxedValue, which works for any entry type without knowing T.
        /// </summary>
        private void ResetSection(string section)
        {
            // Keys are the ConfigDefinitions registered with the plugin's ConfigFile. Matching is
            // on Section only, so the key names within a section don't matter.
            foreach (var def in Plugin.Instance.Config.Keys)
            {
                if (def.Section != section) continue;
                var e = Plugin.Instance.Config[def];
                if (e != null) e.BoxedValue = e.DefaultValue;
            }
        }

        // ---------------------------------------------------------------- tabs

        private void TabMaster()
        {
            // Each tab is a flat list of rows. Section inserts a header, and each widget call
            // draws and edits one entry.
            Section("Core");
            Toggle(Cfg.MasterEnable);
            KeyPicker(Cfg.MenuKey);
            KeyPicker(Cfg.OverlayKey);
            Toggle(Cfg.PauseWhileMenuOpen);
            SliderF(Cfg.ReconcileSeconds, "0.0");
            Toggle(Cfg.VerboseLogging);
        }

        private void TabDisplay()
        {
            Section("Frame pacing");
            SliderI(Cfg.FpsCap);
            Toggle(Cfg.VSyncOverride);
            // Dependent rows are drawn only while their parent toggle is on. Hidden entries keep
            // their stored values, and the file or a reset can still change them.
            if (Cfg.VSyncOverride.Value) SliderI(Cfg.VSyncCount);

            Section("Internal render scale (world only — UI stays native-sharp)");
            Toggle(Cfg.RenderScaleEnable);
            if (Cfg.RenderScaleEnable.Value)
            {
                SliderF(Cfg.RenderScale, "0.00");
                EnumRow(Cfg.RenderScaleFilter);
                // SuperSampler is queried every time this row draws, so the label reflects the
                // current target size on each pass.
                var t = SuperSampler.CurrentTargetSize();
                GUILayout.Label("World renders at  " + t.x + " × " + t.y + "   →   presented at  " + Screen.width + " × " + Screen.height, _stValue);
            }
        }

        private void TabQuality()
        {
            Section("Texture filtering  (vanilla force-disables this!)");
            Toggle(Cfg.AnisoEnable);
            if (Cfg.AnisoEnable.Value) SliderI(Cfg.AnisoLevel);

            Section("Textures / LOD / lights");
            Toggle(Cfg.TextureMipOverride);
            if (Cfg.TextureMipOverride.Value) SliderI(Cfg.TextureMipLimit);
            Toggle(Cfg.LodOverride);
            if (Cfg.LodOverride.Value) { SliderF(Cfg.LodBias, "0.0"); SliderI(Cfg.MaxLodLevel); }
            Toggle(Cfg.PixelLightsOverride);
            if (Cfg.PixelLightsOverride.Value) SliderI(Cfg.PixelLightCount);

            Section("Shadows");
            Toggle(Cfg.ShadowsOverride);
            if (Cfg.ShadowsOverride.Value)
            {
                EnumRow(Cfg.ShadowMode);
                SliderF(Cfg.ShadowDistance, "0");
                EnumRow(Cfg.ShadowResolution);
                SliderI(Cfg.ShadowCascades);
                EnumRow(Cfg.ShadowProjection);
            }

            Section("Engine extras");
            EnumRow(Cfg.SoftParticles);
            EnumRow(Cfg.SoftVegetation);
            EnumRow(Cfg.RealtimeReflectionProbes);
            EnumRow(Cfg.BillboardsFaceCamera);
            Toggle(Cfg.ParticleBudgetOverride);
            if (Cfg.ParticleBudgetOverride.Value) SliderI(Cfg.ParticleRaycastBudget);
            Toggle(Cfg.SkinWeightsOverride);
            if (Cfg.SkinWeightsOverride.Value) EnumRow(Cfg.SkinWeights);
            Toggle(Cfg.AsyncUploadBoost);
        }

        private void TabCamera()
        {
            Section("Field of view");
            Toggle(Cfg.FovOverride);
            if (Cfg.FovOverride.Value) SliderF(Cfg.Fov, "0");

            Section("Clip planes");
            Toggle(Cfg.FarClipOverride);
            if (Cfg.FarClipOverride.Value) SliderF(Cfg.FarClip, "0");
            Toggle(Cfg.NearClipOverride);
            if (Cfg.NearClipOverride.Value) SliderF(Cfg.NearClip, "0.00");

            Section("Global distance fog");
            Toggle(Cfg.FogOverride);
            if (Cfg.FogOverride.Value) { Toggle(Cfg.FogEnabled); SliderF(Cfg.FogDensityMult, "0.00"); }
        }

        private void TabPostFx()
        {
            Section("Anti-aliasing");
            EnumRow(Cfg.AaMode);
            // Each AA mode shows only its own extra settings. Modes not tested here show no extra
            // rows.
            if (Cfg.AaMode.Value == AaChoice.TAA)
            {
                SliderF(Cfg.TaaSharpness, "0.00");
                SliderF(Cfg.TaaJitter, "0.00");
                SliderF(Cfg.TaaStationaryBlend, "0.00");
                SliderF(Cfg.TaaMotionBlend, "0.00");
            }
            if (Cfg.AaMode.Value == AaChoice.SMAA) EnumRow(Cfg.SmaaQuality);
            if (Cfg.AaMode.Value == AaChoice.FXAA) Toggle(Cfg.FxaaFastMode);

            Section("Bloom");
            EnumRow(Cfg.BloomMode);
            // The FxMode effects follow one pattern: the tweak toggle appears unless the mode is
            // ForceOff, and the values appear only while the tweak toggle is on.
            if (Cfg.BloomMode.Value != FxMode.ForceOff)
            {
                Toggle(Cfg.BloomTweak);
                if (Cfg.BloomTweak.Value)
                {
                    SliderF(Cfg.BloomIntensity, "0.0");
                    SliderF(Cfg.BloomThreshold, "0.00");
                    SliderF(Cfg.BloomSoftKnee, "0.00");
                    SliderF(Cfg.BloomDiffusion, "0.0");
                    SliderF(Cfg.BloomAnamorphic, "0.00");
                    Toggle(Cfg.BloomFastMode);
                }
            }

            Section("Ambient occlusion (post stack)");
            EnumRow(Cfg.PpAoMode);
            if (Cfg.PpAoMode.Value != FxMode.ForceOff)
            {
                Toggle(Cfg.PpAoTweak);
                if (Cfg.PpAoTweak.Value)
                {
                    SliderF(Cfg.PpAoIntensity, "0.00");
                    SliderF(Cfg.PpAoRadius, "0.00");
                    EnumRow(Cfg.PpAoQuality);
                    Toggle(Cfg.PpAoAmbientOnly);
                }
            }

            Section("Colour grading (your grade on top of the game's)");
            Toggle(Cfg.ColorTweak);
            if (Cfg.ColorTweak.Value)
            {
                SliderF(Cfg.PostExposure, "0.00");
                SliderF(Cfg.ColorContrast, "0");
                SliderF(Cfg.ColorSaturation, "0");
                SliderF(Cfg.ColorTemperature, "0");
                SliderF(Cfg.ColorTint, "0");
            }

            Section("Vignette");
            EnumRow(Cfg.VignetteMode);
            if (Cfg.VignetteMode.Value != FxMode.ForceOff)
            {
                Toggle(Cfg.VignetteTweak);
                if (Cfg.VignetteTweak.Value) { SliderF(Cfg.VignetteIntensity, "0.00"); SliderF(Cfg.VignetteSmoothness, "0.00"); }
            }

            Section("Chromatic aberration");
            EnumRow(Cfg.ChromAbMode);
            if (Cfg.ChromAbMode.Value != FxMode.ForceOff)
            {
                Toggle(Cfg.ChromAbTweak);
                if (Cfg.ChromAbTweak.Value) { SliderF(Cfg.ChromAbIntensity, "0.00"); Toggle(Cfg.ChromAbFastMode); }
            }

            Section("Motion blur");
            EnumRow(Cfg.MotionBlurMode);
            if (Cfg.MotionBlurMode.Value != FxMode.ForceOff)
            {
                Toggle(Cfg.MotionBlurTweak);
                if (Cfg.MotionBlurTweak.Value) { SliderF(Cfg.MotionBlurShutter, "0"); SliderI(Cfg.MotionBlurSamples); }
            }

            Section("Film grain");
            EnumRow(Cfg.GrainMode);
            if (Cfg.GrainMode.Value != FxMode.ForceOff)
            {
                Toggle(Cfg.GrainTweak);
                if (Cfg.GrainTweak.Value) { SliderF(Cfg.GrainIntensity, "0.00"); SliderF(Cfg.GrainSize, "0.00"); Toggle(Cfg.GrainColored); }
            }

            Section("Exposure / focus / reflections");
            EnumRow(Cfg.AutoExposureMode);
            EnumRow(Cfg.DofMode);
            EnumRow(Cfg.SsrMode);
            // Unlike the other FxMode rows, the SSR preset appears only for ForceOn, not for every
            // mode other than ForceOff.
            if (Cfg.SsrMode.Value == FxMode.ForceOn) EnumRow(Cfg.SsrPreset);
        }

        private void TabWorldFx()
        {
            Section("Amplify Occlusion (the game's premium AO)");
            EnumRow(Cfg.AmplifyAoMode);
            if (Cfg.AmplifyAoMode.Value != FxMode.ForceOff)
            {
                Toggle(Cfg.AmplifyAoTweak);
                if (Cfg.AmplifyAoTweak.Value)
                {
                    SliderF(Cfg.AmplifyAoIntensity, "0.00");
                    SliderF(Cfg.AmplifyAoRadius, "0.00");
                    SliderF(Cfg.AmplifyAoPower, "0.0");
                    EnumRow(Cfg.AmplifyAoSamples);
                    Toggle(Cfg.AmplifyAoDownsample);
                    Toggle(Cfg.AmplifyAoBlur);
                    SliderF(Cfg.AmplifyAoBlurSharpness, "0.0");
                    Toggle(Cfg.AmplifyAoFade);
                    // Fade start and fade length nest one level deeper, under both AmplifyAoTweak
                    // and AmplifyAoFade.
                    if (Cfg.AmplifyAoFade.Value) { SliderF(Cfg.AmplifyAoFadeStart, "0"); SliderF(Cfg.AmplifyAoFadeLength, "0"); }
                }
            }

            Section("Simple SSAO (secondary AO system)");
            EnumRow(Cfg.SssaoMode);
            if (Cfg.SssaoMode.Value != FxMode.ForceOff)
            {
                Toggle(Cfg.SssaoTweak);
                if (Cfg.SssaoTweak.Value)
                {
                    SliderF(Cfg.SssaoIntensity, "0.0");
                    SliderF(Cfg.SssaoRadius, "0.00");
                    EnumRow(Cfg.SssaoQuality);
                    SliderI(Cfg.SssaoDownsampling);
                }
            }

            Section("Volumetric fog / god rays / story glitches");
            Toggle(Cfg.FogVolumePerf);
            if (Cfg.FogVolumePerf.Value) SliderI(Cfg.FogVolumeDownsample);
            EnumRow(Cfg.GodRaysMode);
            Toggle(Cfg.DisableGlitchFx);

            Section("Sharpening (clean pass via the game's shipped shader)");
            Toggle(Cfg.SharpenEnable);
            if (Cfg.SharpenEnable.Value)
            {
                SliderF(Cfg.SharpenAmount, "0.0");
                SliderF(Cfg.SharpenIntensity, "0.00");
                GUILayout.Label("— advanced channels (neutral by default; here for completeness) —", _stDesc);
                SliderF(Cfg.SharpenSmooth, "0.0");
                SliderF(Cfg.SharpenBlurRadius, "0.0");
                SliderF(Cfg.SharpenGlow, "0.0");
                SliderF(Cfg.SharpenContrast, "0.00");
                SliderF(Cfg.SharpenSaturation, "0.00");
                SliderF(Cfg.SharpenEdgeGlow, "0.0");
                SliderF(Cfg.SharpenChromAb, "0.0");
                SliderF(Cfg.SharpenShadowLift, "0.00");
                SliderF(Cfg.SharpenGrain, "0.0");
            }

            Section("Terrain vegetation (only affects chapters that have it)");
            Toggle(Cfg.TerrainOverride);
            if (Cfg.TerrainOverride.Value)
            {
                SliderF(Cfg.TerrainDetailDensity, "0.00");
                SliderF(Cfg.TerrainDetailDistance, "0");
                SliderF(Cfg.TerrainTreeDistance, "0");
                SliderF(Cfg.TerrainBillboardStart, "0");
            }
        }

        private void TabUi()
        {
            Section("Interface scaling");
            Toggle(Cfg.UiScaleEnable);
            if (Cfg.UiScaleEnable.Value)
            {
                SliderF(Cfg.HudScale, "0.00");
                SliderF(Cfg.MenuScale, "0.00");
            }

            Section("HUD presentation");
            SliderF(Cfg.HudOpacity, "0.00");
            Toggle(Cfg.ForcePixelPerfectUi);

            Section("Safety valve");
            // Edited as free text. The row stores whatever string is typed, with no parsing here.
            TextRow(Cfg.UiExcludeCanvases);
        }

        private void TabOverlay()
        {
            Section("Diagnostics overlay");
            Toggle(Cfg.OverlayEnable);
            EnumRow(Cfg.OverlayPosition);
            SliderF(Cfg.OverlayScale, "0.00");
            Toggle(Cfg.OverlayShowStats);
        }

        // --------------------------------------------------------- row widgets

        private void Section(string title)
        {
            // Headers are upper-cased with the invariant culture, so the text doesn't depend on
            // the player's locale.
            GUILayout.Space(8);
            GUILayout.Label(title.ToUpperInvariant(), _stSection);
        }

        private void Toggle(ConfigEntry<bool> e)
        {
            GUILayout.BeginVertical(_stRow);
            // The label repeats the state as ON or OFF next to the pretty-printed key name.
            bool v = GUILayout.Toggle(e.Value, "  " + Pretty(e.Definition.Key) + "   [" + (e.Value ? "ON" : "OFF") + "]", _stToggle);
            // Writes only when the value changed. OnGUI runs several times per frame, and
            // assigning on every pass would set the entry over and over.
            if (v != e.Value) e.Value = v;
            Desc(e);
            GUILayout.EndVertical();
        }

        private void SliderF(ConfigEntry<float> e, string fmt)
        {
            // If the entry has no AcceptableValueRange<float> (no constraint, or another kind of
            // constraint), the slider spans 0 to 1.
            float min = 0f, max = 1f;
            var r = e.Description.AcceptableValues as AcceptableValueRange<float>;
            if (r != null) { min = r.MinValue; max = r.MaxValue; }
            GUILayout.BeginVertical(_stRow);
            GUILayout.BeginHorizontal();
            GUILayout.Label(Pretty(e.Definition.Key), _stLabel, GUILayout.Width(230));
            float v = GUILayout.HorizontalSlider(e.Value, min, max, GUILayout.ExpandWidth(true));
            // Shows the slider's new value formatted by fmt: with "0.00", 1.2345 shows as 1.23;
            // with "0", it shows as 1.
            GUILayout.Label(v.ToString(fmt), _stValue, GUILayout.Width(70));
            GUILayout.EndHorizontal();
            // The 0.0001 tolerance stops float noise from the slider round-trip from writing the
            // entry when nothing moved.
            if (Mathf.Abs(v - e.Value) > 0.0001f) e.Value = v;
            Desc(e);
            GUILayout.EndVertical();
        }

        private void SliderI(ConfigEntry<int> e)
        {
            // The fallback range is 0 to 10 when the entry has no integer range.
            int min = 0, max = 10;
            var r = e.Description.AcceptableValues as AcceptableValueRange<int>;
            if (r != null) { min = r.MinValue; max = r.MaxValue; }
            GUILayout.BeginVertical(_stRow);
            GUILayout.BeginHorizontal();
            GUILayout.Label(Pretty(e.Definition.Key), _stLabel, GUILayout.Width(230));
            // The slider works in floats, and rounding snaps it to whole steps: a drag to 2.6
            // stores 3, and a drag to 2.4 stores 2.
            int v = Mathf.RoundToInt(GUILayout.HorizontalSlider(e.Value, min, max, GUILayout.ExpandWidth(true)));
            GUILayout.Label(v.ToString(), _stValue, GUILayout.Width(70));
            GUILayout.EndHorizontal();
            if (v != e.Value) e.Value = v;
            Desc(e);
            GUILayout.EndVertical();
        }

        private void EnumRow<T>(ConfigEntry<T> e) where T : struct, System.IConvertible
        {
            System.Type ty = typeof(T);
            string[] names;
            // Names are fetched once per enum type and cached in _enumNames.
            if (!_enumNames.TryGetValue(ty, out names)) { names = System.Enum.GetNames(ty); _enumNames[ty] = names; }
            // The current value is found by name. A value that is not a single declared member
            // prints as something else, gives -1, and the grid shows no selection.
            int idx = System.Array.IndexOf(names, e.Value.ToString());
            GUILayout.BeginVertical(_stRow);
            GUILayout.Label(Pretty(e.Definition.Key), _stLabel);
            // At most five buttons per row, so an enum with seven names lays out as a row of five
            // and a row of two.
            int sel = GUILayout.SelectionGrid(idx, names, Mathf.Min(names.Length, 5), _stBtn);
            // sel >= 0 ignores the no-selection state. The chosen name is parsed back into T.
            if (sel != idx && sel >= 0) e.Value = (T)System.Enum.Parse(ty, names[sel]);
            Desc(e);
            GUILayout.EndVertical();
        }

        private void KeyPicker(ConfigEntry<KeyCode> e)
        {
            GUILayout.BeginVertical(_stRow);
            GUILayout.BeginHorizontal();
            GUILayout.Label(Pretty(e.Definition.Key), _stLabel, GUILayout.Width(230));
            // The button text switches to a prompt while this entry is the one being captured.
            // Entries are compared by reference.
            if (GUILayout.Button(_capturing == e ? "…press any key (Esc = cancel)…" : e.Value.ToString(), _stBtn, GUILayout.Height(24)))
            {
                // Clicking the capturing picker again cancels. Clicking another picker moves
                // capture to it, so only one key is captured at a time.
                _capturing = (_capturing == e) ? null : e;
            }
            GUILayout.EndHorizontal();
            Desc(e);
            GUILayout.EndVertical();
        }

        private void TextRow(ConfigEntry<string> e)
        {
            GUILayout.BeginVertical(_stRow);
            GUILayout.Label(Pretty(e.Definition.Key), _stLabel);
            // A null value is shown as empty. Because "" differs from null, the first draw of a
            // null entry stores "" in it.
            string v = GUILayout.TextField(e.Value ?? "", GUILayout.Height(24));
            if (v != e.Value) e.Value = v;
            Desc(e);
            GUILayout.EndVertical();
        }

        /// <summary>
        /// Each row ends with the entry's description text, word-wrapped in the dim description
        /// style.
        /// </summary>
        private void Desc(ConfigEntryBase e) { GUILayout.Label(e.Description.Description, _stDesc); }

        /// <summary>
        /// Turns a camel-case key into words by inserting a space before each uppercase letter that
        /// follows a non-uppercase one, and caches the result per key. "FpsCap" gives "Fps Cap". In
        /// "HUDScale" every capital follows another capital, so it stays "HUDScale".
        /// </summary>
        private string Pretty(string key)
        {
            string c;
            if (_pretty.TryGetValue(key, out c)) return c;
            var sb = new System.Text.StringBuilder(key.Length + 8);
            for (int i = 0; i < key.Length; i++)
            {
                char ch = key[i];
                if (i > 0 && char.IsUpper(ch) && !char.IsUpper(key[i - 1])) sb.Append(' ');
                sb.Append(ch);
            }
            c = sb.ToString();
            _pretty[key] = c;
            return c;
        }

        /// <summary>
        /// Per-type cache of enum names for EnumRow, kept for the component's lifetime.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<System.Type, string[]> _enumNames = new System.Collections.Generic.Dictionary<System.Type, string[]>();
        /// <summary>
        /// Key-to-label cache for Pretty, so the string building runs once per key rather than on
        /// every GUI pass.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, string> _pretty = new System.Collections.Generic.Dictionary<string, string>();

        // --------------------------------------------------------------- styles

        private void EnsureStyles()
        {
            // The flag is set first, so the build runs only once. GUI.skin is read below, which is
            // why this is called from OnGUI.
            if (_stylesReady) return;
            _stylesReady = true;
            _texBg = Solid(new Color(0.055f, 0.07f, 0.085f, 1f));
            _texHeader = Solid(new Color(0.1f, 0.13f, 0.16f, 1f));
            _texRow = Solid(new Color(0.085f, 0.105f, 0.125f, 1f));
            _texAccent = Solid(new Color(0.9f, 0.55f, 0.12f, 1f));
            _texBtn = Solid(new Color(0.16f, 0.2f, 0.24f, 1f));
            _texBtnHover = Solid(new Color(0.22f, 0.28f, 0.34f, 1f));
            _texThumb = Solid(new Color(0.85f, 0.6f, 0.2f, 1f));
            _texRail = Solid(new Color(0.2f, 0.24f, 0.28f, 1f));

            // Copies the built-in window style and gives every state the same background, so the
            // window doesn't change its look when focused or hovered.
            _stWindow = new GUIStyle(GUI.skin.window);
            _stWindow.normal.background = _texBg; _stWindow.onNormal.background = _texBg;
            _stWindow.focused.background = _texBg; _stWindow.onFocused.background = _texBg;
            _stWindow.active.background = _texBg; _stWindow.onActive.background = _texBg;
            _stWindow.hover.background = _texBg; _stWindow.onHover.background = _texBg;
            _stWindow.normal.textColor = new Color(1f, 0.75f, 0.35f);
            _stWindow.fontSize = 14; _stWindow.fontStyle = FontStyle.Bold;
            // The 26 px top padding leaves room for the title, which sits over the 24 px drag
            // strip in DrawWindow.
            _stWindow.padding = new RectOffset(12, 12, 26, 10);

            _stSection = new GUIStyle(GUI.skin.label) { fontSize = 12, fontStyle = FontStyle.Bold };
            _stSection.normal.textColor = new Color(0.95f, 0.62f, 0.2f);
            _stSection.normal.background = _texHeader;
            _stSection.padding = new RectOffset(8, 8, 4, 4);

            _stLabel = new GUIStyle(GUI.skin.label) { fontSize = 13 };
            _stLabel.normal.textColor = new Color(0.92f, 0.94f, 0.96f);

            _stValue = new GUIStyle(GUI.skin.label) { fontSize = 13, alignment = TextAnchor.MiddleRight, fontStyle = FontStyle.Bold };
            _stValue.normal.textColor = new Color(1f, 0.85f, 0.55f);

            _stDesc = new GUIStyle(GUI.skin.label) { fontSize = 11, wordWrap = true };
            _stDesc.normal.textColor = new Color(0.62f, 0.68f, 0.74f);
            _stDesc.padding = new RectOffset(4, 4, 0, 4);

            _stBtn = new GUIStyle(GUI.skin.button) { fontSize = 12 };
            _stBtn.normal.background = _texBtn; _stBtn.hover.background = _texBtnHover;
            _stBtn.active.background = _texBtnHover; _stBtn.focused.background = _texBtn;
            // The on* states style the selected cell of EnumRow's SelectionGrid, so it shows the
            // hover texture and gold text.
            _stBtn.onNormal.background = _texBtnHover; _stBtn.onHover.background = _texBtnHover;
            _stBtn.onActive.background = _texBtnHover; _stBtn.onFocused.background = _texBtnHover;
            _stBtn.normal.textColor = Color.white;
            _stBtn.onNormal.textColor = new Color(1f, 0.85f, 0.45f);

            // The active tab copies the button style and overrides it with the accent fill and
            // black text. Inactive tabs are a plain copy.
            _stTabOn = new GUIStyle(_stBtn) { fontStyle = FontStyle.Bold };
            _stTabOn.normal.background = _texAccent; _stTabOn.hover.background = _texAccent;
            _stTabOn.normal.textColor = Color.black; _stTabOn.hover.textColor = Color.black;
            _stTabOff = new GUIStyle(_stBtn);

            _stToggle = new GUIStyle(GUI.skin.toggle) { fontSize = 13, fontStyle = FontStyle.Bold };
            _stToggle.normal.textColor = new Color(0.92f, 0.94f, 0.96f);
            _stToggle.onNormal.textColor = new Color(1f, 0.8f, 0.4f);
            _stToggle.hover.textColor = Color.white;
            _stToggle.onHover.textColor = new Color(1f, 0.85f, 0.55f);

            // An empty GUIStyle gives each row a flat background and spacing, with no inherited
            // skin look.
            _stRow = new GUIStyle();
            _stRow.normal.background = _texRow;
            _stRow.padding = new RectOffset(8, 8, 6, 2);
            _stRow.margin = new RectOffset(0, 0, 2, 2);

            // These lines edit the shared GUI.skin itself, not a copy, so the slider rail and
            // thumb change for every control drawn with this skin.
            GUI.skin.horizontalSlider.normal.background = _texRail;
            GUI.skin.horizontalSliderThumb.normal.background = _texThumb;
            GUI.skin.horizontalSliderThumb.hover.background = _texThumb;
            GUI.skin.horizontalSliderThumb.active.background = _texThumb;
        }

        /// <summary>
        /// Builds a 1×1 texture filled with one colour for use as a style background.
        /// HideAndDontSave keeps it out of the hierarchy and saved data, and
        /// Resources.UnloadUnusedAssets leaves it alone.
        /// </summary>
        private static Texture2D Solid(Color c)
        {
            var t = new Texture2D(1, 1, TextureFormat.RGBA32, false);
            t.SetPixel(0, 0, c); t.Apply(); t.hideFlags = HideFlags.HideAndDontSave;
            return t;
        }

        private void OnDestroy()
        {
            // If the component is destroyed while the window is open, false is passed to
            // FreezeGameplayInput, as closing through Toggle would do.
            if (_open) Plugin.Director.FreezeGameplayInput(false);
        }
    }
}
