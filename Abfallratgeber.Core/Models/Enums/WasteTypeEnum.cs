namespace Abfallratgeber.Models.Enums
{
    /// <summary>The importers name the same waste types differently; each pair is one value.</summary>
    public enum WasteTypeEnum
    {
        Residual,
        Organic,
        PlasticPackage,
        PaperVolume,
        PaperAssembly,
        AssemblyWood,
        ChristmasTree,
        Restmuell = Residual,
        Bio = Organic,
        Lvp = PlasticPackage,
        Papier = PaperVolume,
        Eco = PaperVolume,
        Altbaeume = PaperAssembly,
        Gruen = AssemblyWood
    }
}
