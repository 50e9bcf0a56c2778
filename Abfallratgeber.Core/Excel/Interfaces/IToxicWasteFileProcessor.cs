/*
 * Adds nothing to ISourceFileProcessor; it gives the toxic waste processor its own type.
 */
namespace Abfallratgeber.Excel.Interfaces
{
    public interface IToxicWasteFileProcessor : ISourceFileProcessor
    {
    }
}
