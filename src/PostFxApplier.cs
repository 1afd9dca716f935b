/*
 * Overrides post-processing effects on every profile it can find, and anti-aliasing on each
 * camera's PostProcessLayer. It records each original value the first time it meets it, so the
 * value can be written back later. ApplyAll gathers profiles from GameOptions and the scene's
 * volumes, runs ApplyProfile on each, then runs ApplyLayerAa over the given cameras. Profile
 * snapshots live in _profiles, keyed by instance ID, with one EffectSnap per effect type; layer
 * snapshots live in _layers. RestoreAll walks both maps to undo the changes, and OnSceneChanged
 * drops layer snapshots and prunes entries for destroyed profiles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
namespace UngodlyGFX;

// The PostProcessing-pipeline half of the plugin.
//
// Gathers the profiles in GameOptions.postProcessing plus those of every
// PostProcessVolume and applies the configured overrides to them directly.
// The original state of every effect and parameter we touch is recorded the
// first time we see it, so everything can be put back on restore.
internal class PostFxApplier
{
	/// <summary>
	/// Snapshot of one parameter. Had is false when the parameter was null at snapshot time, and
	/// the restore helpers then skip it. Override and V hold the original overrideState and value.
	/// FSnap, BSnap and ISnap differ only in the value type.
	/// </summary>
	private sealed class FSnap { public bool Had; public bool Override; public float V; }
	private sealed class BSnap { public bool Had; public bool Override; public bool V; }
	private sealed class ISnap { public bool Had; public bool Override; public int V; }
	/// <summary>
	/// Holds the value boxed as object, so one class serves any enum-typed ParameterOverride; RestE
	/// unboxes it back to the parameter's type.
	/// </summary>
	private sealed class ESnap { public bool Had; public bool Override; public object V; }

	/// <summary>
	/// Per-effect record for one profile, created the first time EffectSnapFor sees that effect
	/// type and never replaced. It therefore keeps the pre-plugin state across any number of
	/// applies.
	/// </summary>
	private sealed class EffectSnap
	{
		/// <summary>
		/// Whether the profile carried the effect at first sight; only effects that already existed
		/// get their on/off state put back.
		/// </summary>
		public bool Existed;
		/// <summary>
		/// Marks settings created by ForceOn. These are removed rather than restored, and they
		/// always receive the configured tweak values.
		/// </summary>
		public bool AddedByUs;
		/// <summary>
		/// Original active flag and enabled override pair, captured only when the effect existed.
		/// </summary>
		public bool Active, EnabledOverride, EnabledValue;
		// True while the effect's on/off state or its parameters hold what we wrote.
		public bool Forced, Tweaked;
		/// <summary>
		/// Per-parameter snapshots keyed by a short name chosen at each call site. SnapX and RestX
		/// must use the same key; for example, Bloom's anamorphicRatio is stored under
		/// "anamorphic".
		/// </summary>
		public readonly Dictionary<string, FSnap> F = new Dictionary<string, FSnap>();
		public readonly Dictionary<string, BSnap> B = new Dictionary<string, BSnap>();
		public readonly Dictionary<string, ISnap> I = new Dictionary<string, ISnap>();
		public readonly Dictionary<string, ESnap> E = new Dictionary<string, ESnap>();
	}

	private sealed class ProfileSnap
	{
		/// <summary>
		/// Kept so RestoreAll can reach the profile from the map; Unity's null check on this field
		/// detects a destroyed profile.
		/// </summary>
		public PostProcessProfile Profile;
		/// <summary>
		/// One entry per effect settings type. ColorGrading shares this map with the types handled
		/// by ResolveEffect.
		/// </summary>
		public readonly Dictionary<Type, EffectSnap> Effects = new Dictionary<Type, EffectSnap>();
	}

	// Keyed by instance ID.
	private readonly Dictionary<int, ProfileSnap> _profiles = new Dictionary<int, ProfileSnap>();
	/// <summary>
	/// Scratch list rebuilt on each ApplyAll. The Contains checks keep one entry per profile even
	/// when several volumes share it.
	/// </summary>
	private readonly List<PostProcessProfile> _gather = new List<PostProcessProfile>(8);

	/// <summary>
	/// Drops every layer snapshot and removes profile snapshots whose profile has been destroyed.
	/// Surviving profiles keep their originals across the scene switch.
	/// </summary>
	public void OnSceneChanged()
	{
		// Layer snapshots belong to the old scene. Profiles that were destroyed
		// with it are dropped quietly.
		_layers.Clear();
		// Keys are gathered first and removed afterwards, because a Dictionary cannot be modified
		// while it is being enumerated.
		_tmpDead.Clear();
		foreach (KeyValuePair<int, ProfileSnap> kv in _profiles)
		{
			// Unity's overloaded equality reports a destroyed object as null, which is how dead
			// profiles are found.
			if (kv.Value.Profile == null) _tmpDead.Add(kv.Key);
		}

		for (int i = 0; i < _tmpDead.Count; i++) _profiles.Remove(_tmpDead[i]);
	}

	/// <summary>
	/// Snapshots already taken are never retaken, so repeated calls with the same configuration
	/// rewrite the same values over the same recorded originals.
	/// </summary>
	public void ApplyAll(GameOptions gameOptions, List<Camera> allCams)
	{
		GatherProfiles(gameOptions, allCams);
		for (int i = 0; i < _gather.Count; i++) ApplyProfile(_gather[i]);

		// Anti-aliasing runs after all profiles, since it lives on the camera's PostProcessLayer
		// rather than in a profile.
		ApplyLayerAa(allCams);
	}

	// Every profile worth touching: all of gameOptions.postProcessing plus the
	// profile of each PostProcessVolume in the scene.
	private void GatherProfiles(GameOptions gameOptions, List<Camera> allCams)
	{
		_gather.Clear();
		if (gameOptions != null && gameOptions.postProcessing != null)
		{
			for (int i = 0; i < gameOptions.postProcessing.Count; i++)
			{
				PostProcessProfile p = gameOptions.postProcessing[i];
				if (p != null && !_gather.Contains(p)) _gather.Add(p);
			}
		}

		// FindObjectsOfType skips inactive objects by default, so only volumes on active objects
		// contribute profiles.
		PostProcessVolume[] vols = UnityEngine.Object.FindObjectsOfType<PostProcessVolume>();
		for (int i = 0; i < vols.Length; i++)
		{
			PostProcessVolume v = vols[i];
			if (v == null) continue;
			// When the volume already has its own instantiated copy, that copy is the one edited.
			// Otherwise the shared asset is used, because reading v.profile would create a new
			// instance.
			PostProcessProfile p = v.HasInstantiatedProfile() ? v.profile : v.sharedProfile;
			if (p != null && !_gather.Contains(p)) _gather.Add(p);
		}
	}

	private ProfileSnap SnapFor(PostProcessProfile p)
	{
		// Instance IDs stay stable for the object's lifetime, so the same profile maps to the same
		// snapshot on every apply.
		int id = p.GetInstanceID();
		ProfileSnap ps;
		if (!_profiles.TryGetValue(id, out ps))
		{
			ps = new ProfileSnap { Profile = p };
			_profiles[id] = ps;
		}

		return ps;
	}

	/// <summary>
	/// Records the effect's original on/off state only on the first call per type. Later calls
	/// return the existing record unchanged, even if eff is now null or a different instance.
	/// </summary>
	private EffectSnap EffectSnapFor<T>(ProfileSnap ps, T eff) where T : PostProcessEffectSettings
	{
		EffectSnap es;
		if (!ps.Effects.TryGetValue(typeof(T), out es))
		{
			// eff may be null here; that is how Existed records that the profile lacked this
			// effect before anything was added.
			es = new EffectSnap { Existed = eff != null };
			if (eff != null)
			{
				es.Active = eff.active;
				es.EnabledOverride = eff.enabled.overrideState;
				es.EnabledValue = eff.enabled.value;
			}

			ps.Effects[typeof(T)] = es;
		}

		return es;
	}

	/// <summary>
	/// Records a parameter only the first time its key is seen, so values written later by the
	/// tweaks are never taken for originals.
	/// </summary>
	private static void SnapF(EffectSnap es, string key, FloatParameter p)
	{
		if (es.F.ContainsKey(key)) return;
		// A null parameter is recorded with Had false and placeholder values, which the restore
		// helpers never use.
		es.F[key] = new FSnap { Had = p != null, Override = p != null && p.overrideState, V = p != null ? p.value : 0f };
	}

	private static void SnapB(EffectSnap es, string key, BoolParameter p)
	{
		if (es.B.ContainsKey(key)) return;
		es.B[key] = new BSnap { Had = p != null, Override = p != null && p.overrideState, V = p != null && p.value };
	}

	private static void SnapI(EffectSnap es, string key, IntParameter p)
	{
		if (es.I.ContainsKey(key)) return;
		es.I[key] = new ISnap { Had = p != null, Override = p != null && p.overrideState, V = p != null ? p.value : 0 };
	}

	/// <summary>
	/// Generic over the parameter's value type, so enum parameters such as AO quality and the SSR
	/// preset share one snapshot path.
	/// </summary>
	private static void SnapE<T>(EffectSnap es, string key, ParameterOverride<T> p)
	{
		if (es.E.ContainsKey(key)) return;
		es.E[key] = new ESnap { Had = p != null, Override = p != null && p.overrideState, V = p != null ? p.value : default(T) };
	}

	/// <summary>
	/// Puts back the original override flag and value. It does nothing when the parameter is null,
	/// was never snapshotted, or was null at snapshot time.
	/// </summary>
	private static void RestF(EffectSnap es, string key, FloatParameter p)
	{
		FSnap s;
		if (p == null || !es.F.TryGetValue(key, out s) || !s.Had) return;
		p.overrideState = s.Override;
		p.value = s.V;
	}

	private static void RestB(EffectSnap es, string key, BoolParameter p)
	{
		BSnap s;
		if (p == null || !es.B.TryGetValue(key, out s) || !s.Had) return;
		p.overrideState = s.Override;
		p.value = s.V;
	}

	private static void RestI(EffectSnap es, string key, IntParameter p)
	{
		ISnap s;
		if (p == null || !es.I.TryGetValue(key, out s) || !s.Had) return;
		p.overrideState = s.Override;
		p.value = s.V;
	}

	private static void RestE<T>(EffectSnap es, string key, ParameterOverride<T> p)
	{
		ESnap s;
		if (p == null || !es.E.TryGetValue(key, out s) || !s.Had) return;
		p.overrideState = s.Override;
		// Unboxes the value stored by SnapE under the same key, so each key must always be used
		// with one parameter type.
		p.value = (T)s.V;
	}

	// Shared Off/Leave/ForceOn mechanics. ForceOn activates and enables the
	// effect, adding it to the profile when the profile doesn't carry it (such
	// added settings are strictly ours). ForceOff deactivates it. Leave removes
	// what we added, or puts the original on/off state back once after a force.
	private T ResolveEffect<T>(PostProcessProfile p, ProfileSnap ps, FxMode mode, out EffectSnap es)
		where T : PostProcessEffectSettings
	{
		// TryGetSettings leaves eff null when the profile lacks the effect. The snapshot is taken
		// before any add, so Existed reflects the profile's own state.
		T eff;
		p.TryGetSettings(out eff);
		es = EffectSnapFor(ps, eff);

		if (mode == FxMode.ForceOn)
		{
			// On a profile without the effect, ForceOn creates fresh default settings. AddedByUs
			// then makes the caller apply the tweak values regardless of the tweak toggle.
			if (eff == null) { eff = p.AddSettings<T>(); es.AddedByUs = true; }

			eff.active = true;
			eff.enabled.overrideState = true;
			eff.enabled.value = true;
			// Forced tells a later Leave or RestoreAll that the on/off state was changed and must
			// be written back once.
			es.Forced = true;
		}
		else if (mode == FxMode.ForceOff)
		{
			// ForceOff only clears active. The enabled override and the parameters are left as
			// they are, and nothing is added when the effect is absent.
			if (eff != null) eff.active = false;
			es.Forced = true;
		}
		else if (es.AddedByUs && eff != null)
		{
			// Leave mode, and the effect was never there to begin with - back to
			// absent.
			p.RemoveSettings<T>();
			// RemoveSettings takes the settings out of the profile's list; Destroy then frees the
			// ScriptableObject instance that AddSettings created.
			UnityEngine.Object.Destroy(eff);
			es.AddedByUs = false;
			// Returning null makes the caller skip snapshotting and tweaking for this effect.
			eff = null;
		}
		else if (eff != null && es.Existed && es.Forced)
		{
			// Clearing Forced means the original state is written only once, so later changes by
			// the game stay untouched in Leave mode.
			es.Forced = false;
			eff.active = es.Active;
			eff.enabled.overrideState = es.EnabledOverride;
			eff.enabled.value = es.EnabledValue;
		}

		return eff;
	}

	/// <summary>
	/// Each effect block follows the same steps: resolve on/off, snapshot the parameters it
	/// touches, then either write the configured values or restore the snapshots once the tweak is
	/// off. Example: with BloomMode Leave and BloomTweak switched from true to false, the first
	/// call wrote the config values and set Tweaked. The next call finds apply false and Tweaked
	/// true, so it restores the six Bloom parameters and clears Tweaked.
	/// </summary>
	private void ApplyProfile(PostProcessProfile p)
	{
		if (p == null) return;
		ProfileSnap ps = SnapFor(p);
		EffectSnap es;

		// ---- Bloom -------------------------------------------------------
		Bloom blm = ResolveEffect<Bloom>(p, ps, Cfg.BloomMode.Value, out es);
		if (blm != null)
		{
			// Snapshots are taken before the writes below. On later calls they are no-ops, so they
			// still hold the profile's values from before the first tweak.
			SnapF(es, "intensity", blm.intensity);
			SnapF(es, "threshold", blm.threshold);
			SnapF(es, "softKnee", blm.softKnee);
			SnapF(es, "diffusion", blm.diffusion);
			SnapF(es, "anamorphic", blm.anamorphicRatio);
			SnapB(es, "fast", blm.fastMode);

			// Tweak applies only when the effect isn't forced off.
			bool apply = Cfg.BloomTweak.Value || es.AddedByUs;
			// Under ForceOff nothing is written. Since apply may still be true, the restore branch
			// is skipped as well, and earlier tweaks stay in place while the effect is inactive.
			if (Cfg.BloomMode.Value != FxMode.ForceOff && apply)
			{
				es.Tweaked = true;
				blm.intensity.overrideState = true; blm.intensity.value = Cfg.BloomIntensity.Value;
				blm.threshold.overrideState = true; blm.threshold.value = Cfg.BloomThreshold.Value;
				blm.softKnee.overrideState = true; blm.softKnee.value = Cfg.BloomSoftKnee.Value;
				blm.diffusion.overrideState = true; blm.diffusion.value = Cfg.BloomDiffusion.Value;
				blm.anamorphicRatio.overrideState = true; blm.anamorphicRatio.value = Cfg.BloomAnamorphic.Value;
				blm.fastMode.overrideState = true; blm.fastMode.value = Cfg.BloomFastMode.Value;
			}
			else if (!apply && es.Tweaked)
			{
				es.Tweaked = false;
				RestF(es, "intensity", blm.intensity);
				RestF(es, "threshold", blm.threshold);
				RestF(es, "softKnee", blm.softKnee);
				RestF(es, "diffusion", blm.diffusion);
				RestF(es, "anamorphic", blm.anamorphicRatio);
				RestB(es, "fast", blm.fastMode);
			}
		}

		// ---- AmbientOcclusion --------------------------------------------
		AmbientOcclusion ao = ResolveEffect<AmbientOcclusion>(p, ps, Cfg.PpAoMode.Value, out es);
		if (ao != null)
		{
			SnapF(es, "intensity", ao.intensity);
			SnapF(es, "radius", ao.radius);
			SnapB(es, "ambientOnly", ao.ambientOnly);
			SnapE(es, "quality", ao.quality);
			bool apply = Cfg.PpAoTweak.Value || es.AddedByUs;
			if (Cfg.PpAoMode.Value != FxMode.ForceOff && apply)
			{
				es.Tweaked = true;
				ao.intensity.overrideState = true; ao.intensity.value = Cfg.PpAoIntensity.Value;
				ao.radius.overrideState = true; ao.radius.value = Cfg.PpAoRadius.Value;
				// The config integer is cast directly to AmbientOcclusionQuality.
				ao.quality.overrideState = true; ao.quality.value = (AmbientOcclusionQuality)Cfg.PpAoQuality.Value;
				ao.ambientOnly.overrideState = true; ao.ambientOnly.value = Cfg.PpAoAmbientOnly.Value;
			}
			else if (!apply && es.Tweaked)
			{
				es.Tweaked = false;
				RestF(es, "intensity", ao.intensity);
				RestF(es, "radius", ao.radius);
				RestB(es, "ambientOnly", ao.ambientOnly);
				RestE(es, "quality", ao.quality);
			}
		}

		// ---- ColorGrading ------------------------------------------------
		ColorGrading cg;
		// ColorGrading has no on/off mode: it is never added, removed or forced, only tweaked when
		// the profile already carries it.
		p.TryGetSettings(out cg);
		if (cg != null)
		{
			// Calls EffectSnapFor directly instead of ResolveEffect. Forced therefore stays false,
			// and the recorded on/off state is never written back.
			EffectSnap s = EffectSnapFor(ps, cg);
			SnapF(s, "postExposure", cg.postExposure);
			SnapF(s, "contrast", cg.contrast);
			SnapF(s, "saturation", cg.saturation);
			SnapF(s, "temperature", cg.temperature);
			SnapF(s, "tint", cg.tint);

			if (Cfg.ColorTweak.Value)
			{
				s.Tweaked = true;
				cg.postExposure.overrideState = true; cg.postExposure.value = Cfg.PostExposure.Value;
				cg.contrast.overrideState = true; cg.contrast.value = Cfg.ColorContrast.Value;
				cg.saturation.overrideState = true; cg.saturation.value = Cfg.ColorSaturation.Value;
				cg.temperature.overrideState = true; cg.temperature.value = Cfg.ColorTemperature.Value;
				cg.tint.overrideState = true; cg.tint.value = Cfg.ColorTint.Value;
			}
			else if (s.Tweaked)
			{
				s.Tweaked = false;
				RestF(s, "postExposure", cg.postExposure);
				RestF(s, "contrast", cg.contrast);
				RestF(s, "saturation", cg.saturation);
				RestF(s, "temperature", cg.temperature);
				RestF(s, "tint", cg.tint);
			}
		}

		// ---- Vignette ----------------------------------------------------
		Vignette vig = ResolveEffect<Vignette>(p, ps, Cfg.VignetteMode.Value, out es);
		if (vig != null)
		{
			SnapF(es, "intensity", vig.intensity);
			SnapF(es, "smoothness", vig.smoothness);
			bool apply = Cfg.VignetteTweak.Value || es.AddedByUs;
			if (Cfg.VignetteMode.Value != FxMode.ForceOff && apply)
			{
				es.Tweaked = true;
				vig.intensity.overrideState = true; vig.intensity.value = Cfg.VignetteIntensity.Value;
				vig.smoothness.overrideState = true; vig.smoothness.value = Cfg.VignetteSmoothness.Value;
			}
			else if (!apply && es.Tweaked)
			{
				es.Tweaked = false;
				RestF(es, "intensity", vig.intensity);
				RestF(es, "smoothness", vig.smoothness);
			}
		}

		// ---- ChromaticAberration -----------------------------------------
		ChromaticAberration ca = ResolveEffect<ChromaticAberration>(p, ps, Cfg.ChromAbMode.Value, out es);
		if (ca != null)
		{
			SnapF(es, "intensity", ca.intensity);
			SnapB(es, "fast", ca.fastMode);
			bool apply = Cfg.ChromAbTweak.Value || es.AddedByUs;
			if (Cfg.ChromAbMode.Value != FxMode.ForceOff && apply)
			{
				es.Tweaked = true;
				ca.intensity.overrideState = true; ca.intensity.value = Cfg.ChromAbIntensity.Value;
				ca.fastMode.overrideState = true; ca.fastMode.value = Cfg.ChromAbFastMode.Value;
			}
			else if (!apply && es.Tweaked)
			{
				es.Tweaked = false;
				RestF(es, "intensity", ca.intensity);
				RestB(es, "fast", ca.fastMode);
			}
		}

		// ---- MotionBlur --------------------------------------------------
		MotionBlur mb = ResolveEffect<MotionBlur>(p, ps, Cfg.MotionBlurMode.Value, out es);
		if (mb != null)
		{
			SnapF(es, "shutter", mb.shutterAngle);
			// sampleCount is an IntParameter, hence the ISnap path under the "samples" key.
			SnapI(es, "samples", mb.sampleCount);
			bool apply = Cfg.MotionBlurTweak.Value || es.AddedByUs;
			if (Cfg.MotionBlurMode.Value != FxMode.ForceOff && apply)
			{
				es.Tweaked = true;
				mb.shutterAngle.overrideState = true; mb.shutterAngle.value = Cfg.MotionBlurShutter.Value;
				mb.sampleCount.overrideState = true; mb.sampleCount.value = Cfg.MotionBlurSamples.Value;
			}
			else if (!apply && es.Tweaked)
			{
				es.Tweaked = false;
				RestF(es, "shutter", mb.shutterAngle);
				RestI(es, "samples", mb.sampleCount);
			}
		}

		// ---- Grain -------------------------------------------------------
		Grain grn = ResolveEffect<Grain>(p, ps, Cfg.GrainMode.Value, out es);
		if (grn != null)
		{
			SnapF(es, "intensity", grn.intensity);
			SnapF(es, "size", grn.size);
			SnapB(es, "colored", grn.colored);
			bool apply = Cfg.GrainTweak.Value || es.AddedByUs;
			if (Cfg.GrainMode.Value != FxMode.ForceOff && apply)
			{
				es.Tweaked = true;
				grn.intensity.overrideState = true; grn.intensity.value = Cfg.GrainIntensity.Value;
				grn.size.overrideState = true; grn.size.value = Cfg.GrainSize.Value;
				grn.colored.overrideState = true; grn.colored.value = Cfg.GrainColored.Value;
			}
			else if (!apply && es.Tweaked)
			{
				es.Tweaked = false;
				RestF(es, "intensity", grn.intensity);
				RestF(es, "size", grn.size);
				RestB(es, "colored", grn.colored);
			}
		}

		// ---- AutoExposure / DepthOfField ----------------------------------
		// On/off only, no tweakable values.
		// The returned settings and the snapshot are not needed here; only the on/off handling in
		// ResolveEffect matters.
		ResolveEffect<AutoExposure>(p, ps, Cfg.AutoExposureMode.Value, out _);
		ResolveEffect<DepthOfField>(p, ps, Cfg.DofMode.Value, out _);

		// ---- ScreenSpaceReflections --------------------------------------
		// The preset is pinned only when the effect is forced on, and put back once the mode
		// leaves ForceOn.
		ScreenSpaceReflections ssr = ResolveEffect<ScreenSpaceReflections>(p, ps, Cfg.SsrMode.Value, out es);
		// The preset is snapshotted before the ForceOn write, so the first forced apply keeps the
		// profile's own preset as the original.
		if (ssr != null) SnapE(es, "preset", ssr.preset);
		// In any mode other than ForceOn, a pinned preset is put back. If ResolveEffect just
		// removed an added effect, ssr is null, RestE receives null and does nothing, but Tweaked
		// is still cleared.
		if (ssr != null && Cfg.SsrMode.Value == FxMode.ForceOn)
		{
			es.Tweaked = true;
			// The config integer is cast directly to ScreenSpaceReflectionPreset.
			ssr.preset.overrideState = true; ssr.preset.value = (ScreenSpaceReflectionPreset)Cfg.SsrPreset.Value;
		}
		else if (es.Tweaked) { es.Tweaked = false; RestE(es, "preset", ssr?.preset); }
	}

	// Anti-aliasing - per camera, not per profile. The layer's original AA
	// settings are remembered, so switching back to GameDefault restores exactly what
	// the game shipped with.
	public void ApplyLayerAa(List<Camera> cams)
	{
		for (int i = 0; i < cams.Count; i++)
		{
			Camera cam = cams[i];
			if (cam == null) continue;
			// Cameras without a PostProcessLayer are skipped.
			PostProcessLayer layer = cam.GetComponent<PostProcessLayer>();
			if (layer == null) continue;

			LayerSnap snap;
			int id = layer.GetInstanceID();
			// The layer's full AA state is captured on first sight, covering all three methods, so
			// switching between FXAA, SMAA and TAA still restores every field.
			if (!_layers.TryGetValue(id, out snap))
			{
				snap = new LayerSnap
				{
					Mode = layer.antialiasingMode,
					TaaSharp = layer.temporalAntialiasing.sharpness,
					TaaJitter = layer.temporalAntialiasing.jitterSpread,
					TaaStat = layer.temporalAntialiasing.stationaryBlending,
					TaaMotion = layer.temporalAntialiasing.motionBlending,
					Smaa = layer.subpixelMorphologicalAntialiasing.quality,
					FxaaFast = layer.fastApproximateAntialiasing.fastMode,
					FxaaKeepAlpha = layer.fastApproximateAntialiasing.keepAlpha
				};
				_layers[id] = snap;
			}

			AaChoice aa = Cfg.AaMode.Value;
			if (aa == AaChoice.GameDefault)
			{
				// Only layers we changed are written back. A layer first seen while GameDefault is active
				// is left exactly as it is.
				if (snap.Applied)
				{
					// Clearing Applied means a second GameDefault pass writes nothing, so the game
					// can change AA afterwards without being overridden.
					snap.Applied = false;
					layer.antialiasingMode = snap.Mode;
					layer.temporalAntialiasing.sharpness = snap.TaaSharp;
					layer.temporalAntialiasing.jitterSpread = snap.TaaJitter;
					layer.temporalAntialiasing.stationaryBlending = snap.TaaStat;
					layer.temporalAntialiasing.motionBlending = snap.TaaMotion;
					layer.subpixelMorphologicalAntialiasing.quality = snap.Smaa;
					layer.fastApproximateAntialiasing.fastMode = snap.FxaaFast;
					layer.fastApproximateAntialiasing.keepAlpha = snap.FxaaKeepAlpha;
				}

				continue;
			}

			// Setting Applied before the switch makes GameDefault and RestoreAll write back the snapshot
			// even when only the mode changed, as with Off.
			snap.Applied = true;
			// Only the fields of the chosen method are written. The others keep whatever the layer
			// held, which is still in the snapshot.
			switch (aa)
			{
				case AaChoice.Off:
					layer.antialiasingMode = PostProcessLayer.Antialiasing.None;
					break;
				case AaChoice.FXAA:
					layer.antialiasingMode = PostProcessLayer.Antialiasing.FastApproximateAntialiasing;
					layer.fastApproximateAntialiasing.fastMode = Cfg.FxaaFastMode.Value;
					// keepAlpha is turned off under FXAA; the snapshot keeps the original for
					// restore.
					layer.fastApproximateAntialiasing.keepAlpha = false;
					break;
				case AaChoice.SMAA:
					layer.antialiasingMode = PostProcessLayer.Antialiasing.SubpixelMorphologicalAntialiasing;
					// The config integer is cast directly to the SMAA quality enum.
					layer.subpixelMorphologicalAntialiasing.quality = (SubpixelMorphologicalAntialiasing.Quality)Cfg.SmaaQuality.Value;
					break;
				case AaChoice.TAA:
					layer.antialiasingMode = PostProcessLayer.Antialiasing.TemporalAntialiasing;
					layer.temporalAntialiasing.sharpness = Cfg.TaaSharpness.Value;
					layer.temporalAntialiasing.jitterSpread = Cfg.TaaJitter.Value;
					layer.temporalAntialiasing.stationaryBlending = Cfg.TaaStationaryBlend.Value;
					layer.temporalAntialiasing.motionBlending = Cfg.TaaMotionBlend.Value;
					break;
			}
		}
	}

	// ---------------------------------------------------------------------
	// Undo - puts back everything ApplyProfile and ApplyLayerAa changed.

	public void RestoreAll()
	{
		// Walks every profile snapshot, including profiles not gathered by the latest ApplyAll, so
		// volume profiles edited earlier are also restored while they still exist.
		foreach (KeyValuePair<int, ProfileSnap> kv in _profiles)
		{
			ProfileSnap ps = kv.Value;
			PostProcessProfile p = ps.Profile;
			// Destroyed profiles are skipped here; their entries remain until OnSceneChanged
			// prunes them.
			if (p == null) continue;

			RestoreEffect<Bloom>(p, ps);
			RestoreEffect<AmbientOcclusion>(p, ps);
			RestoreEffect<ColorGrading>(p, ps);
			RestoreEffect<Vignette>(p, ps);
			RestoreEffect<ChromaticAberration>(p, ps);
			RestoreEffect<MotionBlur>(p, ps);
			RestoreEffect<Grain>(p, ps);
			RestoreEffect<AutoExposure>(p, ps);
			RestoreEffect<DepthOfField>(p, ps);
			RestoreEffect<ScreenSpaceReflections>(p, ps);
		}

		// Every layer still in the scene whose AA we changed gets its snapshot back.
		PostProcessLayer[] layers = UnityEngine.Object.FindObjectsOfType<PostProcessLayer>();
		for (int i = 0; i < layers.Length; i++)
		{
			PostProcessLayer layer = layers[i];
			if (layer == null) continue;
			LayerSnap s;
			if (_layers.TryGetValue(layer.GetInstanceID(), out s) && s.Applied)
			{
				s.Applied = false;
				layer.antialiasingMode = s.Mode;
				layer.temporalAntialiasing.sharpness = s.TaaSharp;
				layer.temporalAntialiasing.jitterSpread = s.TaaJitter;
				layer.temporalAntialiasing.stationaryBlending = s.TaaStat;
				layer.temporalAntialiasing.motionBlending = s.TaaMotion;
				layer.subpixelMorphologicalAntialiasing.quality = s.Smaa;
				layer.fastApproximateAntialiasing.fastMode = s.FxaaFast;
				layer.fastApproximateAntialiasing.keepAlpha = s.FxaaKeepAlpha;
			}
		}
	}

	/// <summary>
	/// Reverses ResolveEffect and the tweak blocks for one effect type. Added settings are
	/// destroyed; otherwise the on/off state and then the parameters are restored, each only if its
	/// flag is set.
	/// </summary>
	private void RestoreEffect<T>(PostProcessProfile p, ProfileSnap ps) where T : PostProcessEffectSettings
	{
		EffectSnap es;
		// Effect types never seen on this profile have nothing to undo.
		if (!ps.Effects.TryGetValue(typeof(T), out es)) return;
		T eff;
		p.TryGetSettings(out eff);

		if (es.AddedByUs)
		{
			if (eff != null)
			{
				p.RemoveSettings<T>();
				UnityEngine.Object.Destroy(eff);
			}

			// Parameters of added settings need no restore, since the settings themselves are
			// gone.
			es.AddedByUs = false;
			return;
		}

		// Without Existed no original on/off state was recorded, so nothing is written back.
		if (eff == null || !es.Existed) return;
		if (es.Forced)
		{
			es.Forced = false;
			eff.active = es.Active;
			eff.enabled.overrideState = es.EnabledOverride;
			eff.enabled.value = es.EnabledValue;
		}

		// Every saved param we overrode is put back, once, to exactly what it was before we got here.
		if (!es.Tweaked) return;
		es.Tweaked = false;
		// Type tests pick the same parameter list and keys that ApplyProfile used for this effect.
		// AutoExposure and DepthOfField match none of them, and their Tweaked flag is never set.
		if (eff is Bloom blm)
		{
			RestF(es, "intensity", blm.intensity);
			RestF(es, "threshold", blm.threshold);
			RestF(es, "softKnee", blm.softKnee);
			RestF(es, "diffusion", blm.diffusion);
			RestF(es, "anamorphic", blm.anamorphicRatio);
			RestB(es, "fast", blm.fastMode);
		}
		else if (eff is AmbientOcclusion ao)
		{
			RestF(es, "intensity", ao.intensity);
			RestF(es, "radius", ao.radius);
			RestB(es, "ambientOnly", ao.ambientOnly);
			RestE(es, "quality", ao.quality);
		}
		else if (eff is ColorGrading cg)
		{
			RestF(es, "postExposure", cg.postExposure);
			RestF(es, "contrast", cg.contrast);
			RestF(es, "saturation", cg.saturation);
			RestF(es, "temperature", cg.temperature);
			RestF(es, "tint", cg.tint);
		}
		else if (eff is Vignette vig)
		{
			RestF(es, "intensity", vig.intensity);
			RestF(es, "smoothness", vig.smoothness);
		}
		else if (eff is ChromaticAberration ca)
		{
			RestF(es, "intensity", ca.intensity);
			RestB(es, "fast", ca.fastMode);
		}
		else if (eff is MotionBlur mb)
		{
			RestF(es, "shutter", mb.shutterAngle);
			RestI(es, "samples", mb.sampleCount);
		}
		else if (eff is Grain grn)
		{
			RestF(es, "intensity", grn.intensity);
			RestF(es, "size", grn.size);
			RestB(es, "colored", grn.colored);
		}
		else if (eff is ScreenSpaceReflections ssr) RestE(es, "preset", ssr.preset);
	}

	// Reused across scene changes so the transient list doesn't alloc each time.
	private readonly List<int> _tmpDead = new List<int>(4);

	// ---- Layer anti-aliasing state --------------------------------------
	private sealed class LayerSnap
	{
		/// <summary>
		/// Original AA mode and per-method settings of one PostProcessLayer, taken when
		/// ApplyLayerAa first meets the layer.
		/// </summary>
		public PostProcessLayer.Antialiasing Mode;
		public float TaaSharp, TaaJitter, TaaStat, TaaMotion;
		public SubpixelMorphologicalAntialiasing.Quality Smaa;
		public bool FxaaFast, FxaaKeepAlpha;
		/// <summary>
		/// True while the layer holds values written by ApplyLayerAa. Both restore paths clear it
		/// after writing the snapshot back.
		/// </summary>
		public bool Applied;
	}

	/// <summary>
	/// Keyed by layer instance ID and cleared on every scene change. A layer that survives a scene
	/// switch is snapshotted again, with whatever it then holds, on the next apply.
	/// </summary>
	private readonly Dictionary<int, LayerSnap> _layers = new Dictionary<int, LayerSnap>();
}
