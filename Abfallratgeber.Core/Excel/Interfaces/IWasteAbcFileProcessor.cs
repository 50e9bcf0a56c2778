/*
 * Adds nothing to ISourceFileProcessor; it gives the waste ABC processor its own type.
 */
namespace Abfallratgeber.Excel.Interfaces
{
    public interface IWasteAbcFileProcessor : ISourceFileProcessor
    {
    }
}
