// Stand-in for Unity's post-processing package (profiles, volumes, effect settings and the
// per-camera layer), with only what the plugin calls. Nothing here renders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering.PostProcessing
{
    public abstract class ParameterOverride
    {
        public bool overrideState;
        internal ParameterOverride Copy() { return (ParameterOverride)MemberwiseClone(); }
    }

    public class ParameterOverride<T> : ParameterOverride
    {
        public T value;
        public override string ToString() { return value + (overrideState ? " (override)" : " (not overridden)"); }
    }

    public sealed class FloatParameter : ParameterOverride<float> { }
    public sealed class IntParameter : ParameterOverride<int> { }
    public sealed class BoolParameter : ParameterOverride<bool> { }

    public enum AmbientOcclusionQuality { Lowest, Low, Medium, High, Ultra }
    public enum ScreenSpaceReflectionPreset { Lower, Low, Medium, High, Higher, Ultra, Overkill, Custom }
    public sealed class AmbientOcclusionQualityParameter : ParameterOverride<AmbientOcclusionQuality> { }
    public sealed class ScreenSpaceReflectionPresetParameter : ParameterOverride<ScreenSpaceReflectionPreset> { }

    public abstract class PostProcessEffectSettings : ScriptableObject
    {
        public bool active = true;
        /// <summary>
        /// Starts with overrideState false here; the package creates enabled with overrideState
        /// true and value false.
        /// </summary>
        public BoolParameter enabled = new BoolParameter();

        // A copy with its own parameters.
        internal PostProcessEffectSettings Copy()
        {
            var c = (PostProcessEffectSettings)Activator.CreateInstance(GetType(), true);
            c.name = name;
            c.active = active;
            foreach (var f in GetType().GetFields()) if (f.GetValue(this) is ParameterOverride p) f.SetValue(c, p.Copy());
            return c;
        }
    }

    public sealed class Bloom : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter(), threshold = new FloatParameter { value = 1f }, softKnee = new FloatParameter { value = 0.5f },
            diffusion = new FloatParameter { value = 7f }, anamorphicRatio = new FloatParameter();
        public BoolParameter fastMode = new BoolParameter();
    }

    public sealed class AmbientOcclusion : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter(), radius = new FloatParameter { value = 0.25f };
        public AmbientOcclusionQualityParameter quality = new AmbientOcclusionQualityParameter { value = AmbientOcclusionQuality.Medium };
        public BoolParameter ambientOnly = new BoolParameter { value = true };
    }

    public sealed class ColorGrading : PostProcessEffectSettings
    {
        public FloatParameter postExposure = new FloatParameter(), contrast = new FloatParameter(), saturation = new FloatParameter(),
            temperature = new FloatParameter(), tint = new FloatParameter();
    }

    public sealed class Vignette : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter(), smoothness = new FloatParameter { value = 0.2f };
    }

    public sealed class ChromaticAberration : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter();
        public BoolParameter fastMode = new BoolParameter();
    }

    public sealed class MotionBlur : PostProcessEffectSettings
    {
        public FloatParameter shutterAngle = new FloatParameter { value = 270f };
        public IntParameter sampleCount = new IntParameter { value = 10 };
    }

    public sealed class Grain : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter(), size = new FloatParameter { value = 1f };
        public BoolParameter colored = new BoolParameter { value = true };
    }

    public sealed class AutoExposure : PostProcessEffectSettings { }
    public sealed class DepthOfField : PostProcessEffectSettings { }

    public sealed class ScreenSpaceReflections : PostProcessEffectSettings
    {
        public ScreenSpaceReflectionPresetParameter preset = new ScreenSpaceReflectionPresetParameter { value = ScreenSpaceReflectionPreset.Medium };
    }

    public sealed class PostProcessProfile : ScriptableObject
    {
        public readonly List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            outSetting = settings.OfType<T>().FirstOrDefault();
            return outSetting != null;
        }

        /// <summary>
        /// Adds a duplicate type without complaint, leaves enabled off and names the effect
        /// profile/type; the package throws on a duplicate, names the effect after its type alone
        /// and sets enabled to true.
        /// </summary>
        public T AddSettings<T>() where T : PostProcessEffectSettings
        {
            T s = CreateInstance<T>();
            s.name = name + "/" + typeof(T).Name;
            settings.Add(s);
            return s;
        }

        /// <summary>
        /// Removing an absent type does nothing here; the package throws.
        /// </summary>
        public void RemoveSettings<T>() where T : PostProcessEffectSettings { settings.RemoveAll(s => s is T); }
    }

    public sealed class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile sharedProfile;
        private PostProcessProfile _profile;

        /// <summary>The volume's own copy of the shared profile, made on first read and kept.</summary>
        public PostProcessProfile profile
        {
            get
            {
                // With no shared profile this returns null; the package makes and keeps an empty
                // profile instead.
                if (_profile == null && sharedProfile != null)
                {
                    _profile = ScriptableObject.CreateInstance<PostProcessProfile>();
                    _profile.name = sharedProfile.name + " (instance)";
                    _profile.settings.AddRange(sharedProfile.settings.Select(s => s.Copy()));
                }
                return _profile;
            }
        }

        public bool HasInstantiatedProfile() { return _profile != null; }
    }

    public sealed class PostProcessLayer : MonoBehaviour
    {
        public enum Antialiasing { None, FastApproximateAntialiasing, SubpixelMorphologicalAntialiasing, TemporalAntialiasing }
        public Antialiasing antialiasingMode;
        public TemporalAntialiasing temporalAntialiasing = new TemporalAntialiasing();
        public SubpixelMorphologicalAntialiasing subpixelMorphologicalAntialiasing = new SubpixelMorphologicalAntialiasing();
        public FastApproximateAntialiasing fastApproximateAntialiasing = new FastApproximateAntialiasing();
    }

    public sealed class TemporalAntialiasing
    {
        public float sharpness = 0.25f, jitterSpread = 0.75f, stationaryBlending = 0.95f, motionBlending = 0.85f;
    }

    public sealed class SubpixelMorphologicalAntialiasing
    {
        public enum Quality { Low, Medium, High }
        public Quality quality = Quality.High;
    }

    public sealed class FastApproximateAntialiasing
    {
        public bool fastMode, keepAlpha;
    }
}
