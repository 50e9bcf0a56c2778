/*
 * Code-behind for the overview page, with two click handlers for the per-row action buttons of the
 * address and reminder lists. Each handler reads the row's item from the button's CommandParameter
 * and finds its position in the matching ViewModel list. It then opens a transparent edit/delete
 * popup placed beside the button, whose actions call back into the ViewModel for that item.
 */
using System;
using Abfallratgeber.Core.Pages.Base;
using Abfallratgeber.Extensions;
using Abfallratgeber.Models;
using Autofac;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Abfallratgeber.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OverviewPage
	{
		public OverviewPage ()
		{
			InitializeComponent ();
        }

        private async void AddressActionButton_OnClicked(object sender, EventArgs e)
        {
            var button = (Button) sender;
            var address = button.CommandParameter as UserAddress;
            var index = ViewModel.Addresses.IndexOf(address);

            var (x, y) = button.GetScreenCoordinates();

            // The popup sits right of the button, and lower by 70 per row index plus the button
            // height, minus the scroll offset; e.g. y 100, index 2, height 40, ScrollY 30 gives
            // 100+140+40-30 = 250.
            var page = new EditDeletePopupActionsPage(x + button.Width, y + 70 * index + button.Height - ScrollView.ScrollY, true)
            {
                BackgroundColor = Color.Transparent,
                EditAction = () => ViewModel.EditAddress(address),
                DeleteAction = () => ViewModel.DeleteAddress(address)
            };

            await Navigation.PushPopupAsync(page);
        }

        private async void ReminderActionButton_OnClicked(object sender, EventArgs e)
        {
            var button = (Button)sender;
            var reminder = button.CommandParameter as CalendarUpcomingDisplay;
            var index = ViewModel.Reminders.IndexOf(reminder);

            var (x, y) = button.GetScreenCoordinates();

            // Same placement rule as for addresses, using the reminder's index in
            // ViewModel.Reminders.
            var page = new EditDeletePopupActionsPage(x + button.Width, y + 70 * index + button.Height - ScrollView.ScrollY, true)
            {
                BackgroundColor = Color.Transparent,
                EditAction = () => ViewModel.OnEditReminder(reminder),
                DeleteAction = () => ViewModel.OnDeleteReminder(reminder)
            };

            await Navigation.PushPopupAsync(page);
        }
    }
}
