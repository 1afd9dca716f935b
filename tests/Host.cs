// The host's part for the tests, as example/ does it: a fresh engine and game, the plugin loaded
// as BepInEx's chainloader loads it (config folder in a temporary directory), frames run one at a time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BepInEx;
using BepInEx.Logging;
using UngodlyGFX;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The plugin's statics (Plugin, Cfg, Harmony patches) make the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class HostTest : IDisposable
{
    protected readonly string Dir = Directory.CreateTempSubdirectory().FullName;
    protected readonly List<string> Log = new List<string>();
    protected string CfgPath { get { return Path.Combine(Dir, Plugin.GUID + ".cfg"); } }

    protected HostTest() { ManualLogSource.Logged += Log.Add; }

    public void Dispose()
    {
        Engine.Quit();
        ManualLogSource.Logged -= Log.Add;
        Directory.Delete(Dir, true);
    }

    /// <summary>Boots the game, loads the plugin and the first scene (with what the test adds to it), and runs the first frame.</summary>
    protected void Load(string cfgFile = null, Action<string> alsoInScene = null)
    {
        Game.Boot();
        Engine.SceneBuilder += alsoInScene;
        Paths.ConfigPath = Dir;
        if (cfgFile != null) File.WriteAllText(CfgPath, cfgFile);
        var manager = new GameObject("BepInEx_Manager");
        UnityEngine.Object.DontDestroyOnLoad(manager);
        manager.AddComponent<Plugin>();
        SceneManager.LoadScene(Game.FirstScene);
        Engine.Frame();
    }

    protected static void Frames(int n = 1) { for (int i = 0; i < n; i++) Engine.Frame(); }

    protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    protected static T Find<T>(string name) where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T>().Single(o => o.name == name); }

    protected static Camera DefaultCam { get { return Find<Camera>("Default Camera"); } }
    protected static Camera ClimbCam { get { return Find<Camera>("Climbing Camera"); } }

    /// <summary>The texts of the controls the last frame drew.</summary>
    protected static List<string> Drawn(string kind) { return Engine.Drawn.Where(d => d.Kind == kind).Select(d => d.Text).ToList(); }
}
