// Stand-in for the Unity engine: the player loop, driven one frame at a time by the host
// (example/ and tests/), and the engine's static settings with Unity's defaults.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The stand-in's own host-side API: frames, input, scenes, and what was drawn and rendered.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<ScriptableObject> Assets = new List<ScriptableObject>();
        internal static readonly HashSet<Object> Kept = new HashSet<Object>();
        private static readonly List<Object> Doomed = new List<Object>();
        private static readonly List<KeyCode> Pressed = new List<KeyCode>();
        internal static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>();

        /// <summary>Builds a scene by name; the game stand-in fills it.</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Shader names the game ships; Shader.Find finds only these.</summary>
        public static readonly HashSet<string> ShippedShaders = new HashSet<string>();
        /// <summary>Per camera, what the last frame rendered and blitted.</summary>
        public static readonly Dictionary<Camera, CameraFrame> Rendered = new Dictionary<Camera, CameraFrame>();
        /// <summary>Every control the last frame drew on screen.</summary>
        public static readonly List<DrawnControl> Drawn = new List<DrawnControl>();
        internal static CameraFrame Rendering;

        private static readonly Type[] StaticTypes =
            { typeof(Time), typeof(Application), typeof(Screen), typeof(Cursor), typeof(QualitySettings), typeof(RenderSettings), typeof(Texture) };
        private static readonly Dictionary<FieldInfo, object> Defaults = StaticTypes
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsInitOnly && !f.IsLiteral).ToDictionary(f => f, f => f.GetValue(null));

        /// <summary>Back to a fresh engine: no objects, default settings, no input.</summary>
        public static void Reset()
        {
            Objects.Clear(); Assets.Clear(); Kept.Clear(); Doomed.Clear(); Pressed.Clear(); Down.Clear();
            ShippedShaders.Clear(); Rendered.Clear(); Drawn.Clear();
            SceneBuilder = null;
            SceneManager.Clear();
            Imgui.Click = null; Imgui.Set = null;
            foreach (KeyValuePair<FieldInfo, object> d in Defaults) d.Key.SetValue(null, d.Value);
        }

        /// <summary>The player presses a key in the next frame.</summary>
        public static void Press(KeyCode key) { Pressed.Add(key); }
        /// <summary>The player clicks the control showing the text (or the button of the row so labelled) in the next frame.</summary>
        public static void Click(string text) { Imgui.Click = text; }
        /// <summary>The player sets the slider, option grid or text field of the row so labelled in the next frame.</summary>
        public static void Set(string row, string value) { Imgui.Set = (row, value); }

        /// <summary>Runs one frame: time, input, Start and Update, rendering, OnGUI, then the deferred destroys.</summary>
        public static void Frame(float step = 1f / 60f)
        {
            Time.unscaledDeltaTime = step;
            Time.unscaledTime += step;
            List<KeyCode> keys = Pressed.ToList();
            Pressed.Clear();
            Down.UnionWith(keys);

            List<MonoBehaviour> live = Behaviours();
            foreach (MonoBehaviour b in live) if (!b.Started && !b.Destroyed) { b.Started = true; b.Send("Start"); }
            foreach (MonoBehaviour b in live) if (!b.Destroyed && b.enabled) b.Send("Update");
            Render();
            Imgui.Frame(Behaviours().Where(b => b.Has("OnGUI")).ToList(), keys);
            Down.Clear();
            while (Doomed.Count > 0) { Object o = Doomed[0]; Doomed.RemoveAt(0); DestroyNow(o); }
        }

        /// <summary>The game quits: every object is destroyed.</summary>
        public static void Quit()
        {
            Kept.Clear();
            Unload();
        }

        // A scene load destroys every object not marked DontDestroyOnLoad.
        internal static void Unload()
        {
            foreach (GameObject go in Objects.ToList()) if (!Kept.Contains(go)) DestroyNow(go);
            foreach (ScriptableObject a in Assets.ToList()) if (!Kept.Contains(a)) DestroyNow(a);
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return Live(typeof(MonoBehaviour)).Cast<MonoBehaviour>().Where(b => b.enabled).ToList();
        }

        internal static IEnumerable<Object> Live(Type type)
        {
            foreach (GameObject go in Objects.ToList())
            {
                if (go.Destroyed) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.Components.ToList()) if (!c.Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
            foreach (ScriptableObject a in Assets.ToList()) if (!a.Destroyed && type.IsInstanceOfType(a)) yield return a;
        }

        internal static void QueueDestroy(Object o)
        {
            if (!ReferenceEquals(o, null) && !o.Destroyed && !Doomed.Contains(o)) Doomed.Add(o);
        }

        private static void DestroyNow(Object o)
        {
            if (o.Destroyed) return;
            if (o is GameObject go)
            {
                foreach (Component c in go.Components.ToList()) DestroyNow(c);
                Objects.Remove(go);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.enabled) mb.Send("OnDisable");
                    mb.Send("OnDestroy");
                }
                c.gameObject.Components.Remove(c);
            }
            else if (o is ScriptableObject a) Assets.Remove(a);
            o.Destroyed = true;
        }

        // Per enabled camera: OnPreRender, then the OnRenderImage chain in component order.
        private static void Render()
        {
            Rendered.Clear();
            foreach (Camera cam in Live(typeof(Camera)).Cast<Camera>().ToList())
            {
                if (!cam.enabled) continue;
                RenderTexture target = cam.targetTexture;
                Rendering = Rendered[cam] = new CameraFrame();
                foreach (MonoBehaviour b in cam.GetComponents<MonoBehaviour>()) if (b.enabled) b.Send("OnPreRender");
                RenderTexture rt = cam.targetTexture;
                Rendering.Size = rt != null ? new Vector2Int(rt.width, rt.height) : new Vector2Int(Screen.width, Screen.height);
                List<MonoBehaviour> chain = cam.GetComponents<MonoBehaviour>().Where(b => b.enabled && b.Has("OnRenderImage")).ToList();
                var src = new RenderTexture(Rendering.Size.x, Rendering.Size.y);
                for (int i = 0; i < chain.Count; i++)
                {
                    RenderTexture dst = i == chain.Count - 1 ? target : new RenderTexture(Rendering.Size.x, Rendering.Size.y);
                    chain[i].Send("OnRenderImage", src, dst);
                    src = dst;
                }
                Rendering = null;
            }
        }
    }

    /// <summary>What one camera rendered in the last frame: the world's size and every blit.</summary>
    public sealed class CameraFrame
    {
        public Vector2Int Size;
        public readonly List<Blit> Blits = new List<Blit>();
        public override string ToString() { return "rendered " + Size.x + "x" + Size.y + string.Concat(Blits.Select(b => "\n  blit " + b)); }
    }

    public sealed class Blit
    {
        public Vector2Int From;
        public string To;
        public FilterMode Filter;
        public string Shader;
        public Dictionary<string, float> Floats = new Dictionary<string, float>();
        public override string ToString()
        {
            return From.x + "x" + From.y + " -> " + To + " (" + Filter + ")"
                + (Shader == null ? "" : " via " + Shader + " {" + string.Join(", ", Floats.Select(f => f.Key + "=" + f.Value)) + "}");
        }
    }

    public static class Time
    {
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.Down.Contains(key); }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public enum AnisotropicFiltering { Disable, Enable, ForceEnable }
    public enum ShadowQuality { Disable, HardOnly, All }
    public enum ShadowResolution { Low, Medium, High, VeryHigh }
    public enum ShadowProjection { CloseFit, StableFit }
    public enum SkinWeights { OneBone = 1, TwoBones = 2, FourBones = 4, Unlimited = 255 }
    public enum FogMode { Linear = 1, Exponential, ExponentialSquared }

    public static class QualitySettings
    {
        public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
        public static int masterTextureLimit { get; set; }
        public static float lodBias { get; set; } = 1f;
        public static int maximumLODLevel { get; set; }
        public static int pixelLightCount { get; set; } = 4;
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        public static float shadowDistance { get; set; } = 150f;
        public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.High;
        public static int shadowCascades { get; set; } = 4;
        public static ShadowProjection shadowProjection { get; set; } = ShadowProjection.StableFit;
        public static bool softParticles { get; set; } = true;
        public static bool softVegetation { get; set; } = true;
        public static bool realtimeReflectionProbes { get; set; } = true;
        public static bool billboardsFaceCameraPosition { get; set; } = true;
        public static int particleRaycastBudget { get; set; } = 4096;
        public static SkinWeights skinWeights { get; set; } = SkinWeights.FourBones;
        public static int asyncUploadTimeSlice { get; set; } = 2;
        public static int asyncUploadBufferSize { get; set; } = 16;
        public static int vSyncCount { get; set; } = 1;
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete, Insert, Home, End, PageUp, PageDown,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt, BackQuote, Minus, Equals
    }
}
