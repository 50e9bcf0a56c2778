/*
 * Adds nothing to ISourceFileProcessor; it gives the recycling yard processor its own type.
 */
namespace Abfallratgeber.Excel.Interfaces
{
    public interface IRecyclingYardFileProcessor : ISourceFileProcessor
    {
    }
}
