/*
 * Adds nothing to ISourceFileProcessor; it gives the HTML processor its own type.
 */
namespace Abfallratgeber.Excel.Interfaces
{
    public interface IHtmlFileProcessor : ISourceFileProcessor
    {
    }
}
