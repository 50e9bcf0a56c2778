namespace Abfallratgeber.Models.Enums
{
    /// <summary>The importers name the same pickup rhythms differently; each pair is one value.</summary>
    public enum DayCodeEnum
    {
        None,
        BiWeekly,
        EveryFourWeek,
        Weekly,
        TwiceInWeek,
        ThreeTimesInWeek,
        Undefined,
        Woe_14 = None,
        Woe_Woe = BiWeekly,
        D14 = BiWeekly,
        Woe_4malW = EveryFourWeek,
        OneWeekly = Weekly,
        TwoWeekly = TwiceInWeek,
        ThreeWeekly = ThreeTimesInWeek
    }
}
