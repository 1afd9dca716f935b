// Stand-in for the Unity engine: cameras, shaders, materials, textures, blits, canvases and terrain.
// Nothing draws pixels: sizes, filters and materials are recorded per camera for the host to read.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's camera, shader, material, texture, blit, canvas and terrain types as plain
    /// data that the test host inspects.
    /// </summary>
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum RenderTextureFormat { Default, DefaultHDR }
    public enum TextureFormat { RGBA32 }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float farClipPlane = 1000f;
        public float nearClipPlane = 0.3f;
        public RenderTexture targetTexture;
        public bool allowHDR = true;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); } }
    }

    public sealed class Shader : Object
    {
        private static readonly List<string> Properties = new List<string>();

        /// <summary>Only the shaders the game ships are found.</summary>
        public static Shader Find(string name) { return Engine.ShippedShaders.Contains(name) ? new Shader { name = name } : null; }

        public static int PropertyToID(string name)
        {
            if (!Properties.Contains(name)) Properties.Add(name);
            return Properties.IndexOf(name);
        }

        internal static string PropertyName(int id) { return Properties[id]; }
    }

    public sealed class Material : Object
    {
        public readonly Shader shader;
        internal readonly Dictionary<string, float> Floats = new Dictionary<string, float>();
        public Material(Shader shader) { this.shader = shader; }
        public void SetFloat(int id, float value) { Floats[Shader.PropertyName(id)] = value; }
    }

    public class Texture : Object
    {
        private static int _anisoMin = 1, _anisoMax = 16;
        public int width, height;
        public FilterMode filterMode = FilterMode.Bilinear;

        public static void SetGlobalAnisotropicFilteringLimits(int forcedMin, int globalMax) { _anisoMin = forcedMin; _anisoMax = globalMax; }
        /// <summary>The anisotropic level in force: the forced minimum while forced on, else the global maximum.</summary>
        public static int anisotropicFiltering
        {
            get { return QualitySettings.anisotropicFiltering == AnisotropicFiltering.ForceEnable ? _anisoMin : _anisoMax; }
        }
    }

    public sealed class Texture2D : Texture
    {
        /// <summary>
        /// This stub keeps only the size and ignores format and mipChain, and SetPixel and Apply
        /// below do nothing.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }
        public void SetPixel(int x, int y, Color color) { }
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
    }

    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// Depth and format are ignored, and each call makes a new texture rather than taking one
        /// from Unity's pool.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) { return new RenderTexture(width, height); }
        public static void ReleaseTemporary(RenderTexture rt) { }
    }

    public static class Graphics
    {
        /// <summary>Records the blit on the camera being rendered: sizes, the source's filter, the material.</summary>
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat = null)
        {
            if (Engine.Rendering == null) return;
            Engine.Rendering.Blits.Add(new UnityEngine.Blit
            {
                From = new Vector2Int(source.width, source.height),
                To = dest == null ? "screen" : dest.width + "x" + dest.height,
                Filter = source.filterMode,
                Shader = mat?.shader?.name,
                Floats = mat == null ? new Dictionary<string, float>() : new Dictionary<string, float>(mat.Floats)
            });
        }
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public bool pixelPerfect;
        /// <summary>
        /// Always true here, whereas Unity gives false for a canvas nested in another canvas.
        /// </summary>
        public bool isRootCanvas { get { return true; } }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public sealed class Terrain : Behaviour
    {
        public float detailObjectDensity = 1f;
        public float detailObjectDistance = 80f;
        public float treeDistance = 5000f;
        public float treeBillboardDistance = 50f;
    }
}

namespace UnityEngine.UI
{
    public sealed class CanvasScaler : MonoBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public ScaleMode uiScaleMode;
        public Vector2 referenceResolution = new Vector2(800, 600);
        public float scaleFactor = 1f;
    }
}
