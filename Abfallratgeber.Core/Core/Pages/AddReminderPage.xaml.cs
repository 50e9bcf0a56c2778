/*
 * Code-behind for a page that sets up a reminder. Two sliders pick the hour of day and how many
 * days ahead, then update a label and pass the value to the view model. Two dropdown buttons open
 * a popup placed at the button's height and write the chosen ID and text back to the view model.
 * The back button navigates through a service resolved from the container.
 */
using System;
using Abfallratgeber.Core.Pages.Base;
using Abfallratgeber.Extensions;
using Abfallratgeber.ValueConverters;
using Abfallratgeber.ViewModels;
using Autofac;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Abfallratgeber.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddReminderPage : BasePage<AddReminderPageViewModel>
    {
        public AddReminderPage()
        {
            InitializeComponent();
        }

        private async void BackButton_OnClicked(object sender, EventArgs e)
        {
            await IoC.Container.Resolve<Services.INavigationService>().NavigateBack();
        }

        private void TimeSlider_OnValueChanged(object sender, ValueChangedEventArgs e)
        {
            var value = (int)e.NewValue;
            // The slider value becomes the hour, so it must stay within 0–23. The date exists only
            // for formatting: 7 gives "07:00".
            var date = new DateTime(1, 1, 1, value, 0, 0);

            TimeLabel.Text = date.ToString("HH:mm");
            ViewModel.SetReminderHour(value, false);
        }

        private void DaySlider_OnValueChanged(object sender, ValueChangedEventArgs e)
        {
            var value = (int)e.NewValue;
            // This builds the German plural. 0 gives "am gleichen Tag", 1 gives "1 Tag vorher" and
            // 3 gives "3 Tage vorher".
            var suffix = value == 1 ? "" : "e";

            DayLabel.Text = value == 0 ? $"am gleichen Tag" : $"{value} Tag{suffix} vorher";
            ViewModel.SetReminderDays(value, false);
        }

        private async void AddressDropdown_OnClicked(object sender, EventArgs e)
        {
            // Item2 is the button's vertical screen position, so the list opens level with it. The
            // x offset is fixed at 0.
            var yCoords = ((VisualElement)sender).GetScreenCoordinates().Item2;
            var popupPage = new DropdownPopupPage(ViewModel.AddressDropDownList, 0, yCoords)
            {
                BackgroundColor = Color.Transparent,
                ItemSelected = value =>
                {
                    // The view model update runs on the main thread, so bound controls change
                    // there.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ViewModel.UserAddressId = value.ID;
                        ViewModel.Address = value.Text;
                    });
                }
            };
            await Navigation.PushPopupAsync(popupPage);
        }

        private async void WasteTypeDropdown_OnClicked(object sender, EventArgs e)
        {
            var yCoords = ((VisualElement)sender).GetScreenCoordinates().Item2;
            var popupPage = new DropdownPopupPage(ViewModel.WasteTypeDropDownList, 0, yCoords)
            {
                BackgroundColor = Color.Transparent,
                ItemSelected = value =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // The ID and display text are set together, so the view model stays
                        // consistent with the label.
                        ViewModel.WasteTypeId = value.ID;
                        ViewModel.WasteType = value.Text;
                    });
                }
            };
            await Navigation.PushPopupAsync(popupPage);
        }
    }
}
