/*
 * Backs a calendar page of waste pickups: the back button returns through a navigation service
 * resolved from the container, and picking a date opens a popup of that day's waste types.
 */
using System;
using System.Linq;
using Abfallratgeber.Core.Pages.Base;
using Abfallratgeber.ViewModels;
using Abfallratgeber.Services;
using Autofac;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Abfallratgeber.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WasteCalendarPage : BasePage<WasteCalendarViewModel>
    {
        public WasteCalendarPage()
        {
            InitializeComponent();
        }

        private async void BackButton_OnClicked(object sender, EventArgs e)
        {
            await IoC.Container.Resolve<INavigationService>().NavigateBack();
        }

        private async void CalendarView_DateSelected(object sender, DateTime e)
        {
            // Finds the sheet whose first-of-month has the date's month and year, then keeps its
            // pickup days with the same month and day; if no sheet matches, types stays null.
            var types = ViewModel.CalendarSheets.FirstOrDefault(item => item.FirstOfMonth.Month == e.Month && item.FirstOfMonth.Year == e.Year)?.PickupDays
                .Where(item => item.PickUpDate.Month == e.Month && item.PickUpDate.Day == e.Day).Select(item => item.WasteTypeDetails).ToList();
            // A null or empty list opens no popup.
            if (types?.Count > 0)
                await Navigation.PushPopupAsync(new WasteTypesPopupPage(e.ToString("dd.MM.yyyy"), types));
        }
    }
}
