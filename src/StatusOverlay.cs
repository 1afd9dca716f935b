/*
 * A Unity component that draws a corner HUD. Update averages frame times into an FPS/ms line every
 * quarter second. When stats are enabled, it also rebuilds a multi-line status text from Cfg and
 * Unity quality settings once a second. OnGUI acts only on repaint events: it joins the cached
 * strings, sizes a panel from the measured text and overlay scale, and draws the panel, an accent
 * strip and shadowed text. Styles and textures are created lazily on the first draw.
 */
using System.Text;
using UnityEngine;

namespace UngodlyGFX
{
    // Small always-on HUD with the essentials: resolution (+render res), VSync,
    // FPS cap, AF, shadows, AA mode and the master state — plus, when Overlay.ShowStats
    // is on, which per-feature overrides are active. Drawn in a screen corner.
    public class StatusOverlay : MonoBehaviour
    {
        private string _fpsLine = "FPS --";
        /// <summary>
        /// Stays empty until the first rebuild; OnGUI shows only the FPS line while it is empty.
        /// </summary>
        private string _stats = "";
        /// <summary>
        /// Shared by Update, RebuildStats and OnGUI to avoid per-frame allocations; each user
        /// resets Length and copies out with ToString before another use.
        /// </summary>
        private readonly StringBuilder _sb = new StringBuilder(768);
        private readonly GUIContent _content = new GUIContent();

        private GUIStyle _text;
        private GUIStyle _shadow;
        private Texture2D _panel;
        private Texture2D _accent;
        /// <summary>
        /// -1 matches no real size, so the first EnsureStyles call always applies a font size.
        /// </summary>
        private int _styledFontSize = -1;

        private float _accum;
        private int _frames;
        /// <summary>
        /// Both start at 0, so the first Update produces an FPS line immediately and a stats
        /// rebuild if stats are enabled.
        /// </summary>
        private float _nextFpsAt;
        private float _nextStatsAt;

        private const float FpsInterval = 0.25f;
        private const float StatsInterval = 1f;

        private void Update()
        {
            // FPS averages over short windows — smooths out single-frame spikes.
            _accum += Time.unscaledDeltaTime;
            _frames++;
            float now = Time.unscaledTime;
            if (now >= _nextFpsAt && _frames > 0)
            {
                _nextFpsAt = now + FpsInterval;
                // Example: 15 frames totalling 0.25 s gives avgDt 0.016667 and fps 60.
                float avgDt = _accum / _frames;
                float fps = avgDt > 0f ? 1f / avgDt : 0f;
                // Example: 0.016667 s × 10000 = 166.67, rounded to 167, printed as "16.7 ms" via
                // /10 and %10.
                int ms100 = Mathf.RoundToInt(avgDt * 10000f); // ms with one decimal

                _sb.Length = 0;
                _sb.Append("FPS ").Append(Mathf.RoundToInt(fps));
                _sb.Append("   ").Append(ms100 / 10).Append('.').Append(ms100 % 10).Append(" ms");
                _fpsLine = _sb.ToString();

                _accum = 0f;
                _frames = 0;
            }

            // Stats are rebuilt only while shown; after re-enabling, the stale _nextStatsAt is
            // usually past, so the rebuild happens at once.
            if (Cfg.OverlayShowStats.Value && now >= _nextStatsAt)
            {
                _nextStatsAt = now + StatsInterval;
                RebuildStats();
            }
        }

        private void RebuildStats()
        {
            StringBuilder sb = _sb;
            sb.Length = 0;

            // Resolution — plus the real backbuffer size when render resolution scaling
            // is engaged, so the overlay shows the resolution actually being rendered at.
            sb.Append(Screen.width).Append('x').Append(Screen.height);
            if (Cfg.MasterEnable.Value && Cfg.RenderScaleEnable.Value)
            {
                // The render size is appended only when it differs from the window size.
                Vector2Int rendered = SuperSampler.CurrentTargetSize();
                if (rendered.x != Screen.width || rendered.y != Screen.height)
                {
                    // Example: a configured scale of 0.75 prints 75%; values outside 0.25–2 are
                    // clamped first.
                    int pct = Mathf.RoundToInt(Mathf.Clamp(Cfg.RenderScale.Value, 0.25f, 2f) * 100f);
                    sb.Append("  <- render ").Append(rendered.x).Append('x').Append(rendered.y)
                      .Append(" (").Append(pct).Append("%)");
                }
            }
            sb.Append('\n');

            sb.Append("VSync ").Append(QualitySettings.vSyncCount);
            int cap = Application.targetFrameRate;
            sb.Append("   Cap ");
            // Zero or negative targetFrameRate is shown as no cap.
            if (cap <= 0) sb.Append("off"); else sb.Append(cap);
            sb.Append('\n');

            sb.Append("AF ");
            if (QualitySettings.anisotropicFiltering == AnisotropicFiltering.Disable) sb.Append("off");
            else sb.Append('x').Append(Texture.anisotropicFiltering);
            sb.Append("   Shadows ");
            // When shadows are on, the shadow distance is shown rounded to whole metres.
            if (QualitySettings.shadows == ShadowQuality.Disable) sb.Append("off");
            else sb.Append(Mathf.RoundToInt(QualitySettings.shadowDistance)).Append('m');
            sb.Append("   AA ").Append(Cfg.AaMode.Value);
            sb.Append('\n');

            // With master off, the override list is skipped entirely.
            if (!Cfg.MasterEnable.Value)
            {
                sb.Append("[ MASTER OFF — game defaults ]");
            }
            else
            {
                // any records whether an entry has been written, so Sep inserts separators only
                // between entries and the fallback text appears when none were written.
                bool any = false;
                if (Cfg.FovOverride.Value) { Sep(sb, ref any); sb.Append("FOV ").Append(Mathf.RoundToInt(Cfg.Fov.Value)); }
                if (Cfg.SharpenEnable.Value) { Sep(sb, ref any); sb.Append("Sharpen ").Append(Mathf.RoundToInt(Cfg.SharpenAmount.Value * 100f)).Append('%'); }
                if (Cfg.PpAoMode.Value != FxMode.GameDefault) { Sep(sb, ref any); sb.Append("PP-AO ").Append(OnOff(Cfg.PpAoMode.Value)); }
                if (Cfg.AmplifyAoMode.Value != FxMode.GameDefault) { Sep(sb, ref any); sb.Append("AmplifyAO ").Append(OnOff(Cfg.AmplifyAoMode.Value)); }
                if (Cfg.SssaoMode.Value != FxMode.GameDefault) { Sep(sb, ref any); sb.Append("SSSAO ").Append(OnOff(Cfg.SssaoMode.Value)); }
                if (Cfg.BloomMode.Value != FxMode.GameDefault) { Sep(sb, ref any); sb.Append("Bloom ").Append(OnOff(Cfg.BloomMode.Value)); }
                if (Cfg.MotionBlurMode.Value != FxMode.GameDefault) { Sep(sb, ref any); sb.Append("MBlur ").Append(OnOff(Cfg.MotionBlurMode.Value)); }
                if (Cfg.GodRaysMode.Value != FxMode.GameDefault) { Sep(sb, ref any); sb.Append("GodRays ").Append(OnOff(Cfg.GodRaysMode.Value)); }
                if (Cfg.DisableGlitchFx.Value) { Sep(sb, ref any); sb.Append("GlitchFX off"); }
                if (Cfg.UiScaleEnable.Value) { Sep(sb, ref any); sb.Append("HUD x").Append(Cfg.HudScale.Value.ToString("0.00")); }
                if (Cfg.FarClipOverride.Value) { Sep(sb, ref any); sb.Append("FarClip"); }
                if (!any) sb.Append("(no per-feature overrides active)");
            }

            _stats = sb.ToString();
        }

        /// <summary>
        /// The first call writes nothing and sets any; later calls prefix a dot separator.
        /// </summary>
        private static void Sep(StringBuilder sb, ref bool any)
        {
            if (any) sb.Append("  ·  ");
            any = true;
        }

        /// <summary>
        /// Callers filter out GameDefault, so anything other than ForceOn here is ForceOff.
        /// </summary>
        private static string OnOff(FxMode m) { return m == FxMode.ForceOn ? "on" : "off"; }

        private void EnsureStyles(int fontSize)
        {
            if (_panel == null)
            {
                // Both textures are created together, so checking _panel alone covers both.
                _panel = Solid(new Color(0.043f, 0.055f, 0.075f, 1f));   // deep slate, Ungodly bg
                _accent = Solid(new Color(0.99f, 0.62f, 0.11f, 1f));     // Ungodly orange
            }
            if (_text == null)
            {
                _text = new GUIStyle();
                _text.richText = false;
                _text.wordWrap = false;
                _text.normal.textColor = new Color(0.92f, 0.95f, 1f, 1f);
                // The shadow style copies the text settings and then only changes colour to
                // near-black.
                _shadow = new GUIStyle(_text);
                _shadow.normal.textColor = new Color(0f, 0f, 0f, 0.9f);
            }
            if (_styledFontSize != fontSize)
            {
                _styledFontSize = fontSize;
                _text.fontSize = fontSize;
                _shadow.fontSize = fontSize;
            }
        }

        private static Texture2D Solid(Color c)
        {
            Texture2D t = new Texture2D(1, 1, TextureFormat.RGBA32, false);
            t.SetPixel(0, 0, c);
            // Uploads without mipmaps and drops the CPU-side copy, since the pixel never changes.
            t.Apply(false, true);
            t.hideFlags = HideFlags.HideAndDontSave;
            return t;
        }

        private void OnGUI()
        {
            if (!Cfg.OverlayEnable.Value) return;
            // Drawing only on Repaint skips the layout and input passes, which need no work here.
            if (Event.current.type != EventType.Repaint) return;

            float s = Mathf.Clamp(Cfg.OverlayScale.Value, 0.5f, 3f);
            // Example: scale 1.5 gives font 20; scale 0.5 gives 6.5 rounded to 6, raised to the
            // minimum of 9.
            EnsureStyles(Mathf.Max(9, Mathf.RoundToInt(13f * s)));

            OverlayCorner corner = Cfg.OverlayPosition.Value;

            if (Cfg.OverlayShowStats.Value && _stats.Length > 0)
            {
                _sb.Length = 0;
                _sb.Append(_fpsLine).Append('\n').Append(_stats);
                _content.text = _sb.ToString();
            }
            else
            {
                _content.text = _fpsLine;
            }

            // Measures the possibly multi-line text with the current font size; this size drives
            // the panel dimensions.
            Vector2 size = _text.CalcSize(_content);
            float pad = Mathf.Round(8f * s);
            float bar = Mathf.Max(2f, Mathf.Round(3f * s));
            float margin = Mathf.Round(10f * s);
            // Example: text 180 px wide at scale 1 gives 180 + 16 + 3 = 199 px.
            float w = size.x + pad * 2f + bar;
            float h = size.y + pad * 2f;

            float x, y;
            bool right = corner == OverlayCorner.TopRight || corner == OverlayCorner.BottomRight;
            bool bottom = corner == OverlayCorner.BottomLeft || corner == OverlayCorner.BottomRight;
            // Example: screen 1920, w 199, margin 10 places the panel at x = 1711.
            x = right ? Screen.width - w - margin : margin;
            y = bottom ? Screen.height - h - margin : margin;

            // panel + accent strip on the leading edge
            GUI.DrawTexture(new Rect(x, y, w, h), _panel);
            // Right corners put the strip on the panel's right edge; left corners put it on the
            // left.
            GUI.DrawTexture(new Rect(right ? x + w - bar : x, y, bar, h), _accent);

            // Text is offset past the strip only when the strip is on the left.
            float tx = right ? x + pad : x + bar + pad;
            float ty = y + pad;
            // The shadow is drawn first, one pixel down and right, so the main text is painted
            // over it.
            GUI.Label(new Rect(tx + 1f, ty + 1f, size.x, size.y), _content, _shadow);
            GUI.Label(new Rect(tx, ty, size.x, size.y), _content, _text);
        }
    }
}
