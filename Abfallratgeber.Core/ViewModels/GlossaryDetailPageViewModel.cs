/*
 * Shows the waste ABC entry selected in the app state. A link is opened only when its text is not
 * blank.
 */
using System;
using Abfallratgeber.Managers;
using Abfallratgeber.Models;
using Xamarin.Forms;

namespace Abfallratgeber.ViewModels
{
    /// <summary>One waste ABC entry; its links open in the system browser.</summary>
    public class GlossaryDetailPageViewModel : BaseViewModel
    {
        public GlossaryDetailPageViewModel(IAppStateManager appStateManager)
        {
            // Read once in the constructor, so SelectedWasteAbc must be set before this view model
            // is created.
            WasteType = appStateManager.SelectedWasteAbc;
            LinkPressed = new Command<string>(link =>
            {
                if (!string.IsNullOrWhiteSpace(link))
                    Device.OpenUri(new Uri(link));
            });
        }

        public WasteAbc WasteType { get; }

        public Command<string> LinkPressed { get; }
    }
}
