/*
 * BepInEx entry point that binds settings, applies Harmony patches and creates a persistent hidden
 * director object when loaded. Changes or reloads of the config file are forwarded to that
 * director as apply requests tagged with a reason string, and unloading removes this plugin's
 * patches.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;

namespace UngodlyGFX
{
    [BepInPlugin(GUID, NAME, VERSION)]
    // Process-guard: the plugin does nothing outside the game process.
    [BepInProcess("LornsLure.exe")]
    public class Plugin : BaseUnityPlugin
    {
        public const string GUID    = "jalvarix.lornslure.ungodlygfx";
        public const string NAME    = "UngodlyGFX (Lorn's Lure)";
        public const string VERSION = "1.0.2";

        internal static Plugin Instance;
        internal static ManualLogSource Log;
        internal static Harmony HarmonyInst;
        internal static GfxDirector Director;

        void Awake()
        {
            Instance = this;
            Log      = Logger;
            Cfg.Bind(Config);

            // A patching failure is logged and swallowed, so the director below is still created.
            try
            {
                HarmonyInst = new Harmony(GUID);
                Patches.ApplyAll(HarmonyInst);
            }
            catch (System.Exception e)
            {
                Log.LogError("Harmony patching failed (plugin continues in watchdog-only mode): " + e);
            }

            var go = new GameObject("UngodlyGFX_Director");
            // Keeps the director alive across scene loads; the hide flags also keep it out of the
            // hierarchy and unsaved.
            DontDestroyOnLoad(go);
            go.hideFlags = HideFlags.HideAndDontSave;
            Director = go.AddComponent<GfxDirector>();

            // Subscribed only after Director exists, though the handlers still null-check it.
            Config.SettingChanged += OnSettingChanged;
            Config.ConfigReloaded += OnConfigReloaded;

            Log.LogInfo(NAME + " v" + VERSION
                + " loaded. Menu key: " + Cfg.MenuKey.Value
                + "  |  Overlay key: " + Cfg.OverlayKey.Value
                + "  |  by JalvaRix (MelvaTec)");
        }

        void OnSettingChanged(object sender, SettingChangedEventArgs e)
        {
            // The reason string carries the changed setting's key.
            if (Director != null) Director.RequestApply("setting:" + e.ChangedSetting.Definition.Key, false);
        }

        void OnConfigReloaded(object sender, System.EventArgs e)
        {
            if (Director != null) Director.RequestApply("config-reloaded", false);
        }

        void OnDestroy()
        {
            // Unpatch errors during teardown are ignored.
            try { if (HarmonyInst != null) HarmonyInst.UnpatchSelf(); } catch { }
        }
    }
}
