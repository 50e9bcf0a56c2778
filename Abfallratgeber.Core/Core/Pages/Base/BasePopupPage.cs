using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;

namespace Abfallratgeber.Core.Pages.Base
{
	public class BasePopupPage : PopupPage
	{
		/// <summary>
		/// Tapping outside the popup closes it with animation.
		/// </summary>
		protected override bool OnBackgroundClicked()
		{
			Navigation.PopPopupAsync(true);
			// Already popped here, so the plugin must not pop it again.
			return false;
		}
	}
}
