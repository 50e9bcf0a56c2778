using System;
using Abfallratgeber.Core.Pages.Base;
using Abfallratgeber.Extensions;
using Abfallratgeber.Models;
using Abfallratgeber.Services;
using Abfallratgeber.ViewModels;
using Autofac;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Abfallratgeber.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddressDetailsPage : BasePage<AddressDetailsViewModel>
    {
        public AddressDetailsPage()
        {
            InitializeComponent();

            // Completing each entry advances focus in postal code, street, house number order.
            PostalCodeEntry.Completed += OnPostalCodeEntryCompleted;
            StreetNameEntry.Completed += OnStreetNameEntryCompleted;
            HouseNumberEntry.Completed += OnHouseNumberEntryCompleted;
        }

        private void OnHouseNumberEntryCompleted(object sender, EventArgs e)
        {
            // The house number is the last field, so completing it only dismisses the keyboard.
            ViewModel?.KeyboardHelperService?.HideKeyboard();
        }

        private void OnStreetNameEntryCompleted(object sender, EventArgs e)
        {
            // On iOS the keyboard is hidden before focus moves on to the house number.
            if (Device.RuntimePlatform == Device.iOS)
            {
                ViewModel?.KeyboardHelperService?.HideKeyboard();
            }

            HouseNumberEntry.Focus();
        }

        private void OnPostalCodeEntryCompleted(object sender, EventArgs e)
        {
            StreetNameEntry.Focus();
        }

        private async void BackButton_OnClicked(object sender, EventArgs e)
        {
            var navigationService = IoC.Container.Resolve<INavigationService>();
            await navigationService.NavigateBack();
        }

        private async void ReminderActionButton_OnClicked(object sender, System.EventArgs e)
        {
            var senderButton = (Button)sender;
            var reminder = senderButton.CommandParameter as UserReminderDisplayModel;
            // IndexOf returns -1 when the reminder is not in the list, which shifts the popup up
            // by 70.
            var index = ViewModel.Reminders.IndexOf(reminder);

            var (x, y) = senderButton.GetScreenCoordinates();

            // The popup's anchor is the button's right edge and bottom; the vertical offset adds
            // 70 per preceding reminder and subtracts the scroll position, so for index 2, y 300,
            // height 40 and ScrollY 100 it becomes 300 + 140 + 40 - 100 = 380.
            PopupPage popupPage = new EditDeletePopupActionsPage(x + senderButton.Width, y + 70 * index + senderButton.Height - ScrollView.ScrollY, true)
            {
                BackgroundColor = Color.Transparent,
                EditAction = () =>
                {
                    ViewModel.EditReminder(reminder);
                },
                DeleteAction = () =>
                {
                    ViewModel.DeleteReminder(reminder);
                }
            };

            await Navigation.PushPopupAsync(popupPage);
        }
    }
}
