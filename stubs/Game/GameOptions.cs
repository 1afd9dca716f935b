// Stand-in for the game's options class: the setters its options menu calls (patched by the
// plugin, so never inlined). Those whose value the plugin also overrides write it as the game's
// options code would; the others keep their value in the object.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class GameOptions : MonoBehaviour
{
    public List<PostProcessProfile> postProcessing = new List<PostProcessProfile>();

    public float renderDistance = 1f, bloomSlider = 1f, gamma, gain, contrast, saturation, temperature, ambientOcclusionSlider = 1f;
    public int modelQuality = 3, textureQuality = 3, skinAnimQuality = 3, vegetationQuality = 3;
    public bool reflectionProbes = true, motionBlur = true, bloom = true, chromaticAberration, vignette = true, autoExposure, ambientOcclusion = true,
        screenSpaceReflections = true, depthOfField;

    // The game force-disables anisotropic filtering whatever it is given.
    [MethodImpl(MethodImplOptions.NoInlining)] public void SetGFXAnisotropicFiltering(int level) { QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable; }
    [MethodImpl(MethodImplOptions.NoInlining)] public void SetGFXShadowDistance(float distance) { QualitySettings.shadowDistance = distance; }
    [MethodImpl(MethodImplOptions.NoInlining)] public void SetGFXShadowResolution(int resolution) { QualitySettings.shadowResolution = (ShadowResolution)resolution; }
    [MethodImpl(MethodImplOptions.NoInlining)] public void SetGFXLodBiasScaling(float bias) { QualitySettings.lodBias = bias; }
    [MethodImpl(MethodImplOptions.NoInlining)] public void SetGFXVSync(bool on) { QualitySettings.vSyncCount = on ? 1 : 0; }
    [MethodImpl(MethodImplOptions.NoInlining)] public void SetGFXPixelLightCount(int count) { QualitySettings.pixelLightCount = count; }
    [MethodImpl(MethodImplOptions.NoInlining)] public void SetGFXRenderDistance(float v) { renderDistance = v; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetGFXAntiAliasingType(int type)
    {
        ClimbingAbilityV2 climb = FindObjectOfType<ClimbingAbilityV2>();
        foreach (GameObject cam in new[] { climb.defaultCamera, climb.climbingCamera })
            cam.GetComponent<PostProcessLayer>().antialiasingMode = (PostProcessLayer.Antialiasing)type;
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public void SetGFXModelQuality(int v) { modelQuality = v; }
    [MethodImpl(MethodImplOptions.NoInlining)] public void SetGFXTextureQuality(int v) { textureQuality = v; }
    [MethodImpl(MethodImplOptions.NoInlining)] public void SetGFXSkinAnimQuality(int v) { skinAnimQuality = v; }
    [MethodImpl(MethodImplOptions.NoInlining)] public void SetGFXVegetationQuality(int v) { vegetationQuality = v; }
    [MethodImpl(MethodImplOptions.NoInlining)] public void SetGFXReflectionProbes(bool v) { reflectionProbes = v; }
    [MethodImpl(MethodImplOptions.NoInlining)] public void SetGFXMotionBlur(bool v) { motionBlur = v; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetGFXMotionBlurSlider(float shutterAngle)
    {
        foreach (PostProcessProfile p in postProcessing) if (p.TryGetSettings(out MotionBlur mb)) mb.shutterAngle.value = shutterAngle;
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public void SetGFXBloom(bool v) { bloom = v; }
    [MethodImpl(MethodImplOptions.NoInlining)] public void SetGFXBloomSlider(float v) { bloomSlider = v; }
    [MethodImpl(MethodImplOptions.NoInlining)] public void SetGFXChromaticAbberation(bool v) { chromaticAberration = v; }
    [MethodImpl(MethodImplOptions.NoInlining)] public void SetGFXVignette(bool v) { vignette = v; }
    [MethodImpl(MethodImplOptions.NoInlining)] public void SetGFXAutoExposure(bool v) { autoExposure = v; }
    [MethodImpl(MethodImplOptions.NoInlining)] public void SetGFXGamma(float v) { gamma = v; }
    [MethodImpl(MethodImplOptions.NoInlining)] public void SetGFXGain(float v) { gain = v; }
    [MethodImpl(MethodImplOptions.NoInlining)] public void SetGFXContrast(float v) { contrast = v; }
    [MethodImpl(MethodImplOptions.NoInlining)] public void SetGFXSaturation(float v) { saturation = v; }
    [MethodImpl(MethodImplOptions.NoInlining)] public void SetGFXTemperatureSlider(float v) { temperature = v; }
    [MethodImpl(MethodImplOptions.NoInlining)] public void SetGFXAmbientOcclusion(bool v) { ambientOcclusion = v; }
    [MethodImpl(MethodImplOptions.NoInlining)] public void SetGFXAmbientOcclusionSlider(float v) { ambientOcclusionSlider = v; }
    [MethodImpl(MethodImplOptions.NoInlining)] public void SetGFXScreenSpaceReflections(bool v) { screenSpaceReflections = v; }
    [MethodImpl(MethodImplOptions.NoInlining)] public void SetGFXDepthOfField(bool v) { depthOfField = v; }
}
