/*
 * Contract exposing the selected address, reminder and waste entry as read-write properties.
 */
using Abfallratgeber.Models;

namespace Abfallratgeber.Managers
{
	public interface IAppStateManager
	{
        UserAddress SelectedAddress { get; set; }
		UserReminder SelectedReminder { get; set; }

        WasteAbc SelectedWasteAbc { get; set; }
	}
}
