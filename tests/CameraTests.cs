/*
 * Checks the image chain on the default camera by reading what each frame recorded there: the
 * render size and the ordered blits with their filter, shader and float values. Each test boots
 * through Load, changes config values directly or through the menu, and runs frames before
 * asserting.
 */
using System.Linq;
using UngodlyGFX;
using UnityEngine;
using Xunit;

public class CameraTests : HostTest
{
    /// <summary>
    /// Looked up in Engine.Rendered on every access, so each assertion sees the entry as it stands
    /// after the latest frames.
    /// </summary>
    private static CameraFrame Rendered { get { return Engine.Rendered[DefaultCam]; } }

    [Fact]
    public void Render_scale_renders_the_world_scaled_and_presents_it_with_the_chosen_filter()
    {
        Load();
        Cfg.RenderScaleEnable.Value = true;
        Cfg.RenderScale.Value = 0.5f;
        Cfg.RenderScaleFilter.Value = ScaleFilter.Point;
        Frames(2);

        // At scale 0.5 the 1920×1080 screen renders at 960×540, and the final blit presents that
        // buffer to the screen with the chosen Point filter.
        Assert.Equal(new Vector2Int(960, 540), Rendered.Size);
        Blit last = Rendered.Blits.Last();
        Assert.Equal(("screen", FilterMode.Point, new Vector2Int(960, 540)), (last.To, last.Filter, last.From));

        // The sharpen pass is added after it; the scaler is re-appended to stay last.
        Cfg.SharpenEnable.Value = true;
        Frames(2);
        // AccessTools.all lets reflection find private OnRenderImage methods too, so the array
        // holds each image-effect component in GetComponents order, with the final pass last.
        MonoBehaviour[] chain = DefaultCam.GetComponents<MonoBehaviour>().Where(b => b.GetType().GetMethod("OnRenderImage", HarmonyLib.AccessTools.all) != null).ToArray();
        Assert.IsType<UngodlySharpen>(chain[chain.Length - 2]);
        Assert.IsType<SuperSampler>(chain.Last());
        Assert.Equal(new Vector2Int(960, 540), Rendered.Size);
        Assert.Equal("screen", Rendered.Blits.Last().To);

        Cfg.RenderScaleEnable.Value = false;
        Frames(2);
        // Switching render scale off removes the SuperSampler component rather than leaving it
        // idle.
        Assert.Null(DefaultCam.GetComponent<SuperSampler>());
        Assert.Equal(new Vector2Int(1920, 1080), Rendered.Size);
    }

    [Theory]
    [InlineData(false, 1920, 0.5f, "1920 × 1080")]
    [InlineData(true, 1920, 1.003f, "1920 × 1080")]
    [InlineData(true, 40, 0.25f, "16 × 270")]
    public void The_menu_reports_the_size_the_world_really_renders_at(bool master, int screenWidth, float scale, string reported)
    {
        // Master off leaves the full 1920×1080, and a scale just above 1 still gives 1920. A
        // 40-pixel-wide screen at 0.25 reports a width of 16 rather than 10, with a height of 1080
        // × 0.25 = 270.
        Load();
        Screen.width = screenWidth;
        Cfg.RenderScaleEnable.Value = true;
        Cfg.RenderScale.Value = scale;
        Cfg.MasterEnable.Value = master;
        Plugin.Director.Menu.Toggle();
        Engine.Click("Display");
        Frames(2);

        Assert.Contains(Drawn("label"), l => l.StartsWith("World renders at  " + reported + "   →"));
        string rendered = Rendered.Size.x + " × " + Rendered.Size.y;
        Assert.Equal(reported, rendered);
    }

    [Fact]
    public void Sharpen_runs_the_games_shader_with_the_configured_values()
    {
        Load();
        Cfg.SharpenEnable.Value = true;
        Cfg.SharpenAmount.Value = 3f;
        Cfg.SharpenContrast.Value = 1.5f;
        Frames(2);

        Blit sharpen = Rendered.Blits.Last();
        Assert.Equal(("Hidden/YassifySharpening", "screen"), (sharpen.Shader, sharpen.To));
        // _Sharpen and _Contrast carry the configured 3 and 1.5, while _Intensity 1 and _Grain 0
        // are set even though no entry here changes them.
        Assert.Equal((3f, 1f, 1.5f, 0f), (sharpen.Floats["_Sharpen"], sharpen.Floats["_Intensity"], sharpen.Floats["_Contrast"], sharpen.Floats["_Grain"]));
    }

    [Fact]
    public void Sharpen_without_the_shader_warns_once_and_passes_frames_through()
    {
        Load();
        Engine.ShippedShaders.Remove(Game.SharpenShader);
        Cfg.SharpenEnable.Value = true;
        Frames(3);
        Cfg.SharpenEnable.Value = false;
        Frames();
        Cfg.SharpenEnable.Value = true;
        Frames(2);

        Assert.Single(Log, l => l.Contains("shader not found"));
        Assert.DoesNotContain(Rendered.Blits, b => b.Shader == Game.SharpenShader);
        Assert.Equal(Game.GlitchShader, Rendered.Blits.Last().Shader);
    }

    [Fact]
    public void The_glitch_pass_is_replaced_by_a_plain_copy_while_disabled()
    {
        Load();
        Assert.Equal(Game.GlitchShader, Rendered.Blits.Single().Shader);

        Cfg.DisableGlitchFx.Value = true;
        Frames();
        Assert.Null(Rendered.Blits.Single().Shader);
        Assert.Equal("screen", Rendered.Blits.Single().To);
    }
}
