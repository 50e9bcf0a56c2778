/*
 * Adds nothing to ISourceFileProcessor; it gives the depot PoS processor its own type.
 */
namespace Abfallratgeber.Excel.Interfaces
{
    public interface IDepotPoSFileProcessor : ISourceFileProcessor
    {
    }
}
