namespace Abfallratgeber.Models.Enums
{
    /// <summary>The importers name the same bin sizes differently; each pair is one value.</summary>
    public enum BinSizeEnum
    {
        None,
        WasteBinUp240L,
        WasteContainer660L,
        WasteContainer1100L,
        Medium,
        All,
        Liter_240 = None,
        Liter_1100 = WasteBinUp240L,
        Large = WasteContainer660L,
        ExtraLarge = WasteContainer1100L
    }
}
