/*
 * Edits one address. When the app state holds no address, the page builds a new one from postal
 * code, street and house number. Otherwise it loads the stored address and its waste type
 * selection. The waste type groups are rebuilt and their selections reset on every attach.
 * Reminders are reloaded every time the page is shown, so changes made on the reminder page appear
 * when the user returns. Saving a new address first validates it and creates it through the
 * address service. Save for any address then stores the selection, creates the calendar and the
 * alarm reminders, in that order. Delete removes reminders, calendar, selection and address before
 * processing pending alarms.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Abfallratgeber.Interfaces.Services;
using Abfallratgeber.Managers;
using Abfallratgeber.Models;
using Abfallratgeber.Services;
using de.galmenex.service;
using Xamarin.Forms;
using NavigationPage = Abfallratgeber.Models.NavigationPage;

namespace Abfallratgeber.ViewModels
{
    /// <summary>
    /// A new address from postal code, street and house number with its waste types, or an
    /// existing one shown read-only with its selection and reminders.
    /// </summary>
    public class AddressDetailsViewModel : BaseViewModel
    {
        private string _postalCode;
        private string _street;
        private string _houseNumber;
        /// <summary>
        /// Null means a new address. IsNew, CanDelete, IsGpsAvailable and the reminder loading all
        /// depend on it.
        /// </summary>
        private UserAddress _address;

        public IUserAddressService UserAddressService { get; set; }
        public IWasteTypeService WasteTypeService { get; set; }
        public ICalendarService CalendarService { get; set; }
        public IReminderService ReminderService { get; set; }
        public IAlarmNotificationService AlarmNotificationService { get; set; }
        public IAppStateManager AppStateManager { get; set; }
        public INavigationService NavigationService { get; set; }
        public IGpsService GpsService { get; set; }
        public IKeyboardHelperService KeyboardHelperService { get; set; }
        public Executer Executer { get; set; }

        public AddressDetailsViewModel()
        {
            GpsGetLocationButtonPressed = new Command(async () => await FillFromLocationAsync());
            // PropertyChanged is raised for the whole WasteTypeGroups list so bound rows re-read
            // each group's expanded state.
            ToggleWasteTypeGroupPressed = new Command<WasteTypeGroup>(group =>
            {
                group.Expanded = !group.Expanded;
                OnPropertyChanged(nameof(WasteTypeGroups));
            });
            // Deselecting only flips the flag. Selecting also passes all groups and the item to
            // the service's ToggleSelection.
            SelectWasteType = new Command<SelectableWasteType>(wasteType =>
            {
                wasteType.Selected = !wasteType.Selected;
                if (wasteType.Selected)
                    WasteTypeService.ToggleSelection(WasteTypeGroups, wasteType);
            });
            SaveButtonPressed = new Command(async () => await SaveAsync());
            DeleteButtonPressed = new Command(async () => await DeleteAsync());
            AddReminderButtonPressed = new Command(async () =>
            {
                // Clearing the selected reminder makes the reminder page start fresh. It still
                // takes its address from SelectedAddress, which holds this page's address.
                AppStateManager.SelectedReminder = null;
                await NavigationService.PushAsync(NavigationPage.AddReminder);
            });
        }

        public Command GpsGetLocationButtonPressed { get; }
        public Command<WasteTypeGroup> ToggleWasteTypeGroupPressed { get; }
        public Command<SelectableWasteType> SelectWasteType { get; }
        public Command SaveButtonPressed { get; }
        public Command DeleteButtonPressed { get; }
        public Command AddReminderButtonPressed { get; }

        public bool IsNew => _address == null;
        public bool CanDelete => !IsNew;
        /// <summary>
        /// The location button is offered only while entering a new address.
        /// </summary>
        public bool IsGpsAvailable => IsNew && GpsService.GpsLocationAvailable;

        public List<WasteTypeGroup> WasteTypeGroups { get; private set; }
        public ObservableCollection<UserReminderDisplayModel> Reminders { get; private set; } = new ObservableCollection<UserReminderDisplayModel>();

        public IEnumerable<AutocompleteDataModel> PostalCodeSuggestions { get; private set; }
        public IEnumerable<AutocompleteDataModel> StreetSuggestions { get; private set; }
        /// <summary>
        /// Always an empty list; house numbers get no suggestions.
        /// </summary>
        public IEnumerable<AutocompleteDataModel> HouseNumberSuggestions { get; } = new List<AutocompleteDataModel>();

        /// <summary>A valid postal code brings its streets as suggestions, once typing pauses.</summary>
        public string PostalCode
        {
            get => _postalCode;
            set
            {
                _postalCode = value;
                OnPropertyChanged(nameof(PostalCode));
                // Every keystroke goes to the debouncer. The street load runs on the main thread
                // because it raises PropertyChanged for bound suggestions.
                Executer.Debouncer(300, () => Device.BeginInvokeOnMainThread(LoadStreetSuggestions));
            }
        }

        public string Street
        {
            get => _street;
            set { _street = value; OnPropertyChanged(nameof(Street)); }
        }

        public string HouseNumber
        {
            get => _houseNumber;
            set { _houseNumber = value; OnPropertyChanged(nameof(HouseNumber)); }
        }

        public override async Task OnViewModelAttachedAsync()
        {
            await base.OnViewModelAttachedAsync();

            _address = AppStateManager.SelectedAddress;
            WasteTypeGroups = new List<WasteTypeGroup>
            {
                WasteTypeService.GetResidualWasteTypeGroup(),
                WasteTypeService.GetPaperWasteTypeGroup(),
                WasteTypeService.GetOthersWasteTypeGroup()
            };
            // Clears selections left on the groups before the address's own selection is loaded.
            WasteTypeService.ResetSelections(WasteTypeGroups);
            PostalCodeSuggestions = (await UserAddressService.GetPostalCodesAsync()).ToList();

            if (_address != null)
            {
                // Writes the backing field to skip the setter's debounced street lookup.
                // PostalCode is announced in the loop below.
                _postalCode = _address.PostalCode;
                Street = _address.Street;
                HouseNumber = _address.HouseNumber;
                WasteTypeService.LoadSelectedWasteTypes(WasteTypeGroups, _address.Id);
            }
            foreach (var name in new[] { nameof(PostalCode), nameof(PostalCodeSuggestions), nameof(WasteTypeGroups), nameof(IsNew), nameof(CanDelete), nameof(IsGpsAvailable) })
                OnPropertyChanged(name);
        }

        public override async Task OnViewShownAsync()
        {
            await base.OnViewShownAsync();
            await LoadRemindersAsync();
        }

        private void LoadStreetSuggestions()
        {
            // The raw postal code is validated but the trimmed one is used for the lookup. An
            // invalid code gives an empty list, not null.
            StreetSuggestions = UserAddressService.ValidatePostalCode(PostalCode)
                ? UserAddressService.GetStreetNamesByPostalCode(PostalCode.Trim()).ToList()
                : new List<AutocompleteDataModel>();
            OnPropertyChanged(nameof(StreetSuggestions));
        }

        private async Task LoadRemindersAsync()
        {
            // A new address has no Id, so it has no reminders to show.
            if (IsNew)
                return;
            Reminders = new ObservableCollection<UserReminderDisplayModel>(await ReminderService.GetRemindersByUserAddressIdForDisplayAsync(_address.Id));
            OnPropertyChanged(nameof(Reminders));
        }

        private async Task FillFromLocationAsync()
        {
            var location = await GpsService.GetAddressAsync();
            // Goes through the setter so that the located postal code also loads street
            // suggestions.
            PostalCode = location.PostalCode;
            Street = location.Street;
            HouseNumber = location.Housenumber;
        }

        private async Task SaveAsync()
        {
            var address = _address;
            if (IsNew)
            {
                string refusal = null;
                // The checks run in order and only the first failure is shown. The street is
                // checked only when the service returns a street list for the postal code.
                // CreateUserAddress returning null means no collection district was found.
                if (!UserAddressService.ValidatePostalCode(PostalCode))
                    refusal = "Diese Postleitzahl ist nicht bekannt.";
                else if (UserAddressService.GetStreetNamesByPostalCode(PostalCode.Trim()) != null && !UserAddressService.ValidateStreetName(Street ?? string.Empty))
                    refusal = "Diese Straße ist unter der Postleitzahl nicht bekannt.";
                else if ((address = UserAddressService.CreateUserAddress(PostalCode.Trim(), Street.Trim(), HouseNumber?.Trim() ?? string.Empty)) == null)
                    refusal = "Für diese Adresse ist kein Abfuhrbezirk bekannt.";

                if (refusal != null)
                {
                    await Application.Current.MainPage.DisplayAlert("Adresse", refusal, "OK");
                    return;
                }
            }

            // Runs for both new and existing addresses. An existing address skips validation and
            // only resaves its selection, calendar and alarm reminders.
            await WasteTypeService.SaveSelectedWasteTypesAsync(WasteTypeGroups, address.Id);
            await CalendarService.CreateCalendarByUserAddressAsync(address);
            await ReminderService.CreateAlarmRemindersForAllUserRemindersAsync(address.Id);
            await NavigationService.NavigateBack();
        }

        private async Task DeleteAsync()
        {
            // Dependent data is removed before the address itself, and pending alarms are
            // processed last.
            await ReminderService.DeleteAllRemindersForUserAddressAsync(_address.Id);
            CalendarService.DeleteCalendar(_address.Id);
            WasteTypeService.DeleteWasteTypeSelection(_address.Id);
            UserAddressService.DeleteAddressById(_address.Id);
            await AlarmNotificationService.ProcessPendings();
            await NavigationService.NavigateBack();
        }

        public async void EditReminder(UserReminderDisplayModel reminder)
        {
            // Fetches the stored reminder so the reminder page edits it instead of creating a new
            // one.
            AppStateManager.SelectedReminder = await ReminderService.GetUserReminderByIdAsync(reminder.UserReminderId);
            await NavigationService.PushAsync(NavigationPage.AddReminder);
        }

        public async void DeleteReminder(UserReminderDisplayModel reminder)
        {
            // The stored reminder supplies the address and waste type pair that deletion needs.
            // The list is reloaded afterwards.
            var stored = await ReminderService.GetUserReminderByIdAsync(reminder.UserReminderId);
            await ReminderService.DeleteReminderForUserAddressIdAndUserWasteTypeAsync(stored.UserAddressId, stored.UserWasteTypeId);
            await AlarmNotificationService.ProcessPendings();
            await LoadRemindersAsync();
        }
    }
}
