// Stand-in for the game's own camera and world effects, with only the members the plugin uses.
using System.Runtime.CompilerServices;
using UnityEngine;

public class GlitchImageEffect : MonoBehaviour
{
    private Material _mat;

    private void Awake()
    {
        _mat = new Material(Shader.Find(Game.GlitchShader));
        _mat.SetFloat(Shader.PropertyToID("_Amount"), 0.5f);
    }

    // Blits the frame through the game's glitch material.
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnRenderImage(RenderTexture source, RenderTexture destination) { Graphics.Blit(source, destination, _mat); }
}

namespace AmplifyOcclusion
{
    public enum SampleCountLevel { Low, Medium, High, VeryHigh }
}

public class AmplifyOcclusionEffect : MonoBehaviour
{
    public float Intensity = 1f, Radius = 2f, PowerExponent = 1.8f, BlurSharpness = 10f, FadeStart = 100f, FadeLength = 50f;
    public AmplifyOcclusion.SampleCountLevel SampleCount = AmplifyOcclusion.SampleCountLevel.Medium;
    public bool Downsample = true, BlurEnabled = true, FadeEnabled;
}

namespace SSSAO
{
    public class SimpleScreenSpaceAmbientOcclusion : MonoBehaviour
    {
        public enum Quality { Low, Medium, High, Ultrahigh }
        public float m_OcclusionIntensity = 2f, m_Radius = 0.2f;
        public Quality m_Quality = Quality.High;
        public int m_Downsampling = 1;
    }
}

public class FogVolumeRenderer : MonoBehaviour
{
    public int _Downsample = 1;
    public void setDownsample(int downsample) { _Downsample = downsample; }
}

public class Crepuscular : MonoBehaviour { }
