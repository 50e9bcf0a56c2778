/*
 * Reloads all addresses and, for each one, its upcoming pickups every time the page is shown. Both
 * collections are replaced in one step at the end. Its commands put the chosen address or reminder
 * into the shared app state before pushing a page, because the pushed view models read it from
 * there. Deleting an address removes its dependent data first, processes pending alarms and then
 * reloads.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Abfallratgeber.Interfaces.Services;
using Abfallratgeber.Managers;
using Abfallratgeber.Models;
using Abfallratgeber.Services;
using Xamarin.Forms;
using NavigationPage = Abfallratgeber.Models.NavigationPage;

namespace Abfallratgeber.ViewModels
{
    /// <summary>
    /// The saved addresses and, for each, the next pickup of every selected waste type with its
    /// reminder if there is one.
    /// </summary>
    public class OverviewPageViewModel : BaseViewModel
    {
        public IUserAddressService UserAddressService { get; set; }
        public IReminderService ReminderService { get; set; }
        public ICalendarService CalendarService { get; set; }
        public IWasteTypeService WasteTypeService { get; set; }
        public IAlarmNotificationService AlarmNotificationService { get; set; }
        public INavigationService NavigationService { get; set; }
        public IAppStateManager AppStateManager { get; set; }

        public OverviewPageViewModel()
        {
            // The calendar page reads the address from SelectedAddress, so it is set before the
            // push.
            ShowCalendar = new Command<UserAddress>(async address =>
            {
                AppStateManager.SelectedAddress = address;
                await NavigationService.PushAsync(NavigationPage.WasteCalendar);
            });
            EditReminder = new Command<CalendarUpcomingDisplay>(OnEditReminder);
            // A null address makes the details page start a new address.
            AddAddressButtonPressed = new Command(() => EditAddress(null));
            AddReminderButtonPressed = new Command(async () =>
            {
                // Clearing both values leaves address and waste type free to choose on the
                // reminder page.
                AppStateManager.SelectedAddress = null;
                AppStateManager.SelectedReminder = null;
                await NavigationService.PushAsync(NavigationPage.AddReminder);
            });
        }

        public ObservableCollection<UserAddress> Addresses { get; private set; } = new ObservableCollection<UserAddress>();
        public ObservableCollection<CalendarUpcomingDisplay> Reminders { get; private set; } = new ObservableCollection<CalendarUpcomingDisplay>();

        public Command<UserAddress> ShowCalendar { get; }
        public Command<CalendarUpcomingDisplay> EditReminder { get; }
        public Command AddAddressButtonPressed { get; }
        public Command AddReminderButtonPressed { get; }

        /// <summary>
        /// Reloading on each show picks up changes made on the pages pushed from here.
        /// </summary>
        public override async Task OnViewShownAsync()
        {
            await base.OnViewShownAsync();
            await LoadAsync();
        }

        private async Task LoadAsync()
        {
            // Results are collected into local collections and assigned only at the end, so
            // bindings see one change per collection. Addresses are queried one after another.
            var addresses = await UserAddressService.GetUserAddressesAsync();
            var reminders = new ObservableCollection<CalendarUpcomingDisplay>();
            foreach (var address in addresses)
                foreach (var upcoming in await ReminderService.GetFirstOfEachWasteTypeForDisplayAsync(address.Id, false))
                    reminders.Add(upcoming);

            Addresses = new ObservableCollection<UserAddress>(addresses);
            Reminders = reminders;
            OnPropertyChanged(nameof(Addresses));
            OnPropertyChanged(nameof(Reminders));
        }

        /// <summary>
        /// A null address means a new one will be entered.
        /// </summary>
        public async void EditAddress(UserAddress address)
        {
            AppStateManager.SelectedAddress = address;
            await NavigationService.PushAsync(NavigationPage.AddressDetails);
        }

        public async void DeleteAddress(UserAddress address)
        {
            // The same order as on the address details page: reminders, calendar, waste type
            // selection, address, then pending alarms.
            await ReminderService.DeleteAllRemindersForUserAddressAsync(address.Id);
            CalendarService.DeleteCalendar(address.Id);
            WasteTypeService.DeleteWasteTypeSelection(address.Id);
            UserAddressService.DeleteAddressById(address.Id);
            await AlarmNotificationService.ProcessPendings();
            await LoadAsync();
        }

        /// <summary>Opens the row's reminder, or a new one for its address and waste type.</summary>
        public async void OnEditReminder(CalendarUpcomingDisplay upcoming)
        {
            // Clearing SelectedAddress makes the reminder page take its address from the reminder.
            // A row without a reminder gets an unsaved reminder without an Id, which the page
            // saves as a new one with its address and waste type fixed.
            AppStateManager.SelectedAddress = null;
            AppStateManager.SelectedReminder = upcoming.HasReminder
                ? await ReminderService.GetUserReminderByIdAsync(upcoming.UserReminderId)
                : new UserReminder { UserAddressId = upcoming.UserAddressId, UserWasteTypeId = upcoming.UserWasteTypeId };
            await NavigationService.PushAsync(NavigationPage.AddReminder);
        }

        public async void OnDeleteReminder(CalendarUpcomingDisplay upcoming)
        {
            // Deletes by the row's address and waste type pair, then processes pending alarms and
            // reloads the overview.
            await ReminderService.DeleteReminderForUserAddressIdAndUserWasteTypeAsync(upcoming.UserAddressId, upcoming.UserWasteTypeId);
            await AlarmNotificationService.ProcessPendings();
            await LoadAsync();
        }
    }
}
