/*
 * Installs Harmony hooks on the game's settings, boot, camera-switch and glitch-effect code so the
 * mod's director re-applies its graphics state whenever the game changes it. ApplyAll is the
 * single entry point. It patches each named GameOptions setter with one shared postfix, then the
 * settings loader's Start, the climbing camera entry points, and a prefix on the glitch effect. It
 * counts successes and failures and logs one summary. The postfix bodies check Plugin.Director and
 * the master switch, and every hook body swallows exceptions so an error never reaches the game's
 * own call.
 */
using System;
using HarmonyLib;
using UnityEngine;

namespace UngodlyGFX
{
    internal static class Patches
    {
        // GameOptions setters the settings menu calls; each one triggers a re-apply.
        private static readonly string[] GameOptionsSetters =
        {
            "SetGFXAnisotropicFiltering", "SetGFXShadowDistance", "SetGFXShadowResolution",
            "SetGFXLodBiasScaling", "SetGFXVSync", "SetGFXPixelLightCount", "SetGFXRenderDistance",
            "SetGFXAntiAliasingType", "SetGFXModelQuality", "SetGFXTextureQuality", "SetGFXSkinAnimQuality",
            "SetGFXVegetationQuality", "SetGFXReflectionProbes", "SetGFXMotionBlur", "SetGFXMotionBlurSlider",
            "SetGFXBloom", "SetGFXBloomSlider", "SetGFXChromaticAbberation", "SetGFXVignette",
            "SetGFXAutoExposure", "SetGFXGamma", "SetGFXGain", "SetGFXContrast", "SetGFXSaturation",
            "SetGFXTemperatureSlider", "SetGFXAmbientOcclusion", "SetGFXAmbientOcclusionSlider",
            "SetGFXScreenSpaceReflections", "SetGFXDepthOfField"
        };

        public static void ApplyAll(Harmony h)
        {
            // ok and fail are passed by ref to TryPatch and TryPatchPrefix so one summary covers
            // every hook; a target counts once as fail whether it is missing or Patch throws.
            int ok = 0, fail = 0;
            // One HarmonyMethod is reused for every setter because the postfix takes no parameters
            // and so fits any setter signature.
            var postfix = new HarmonyMethod(typeof(Patches), nameof(GameOptionsSetterPostfix));

            for (int i = 0; i < GameOptionsSetters.Length; i++)
            {
                try
                {
                    // A setter name that is not found yields null and is skipped with a warning;
                    // an exception from Patch is caught per name, so one bad setter does not stop
                    // the loop.
                    var target = AccessTools.Method(typeof(GameOptions), GameOptionsSetters[i]);
                    if (target == null) { fail++; Plugin.Log.LogWarning("Patch target missing: GameOptions." + GameOptionsSetters[i]); continue; }
                    h.Patch(target, postfix: postfix);
                    ok++;
                }
                catch (Exception e) { fail++; Plugin.Log.LogWarning("Patch failed: GameOptions." + GameOptionsSetters[i] + " — " + e.Message); }
            }

            // Best-effort hook into the game's own settings load on boot.
            TryPatch(h, typeof(SettingsLoader), "Start", nameof(SettingsLoaderStartPostfix), ref ok, ref fail);

            // Follow the camera switch between climbing and default camera.
            // Patch-drift tolerant: we hook whichever of the known entry points still exist.
            try
            {
                var t = typeof(ClimbingAbilityV2);
                var pfx = new HarmonyMethod(typeof(Patches), nameof(CameraSwitchPostfix));
                // Lookups use exact parameter lists so the parameterless and Vector3 overloads of
                // ActivateClimbingCamera are told apart; each found method is patched and counted,
                // so this block adds up to three to ok but at most one to fail.
                var m1 = AccessTools.Method(t, "ActivateClimbingCamera", Type.EmptyTypes);
                var m2 = AccessTools.Method(t, "ActivateClimbingCamera", new Type[] { typeof(Vector3) });
                var m3 = AccessTools.Method(t, "ActivateDefaultCamera", Type.EmptyTypes);
                if (m1 != null) { h.Patch(m1, postfix: pfx); ok++; }
                if (m2 != null) { h.Patch(m2, postfix: pfx); ok++; }
                if (m3 != null) { h.Patch(m3, postfix: pfx); ok++; }
                if (m1 == null && m2 == null && m3 == null) { fail++; Plugin.Log.LogWarning("Camera-switch patch targets missing."); }
            }
            catch (Exception e) { fail++; Plugin.Log.LogWarning("Camera-switch patches failed — " + e.Message); }

            // Lets the game's glitch effect be switched off.
            TryPatchPrefix(h, typeof(GlitchImageEffect), "OnRenderImage", nameof(GlitchPrefix), ref ok, ref fail);

            // With every target found the total is 29 setters + 1 loader + 3 camera methods + 1
            // glitch prefix, logged as "34 patches applied."
            Plugin.Log.LogInfo("Harmony: " + ok + " patches applied" + (fail > 0 ? ", " + fail + " skipped (game code drift — watchdog covers them)" : "."));
        }

        /// <summary>
        /// Differs from TryPatchPrefix only in attaching the hook as a postfix; the hook is looked
        /// up by name on Patches, so postfixName must name a static method of this class.
        /// </summary>
        private static void TryPatch(Harmony h, Type t, string method, string postfixName, ref int ok, ref int fail)
        {
            try
            {
                var target = AccessTools.Method(t, method);
                if (target == null) { fail++; Plugin.Log.LogWarning("Patch target missing: " + t.Name + "." + method); return; }
                h.Patch(target, postfix: new HarmonyMethod(typeof(Patches), postfixName));
                ok++;
            }
            catch (Exception e) { fail++; Plugin.Log.LogWarning("Patch failed: " + t.Name + "." + method + " — " + e.Message); }
        }

        private static void TryPatchPrefix(Harmony h, Type t, string method, string prefixName, ref int ok, ref int fail)
        {
            try
            {
                var target = AccessTools.Method(t, method);
                if (target == null) { fail++; Plugin.Log.LogWarning("Patch target missing: " + t.Name + "." + method); return; }
                h.Patch(target, prefix: new HarmonyMethod(typeof(Patches), prefixName));
                ok++;
            }
            catch (Exception e) { fail++; Plugin.Log.LogWarning("Patch failed: " + t.Name + "." + method + " — " + e.Message); }
        }

        // ---------------------------------------------------------------- hook bodies

        private static void GameOptionsSetterPostfix()
        {
            try
            {
                // Runs after every listed setter the settings menu calls.
                if (Plugin.Director != null && Cfg.MasterEnable.Value) Plugin.Director.RequestApply("gameoptions-setter", false);
            }
            catch { }
        }

        private static void SettingsLoaderStartPostfix()
        {
            try
            {
                // Runs after the game's own SettingsLoader.Start, so these calls act once that
                // Start has finished; FOV is pushed only when the override is on.
                if (Plugin.Director == null || !Cfg.MasterEnable.Value) return;
                Plugin.Director.ApplyFramePacing();
                if (Cfg.FovOverride.Value) Plugin.Director.PushFov(Cfg.Fov.Value);
                Plugin.Director.RequestApply("settings-loader", false);
            }
            catch { }
        }

        private static void CameraSwitchPostfix()
        {
            // Shared by all three camera-activation hooks, so the director is notified after
            // either camera becomes active.
            try { if (Plugin.Director != null && Cfg.MasterEnable.Value) Plugin.Director.OnGameplayCameraSwitched(); }
            catch { }
        }

        /// <summary>
        /// Skips the game's glitch effect (plain copy of the frame) while it is disabled
        /// in the config.
        /// </summary>
        private static bool GlitchPrefix(RenderTexture __0, RenderTexture __1)
        {
            try
            {
                // Returning false makes Harmony skip the original OnRenderImage, and the Blit
                // still copies the first argument into the second so the frame passes through
                // unchanged; __0 and __1 bind the original's arguments by position.
                if (Cfg.MasterEnable.Value && Cfg.DisableGlitchFx.Value)
                {
                    Graphics.Blit(__0, __1);
                    return false;
                }
            }
            catch { }
            // Reached when the effect is not disabled or reading the config threw, letting the
            // original effect run.
            return true;
        }
    }
}
