using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering;

namespace UngodlyGFX
{
    // ------------------------------------------------------------------ SuperSampler
    // Renders the camera into a RenderTexture at RenderScale, then draws that frame
    // to the screen with the configured filter. Point = no smoothing, Bilinear = smoothing.
    [RequireComponent(typeof(Camera))]
    public class SuperSampler : MonoBehaviour
    {
        /// <summary>
        /// Cache keyed by component type so the reflection lookup in HasOnRenderImage runs once per
        /// type, not on every KeepLast call.
        /// </summary>
        private static readonly Dictionary<Type, bool> HasOriCache = new Dictionary<Type, bool>();

        private Camera _cam;
        private RenderTexture _rt;              // active this frame
        /// <summary>
        /// Released one frame late because the scaled frame is still being drawn to the screen when
        /// OnRenderImage returns.
        /// </summary>
        private RenderTexture _retire;          // scaled RT of the last frame, released on the next OnPreRender
        private bool _activeThisFrame;
        /// <summary>
        /// Once set, this instance never supersamples again and KeepLast does nothing; the
        /// replacement component takes over.
        /// </summary>
        private bool _retired;                  // this instance stopped supersampling (replaced by a re-appended one)

        private void Awake() { _cam = GetComponent<Camera>(); }
        private void OnDisable()
        {
            // Only clears the target if it is still our scaled texture, so a target set by someone
            // else is left in place. Checked before ReleaseAll, which nulls _rt.
            if (_cam != null && _cam.targetTexture == _rt) _cam.targetTexture = null;
            ReleaseAll();
        }
        private void OnDestroy() { ReleaseAll(); }

        private void ReleaseAll()
        {
            if (_rt != null) { RenderTexture.ReleaseTemporary(_rt); _rt = null; }
            if (_retire != null) { RenderTexture.ReleaseTemporary(_retire); _retire = null; }
        }

        private void OnPreRender()
        {
            // The previous frame's scaled target has been drawn; release it now.
            if (_retire != null) { RenderTexture.ReleaseTemporary(_retire); _retire = null; }

            _activeThisFrame = false;
            // Cleared on every frame so OnRenderImage passes frames through unchanged whenever an
            // early return below is taken.
            if (_retired || !Cfg.MasterEnable.Value || !Cfg.RenderScaleEnable.Value) return;

            var scale = Mathf.Clamp(Cfg.RenderScale.Value, 0.25f, 2f);
            // Scales within half a percent of 1 render straight to the screen, avoiding an extra
            // full-screen copy for no visible change.
            if (Mathf.Abs(scale - 1f) < 0.005f) return;
            if (_cam.targetTexture != null) return;     // cameras already rendering to a texture are left alone

            // Floor of 16 pixels per side; for example 1920x1080 at 0.25 gives 480x270, and the
            // floor only matters for tiny windows.
            int w = Mathf.Max(16, Mathf.RoundToInt(Screen.width * scale));
            int h = Mathf.Max(16, Mathf.RoundToInt(Screen.height * scale));

            // Depth buffer included; HDR format when the camera renders HDR.
            var fmt = _cam.allowHDR ? RenderTextureFormat.DefaultHDR : RenderTextureFormat.Default;
            _rt = RenderTexture.GetTemporary(w, h, 24, fmt);
            _rt.filterMode = Cfg.RenderScaleFilter.Value == ScaleFilter.Point ? FilterMode.Point : FilterMode.Bilinear;

            _cam.targetTexture = _rt;
            _activeThisFrame = true;
        }

        private void OnRenderImage(RenderTexture src, RenderTexture dest)
        {
            if (!_activeThisFrame || _rt == null) { Graphics.Blit(src, dest); return; }

            // Pass the frame on, then point the camera back at the screen and draw
            // the scaled frame there with the filter the player chose.
            Graphics.Blit(src, dest);
            // The target must be cleared before the screen blit, otherwise a null destination
            // would draw back into the camera's own texture.
            _cam.targetTexture = null;
            // Setting the filter on src here is what makes Point or Bilinear apply when the frame
            // is stretched to screen size.
            src.filterMode = Cfg.RenderScaleFilter.Value == ScaleFilter.Point ? FilterMode.Point : FilterMode.Bilinear;
            Graphics.Blit(src, (RenderTexture)null);

            // Handed to _retire rather than released, so the texture lives until the next
            // OnPreRender.
            _retire = _rt;
            _rt = null;
            _activeThisFrame = false;
        }

        /// <summary>
        /// Keeps SuperSampler the last OnRenderImage component on its camera. If another
        /// image effect follows it, this instance retires, destroys itself and a new
        /// instance is appended at the end of the chain.
        /// </summary>
        public void KeepLast()
        {
            if (_retired) return;
            var comps = GetComponents<MonoBehaviour>();
            bool seenSelf = false;
            bool laterOri = false;
            for (int i = 0; i < comps.Length; i++)
            {
                var c = comps[i];
                if (c == null) continue;
                // Only components after this one in GetComponents order count, because Unity runs
                // OnRenderImage in component order.
                if (c == this) { seenSelf = true; continue; }
                if (seenSelf && HasOnRenderImage(c.GetType()))
                {
                    laterOri = true;
                    break;
                }
            }
            if (!laterOri) return;

            // Set before Destroy, which is deferred, so this instance stops scaling and ignores
            // KeepLast for the rest of the frame.
            _retired = true;
            var go = gameObject;
            Destroy(this);                  // OnDisable/OnDestroy run: RTs released, targetTexture handled
            // AddComponent places the new instance at the end of the component list, after the
            // effect that was following it.
            go.AddComponent<SuperSampler>();
            Util.V("SuperSampler re-appended to stay last in the effect chain on " + go.name);
        }

        private static bool HasOnRenderImage(Type t)
        {
            bool cached;
            if (HasOriCache.TryGetValue(t, out cached)) return cached;
            // Needs an exact (RenderTexture, RenderTexture) signature; private methods count
            // because Unity calls OnRenderImage whatever its access.
            var m = t.GetMethod("OnRenderImage", BindingFlags.NonPublic | BindingFlags.Public |
                                                 BindingFlags.Instance,
                                null, new Type[] { typeof(RenderTexture), typeof(RenderTexture) }, null);
            cached = m != null;
            HasOriCache[t] = cached;
            return cached;
        }

        /// <summary>Size of the render target at the current render scale.</summary>
        public static Vector2Int CurrentTargetSize()
        {
            // Reports what OnPreRender renders: the screen size when scaling is off or skipped,
            // else the scaled size with the same 16-pixel floor.
            float scale = Mathf.Clamp(Cfg.RenderScale.Value, 0.25f, 2f);
            if (!Cfg.MasterEnable.Value || !Cfg.RenderScaleEnable.Value || Mathf.Abs(scale - 1f) < 0.005f) return new Vector2Int(Screen.width, Screen.height);
            return new Vector2Int(Mathf.Max(16, Mathf.RoundToInt(Screen.width * scale)), Mathf.Max(16, Mathf.RoundToInt(Screen.height * scale)));
        }
    }

    // ------------------------------------------------------------------ UngodlySharpen
    // Sharpen, smooth, contrast and saturation pass through the Hidden/YassifySharpening
    // shader. Attach to the camera after other image effects.
    [RequireComponent(typeof(Camera))]
    public class UngodlySharpen : MonoBehaviour
    {
        private static readonly int IdIntensity = Shader.PropertyToID("_Intensity");
        private static readonly int IdSharpen = Shader.PropertyToID("_Sharpen");
        private static readonly int IdSmooth = Shader.PropertyToID("_Smooth");
        private static readonly int IdBlurRadius = Shader.PropertyToID("_BlurRadius");
        private static readonly int IdGlow = Shader.PropertyToID("_Glow");
        private static readonly int IdContrast = Shader.PropertyToID("_Contrast");
        private static readonly int IdSaturation = Shader.PropertyToID("_Saturation");
        private static readonly int IdEdgeGlow = Shader.PropertyToID("_EdgeGlow");
        private static readonly int IdChromAb = Shader.PropertyToID("_ChromaticAberration");
        private static readonly int IdShadowLift = Shader.PropertyToID("_ShadowLift");
        private static readonly int IdGrain = Shader.PropertyToID("_Grain");

        private Material _mat;
        /// <summary>
        /// Static so a missing shader is logged once per session, not once per camera or per
        /// enable.
        /// </summary>
        private static bool _warnedMissing;

        private void OnEnable()
        {
            if (_mat != null) return;
            var shader = Shader.Find("Hidden/YassifySharpening");
            if (shader == null)
            {
                if (!_warnedMissing)
                {
                    _warnedMissing = true;
                    Plugin.Log.LogWarning("[UngodlySharpen] 'Hidden/YassifySharpening' shader not found in this game build — sharpening disabled (everything else keeps working).");
                }
                // With enabled set to false, OnRenderImage is not called, so frames pass through
                // untouched.
                enabled = false;   // doesn't retry until re-enabled; the mod is otherwise alive
                return;
            }
            // HideAndDontSave keeps the material out of scene saves and unloads; OnDestroy has to
            // destroy it explicitly.
            _mat = new Material(shader) { hideFlags = HideFlags.HideAndDontSave };
        }

        private void OnDestroy()
        {
            if (_mat != null) Destroy(_mat);
        }

        private void OnRenderImage(RenderTexture src, RenderTexture dest)
        {
            // Intensity at or near zero is treated as off, which skips the shader pass entirely.
            if (_mat == null || !Cfg.MasterEnable.Value || !Cfg.SharpenEnable.Value ||
                Cfg.SharpenIntensity.Value <= 0.0001f)
            { Graphics.Blit(src, dest); return; }

            // Values are pushed every frame so config changes take effect immediately without
            // rebuilding the material.
            _mat.SetFloat(IdIntensity, Cfg.SharpenIntensity.Value);
            _mat.SetFloat(IdSharpen, Cfg.SharpenAmount.Value);
            _mat.SetFloat(IdSmooth, Cfg.SharpenSmooth.Value);
            _mat.SetFloat(IdBlurRadius, Cfg.SharpenBlurRadius.Value);
            _mat.SetFloat(IdGlow, Cfg.SharpenGlow.Value);
            _mat.SetFloat(IdContrast, Cfg.SharpenContrast.Value);
            _mat.SetFloat(IdSaturation, Cfg.SharpenSaturation.Value);
            _mat.SetFloat(IdEdgeGlow, Cfg.SharpenEdgeGlow.Value);
            _mat.SetFloat(IdChromAb, Cfg.SharpenChromAb.Value);
            _mat.SetFloat(IdShadowLift, Cfg.SharpenShadowLift.Value);
            _mat.SetFloat(IdGrain, Cfg.SharpenGrain.Value);
            Graphics.Blit(src, dest, _mat);
        }
    }
}
