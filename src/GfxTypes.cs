/*
 * Declares the enum choices behind the graphics settings: a three-state override, anti-aliasing
 * and SMAA quality, upscale filtering, shadow, skinning, ambient-occlusion and reflection quality
 * levels, and the status overlay's screen corner.
 */
namespace UngodlyGFX
{
    // 3-way toggle: leave game default / force on / force off.
    public enum FxMode { GameDefault, ForceOn, ForceOff }

    public enum AaChoice { GameDefault, Off, FXAA, SMAA, TAA }
    public enum SmaaQualityChoice { Low, Medium, High }
    public enum ScaleFilter { Bilinear, Point }          // Point (nearest) keeps pixel art crisp

    public enum ShadowResChoice { Low, Medium, High, VeryHigh }
    public enum ShadowModeChoice { Disable, HardOnly, All }
    public enum ShadowProjChoice { CloseFit, StableFit }
    public enum SkinWeightsChoice { OneBone, TwoBones, FourBones, Unlimited }

    public enum AoQualityChoice { Lowest, Low, Medium, High, Ultra }
    public enum AmplifySamplesChoice { Low, Medium, High, VeryHigh }

    public enum SsrPresetChoice { Lower, Low, Medium, High, Higher, Ultra, Overkill }
    public enum SssaoQualityChoice { Low, Medium, High, Ultrahigh }
    /// <summary>
    /// StatusOverlay splits this into two flags, right edge or not and bottom edge or not, to place
    /// its panel.
    /// </summary>
    public enum OverlayCorner { TopLeft, TopRight, BottomLeft, BottomRight }
}
