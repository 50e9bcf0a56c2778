/*
 * Adds nothing to ISourceFileProcessor; it gives the TrashbagPoS processor its own type.
 */
namespace Abfallratgeber.Excel.Interfaces
{
    public interface ITrashbagPoSFileProcessor : ISourceFileProcessor
    {
    }
}
