/*
 * Drives the menu and overlay as a player would: Click, Set and Press each hand the input to the
 * engine and run one frame so the plugin reacts before the assertions. Opening the menu freezes
 * the game, rows of each kind are edited, saved, reloaded and reset, and closing gives the game
 * its state back.
 */
using System.IO;
using System.Linq;
using ECM.Components;
using UngodlyGFX;
using UnityEngine;
using Xunit;

public class MenuTests : HostTest
{
    private static void Click(string text) { Engine.Click(text); Frames(); }
    private static void Set(string row, string value) { Engine.Set(row, value); Frames(); }
    private static void Press(KeyCode key) { Engine.Press(key); Frames(); }

    [Fact]
    public void The_menu_freezes_the_game_edits_every_kind_of_row_and_gives_the_game_back()
    {
        Load();
        Press(KeyCode.F10);
        Assert.True(Plugin.Director.Menu.IsOpen);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal((0f, 0f), (Find<MouseLook>().lateralSensitivity, Find<MouseLook>().verticalSensitivity));
        Assert.True(Find<WallMouseLook>().pause);
        Assert.True(Find<LockMouse>().unlockMouse);
        Assert.Equal((CursorLockMode.None, true), (Cursor.lockState, Cursor.visible));

        Click("Verbose Logging");
        Set("Reconcile Seconds", "5");
        // A key row waits for the next key: F7 becomes the overlay key, while Escape on the menu
        // key row cancels and keeps F10.
        Click("Overlay Key");
        Assert.Contains("…press any key (Esc = cancel)…", Drawn("button"));
        Press(KeyCode.F7);
        Click("Menu Key");
        Press(KeyCode.Escape);
        Assert.Equal((true, 5f, KeyCode.F7, KeyCode.F10), (Cfg.VerboseLogging.Value, Cfg.ReconcileSeconds.Value, Cfg.OverlayKey.Value, Cfg.MenuKey.Value));

        Click("Display");
        Click("Render Scale Enable");
        Set("Render Scale Filter", "Point");
        Click("UI");
        Set("Ui Exclude Canvases", "menu");
        Assert.Equal((true, ScaleFilter.Point, "menu"), (Cfg.RenderScaleEnable.Value, Cfg.RenderScaleFilter.Value, Cfg.UiExcludeCanvases.Value));

        Click("Save to disk");
        Assert.Contains("UiExcludeCanvases = menu\n", File.ReadAllText(CfgPath));
        // The saved file is edited outside the menu, so Reload file must bring HudOpacity 0.5 in
        // from disk.
        File.WriteAllText(CfgPath, File.ReadAllText(CfgPath).Replace("HudOpacity = 1", "HudOpacity = 0.5"));
        Click("Reload file");
        Assert.Equal(0.5f, Cfg.HudOpacity.Value);

        // Reset this tab, used on the UI tab, returns only the UI entries, so RenderScaleEnable
        // from the Display tab stays true until Reset ALL.
        Click("Reset this tab");
        Assert.Equal(("", 1f, true), (Cfg.UiExcludeCanvases.Value, Cfg.HudOpacity.Value, Cfg.RenderScaleEnable.Value));
        Click("Reset ALL");
        Assert.Equal((false, 2f, KeyCode.F9, false), (Cfg.VerboseLogging.Value, Cfg.ReconcileSeconds.Value, Cfg.OverlayKey.Value, Cfg.RenderScaleEnable.Value));

        Click("Close");
        Assert.False(Plugin.Director.Menu.IsOpen);
        Assert.Empty(Engine.Drawn);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal((2f, 2f), (Find<MouseLook>().lateralSensitivity, Find<MouseLook>().verticalSensitivity));
        Assert.False(Find<WallMouseLook>().pause);
        Assert.False(Find<LockMouse>().unlockMouse);
        Assert.Equal((CursorLockMode.Locked, false), (Cursor.lockState, Cursor.visible));
    }

    [Fact]
    public void Closing_the_menu_restores_the_time_scale_only_if_opening_it_paused_the_game()
    {
        Load();
        Press(KeyCode.F10);
        Click("Pause While Menu Open");
        Press(KeyCode.F10);
        Assert.Equal(1f, Time.timeScale);

        // The game pauses itself; a pause switched on while the menu is open leaves it paused.
        Time.timeScale = 0f;
        Press(KeyCode.F10);
        Click("Pause While Menu Open");
        Press(KeyCode.F10);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void The_overlay_shows_fps_and_what_is_enforced_in_its_corner()
    {
        Load();
        Cfg.FovOverride.Value = true;
        Cfg.RenderScaleEnable.Value = true;
        Cfg.RenderScale.Value = 0.5f;
        Cfg.BloomMode.Value = FxMode.ForceOff;
        Press(KeyCode.F9);
        // After 60 frames the panel reads 60 FPS and 1000 / 60 ≈ 16.7 ms, and the render line
        // shows 960x540 as 50% of 1920x1080.
        Frames(60);

        Assert.True(Cfg.OverlayEnable.Value);
        DrawnControl panel = Engine.Drawn.Last();
        Assert.Equal("FPS 60   16.7 ms\n1920x1080  <- render 960x540 (50%)\nVSync 1   Cap off\nAF x16   Shadows 150m   AA GameDefault\nFOV 105  ·  Bloom off", panel.Text);
        // The default corner puts the panel in the top-left quarter of the 1920×1080 screen, and
        // BottomRight below moves it to the opposite quarter.
        Assert.True(panel.At.Value.x < 960 && panel.At.Value.y < 540);

        Cfg.OverlayPosition.Value = OverlayCorner.BottomRight;
        Cfg.MasterEnable.Value = false;
        Frames(61);
        panel = Engine.Drawn.Last();
        // With master off the AF field reads off and the FOV and bloom line gives way to the
        // master-off notice, while VSync, cap, shadows and AA are still reported.
        Assert.EndsWith("\nVSync 1   Cap off\nAF off   Shadows 150m   AA GameDefault\n[ MASTER OFF — game defaults ]", panel.Text);
        Assert.True(panel.At.Value.x > 960 && panel.At.Value.y > 540);

        Press(KeyCode.F9);
        Assert.False(Cfg.OverlayEnable.Value);
        Assert.Empty(Engine.Drawn);
    }

    [Fact]
    public void Verbose_logging_narrates_applies_only_while_on()
    {
        Load();
        Cfg.VerboseLogging.Value = true;
        Frames();
        // With verbose logging on, the apply triggered by the setting change is logged with that
        // setting's name.
        Assert.Contains(Log, l => l.EndsWith("Apply (setting:VerboseLogging)"));

        Cfg.VerboseLogging.Value = false;
        Frames();
        int lines = Log.Count;
        Cfg.FpsCap.Value = 60;
        Frames(300);
        // With logging off, a setting change and 300 frames add no line to the log at all.
        Assert.Equal(lines, Log.Count);
    }
}
