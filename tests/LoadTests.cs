/*
 * Checks plugin startup and shutdown: every Cfg field is bound, Harmony patches are counted by
 * owner, a missing patch target is tolerated, and the config file is read, clamped, saved with its
 * descriptions and reloaded.
 */
using System.IO;
using System.Linq;
using HarmonyLib;
using UngodlyGFX;
using UnityEngine;
using Xunit;

public class LoadTests : HostTest
{
    /// <summary>
    /// Counts only methods whose patch info lists this plugin's GUID among the owners, so patches
    /// from other Harmony instances are not counted.
    /// </summary>
    private static int OwnPatches()
    {
        return Harmony.GetAllPatchedMethods().Count(m => Harmony.GetPatchInfo(m).Owners.Contains(Plugin.GUID));
    }

    [Fact]
    public void Load_binds_every_setting_patches_the_game_and_creates_the_director()
    {
        Load();

        Assert.Equal(typeof(Cfg).GetFields().Length, Plugin.Instance.Config.Keys.Count);
        // 29 option setters, SettingsLoader.Start, both camera switches and the glitch pass.
        Assert.Equal(33, OwnPatches());
        Assert.Contains(Log, l => l.Contains("Harmony: 33 patches applied."));
        Assert.NotNull(Plugin.Director.Menu);
        Assert.NotNull(Plugin.Director.Overlay);
        Assert.Contains(Log, l => l.Contains("loaded. Menu key: F10  |  Overlay key: F9"));
    }

    [Fact]
    public void A_missing_patch_target_is_counted_and_skipped()
    {
        Load();
        // MethodInfo.Invoke writes the ref counters back into args. A method that GameOptions
        // lacks leaves the applied count at 0 and raises the missing count to 1.
        var args = new object[] { Plugin.HarmonyInst, typeof(GameOptions), "SetGFXRemovedOption", "GameOptionsSetterPostfix", 0, 0 };
        typeof(UngodlyGFX.Patches).GetMethod("TryPatch", AccessTools.all).Invoke(null, args);

        Assert.Equal(0, args[4]);
        Assert.Equal(1, args[5]);
        Assert.Contains(Log, l => l.Contains("Patch target missing: GameOptions.SetGFXRemovedOption"));
    }

    [Fact]
    public void Unload_removes_the_plugins_patches()
    {
        Load();
        Engine.Quit();

        Assert.Equal(0, OwnPatches());
    }

    [Fact]
    public void Config_file_values_are_in_force_clamped_saved_documented_and_reloaded()
    {
        // ShadowCascades -3 lies below the range, so it is clamped to 0, which is both written to
        // the engine and saved.
        Load("[2. Display]\nFpsCap = 72\n\n[3. Quality]\nShadowsOverride = true\nShadowCascades = -3\n");

        Assert.Equal(72, Application.targetFrameRate);
        Assert.Equal(0, QualitySettings.shadowCascades);

        Plugin.Instance.Config.Save();
        string saved = File.ReadAllText(CfgPath);
        Assert.Contains("[2. Display]\n\n## Framerate cap override.", saved);
        Assert.Contains("# Setting type: Int32\n# Default value: 0\n# Acceptable value range: From 0 to 1000\nFpsCap = 72\n", saved);
        Assert.Contains("# Acceptable values: Disable, HardOnly, All\nShadowMode = All\n", saved);
        Assert.Contains("ShadowCascades = 0\n", saved);

        // The file is edited on disk and reloaded, and one frame then applies the new cap.
        File.WriteAllText(CfgPath, saved.Replace("FpsCap = 72", "FpsCap = 30"));
        Plugin.Instance.Config.Reload();
        Frames();

        Assert.Equal(30, Cfg.FpsCap.Value);
        Assert.Equal(30, Application.targetFrameRate);
    }
}
