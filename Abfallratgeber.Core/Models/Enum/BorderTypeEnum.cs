namespace Abfallratgeber.Models.Enum
{
    /// <summary>How a waste type is drawn: filled, dashed frame or solid frame; the renderers name them differently.</summary>
    public enum BorderTypeEnum
    {
        FullColoured,
        FrameOnly,
        MiddleColoured,
        Standard = FullColoured,
        Mask = FullColoured,
        Solid = FrameOnly,
        Simple = FrameOnly,
        Dashed = MiddleColoured,
        SimpleRounded = MiddleColoured
    }
}
