/*
 * Holds the selected address, reminder and waste entry as plain settable properties that raise no
 * change notification.
 */
using Abfallratgeber.Models;

namespace Abfallratgeber.Managers
{
	public class AppStateManager : IAppStateManager
	{
        public UserAddress SelectedAddress {get; set;
        }

        public UserReminder SelectedReminder { get; set; }

        public WasteAbc SelectedWasteAbc { get; set; }

   }
}
