/*
 * A marker type for the address code processor. SyncDataService rebuilds calendars after this
 * processor runs.
 */
namespace Abfallratgeber.Excel.Interfaces
{
    public interface IAddressCodeFileProcessor : ISourceFileProcessor
    {
    }
}
