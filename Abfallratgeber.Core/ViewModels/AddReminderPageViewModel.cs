/*
 * Reads the reminder and selected address from the shared app state when the page is attached, and
 * fills the address list. It then fixes whichever of address and waste type are already known. The
 * waste type list is computed anew from UserAddressId on each read, so the address must be set
 * before any waste type lookup. Save either updates the days and hour of a stored reminder or
 * creates a new one. Delete removes the reminder by its address and waste type pair, and then
 * triggers processing of pending alarm notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Abfallratgeber.Interfaces.Services;
using Abfallratgeber.Managers;
using Abfallratgeber.Models;
using Abfallratgeber.Services;
using Xamarin.Forms;

namespace Abfallratgeber.ViewModels
{
    /// <summary>
    /// Creates, changes or deletes a reminder. Address and waste type can be chosen only where the
    /// page came without them: from the overview both are free, from an address page the address
    /// is set, and an existing reminder keeps both.
    /// </summary>
    public class AddReminderPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Null when the page opens without a reminder. It has a null Id when a row without a
        /// reminder supplied only the address and waste type pair. Otherwise it is the stored
        /// reminder.
        /// </summary>
        private UserReminder _reminder;
        private string _address;
        private string _wasteType;
        private string _userAddressId;
        private int _reminderDays;
        /// <summary>
        /// The hour a new reminder starts with. It is overwritten only by a stored reminder's
        /// value.
        /// </summary>
        private int _reminderHour = 6;

        public IAppStateManager AppStateManager { get; set; }
        public IUserAddressService UserAddressService { get; set; }
        public IWasteTypeService WasteTypeService { get; set; }
        public IReminderService ReminderService { get; set; }
        public IAlarmNotificationService AlarmNotificationService { get; set; }
        public INavigationService NavigationService { get; set; }

        public AddReminderPageViewModel()
        {
            SaveButtonPressed = new Command(async () => await SaveAsync());
            DeleteButtonPressed = new Command(async () => await DeleteAsync());
        }

        public Command SaveButtonPressed { get; }
        public Command DeleteButtonPressed { get; }

        public List<DropDownItem> AddressDropDownList { get; private set; } = new List<DropDownItem>();

        /// <summary>The selected waste types of the chosen address.</summary>
        public List<DropDownItem> WasteTypeDropDownList => UserAddressId == null
            ? new List<DropDownItem>()
            : WasteTypeService.GetSelectedWasteTypesByUserAddressId(UserAddressId)
                .Select(item => new DropDownItem { ID = item.Id, Text = WasteTypeText(item) }).ToList();

        /// <summary>
        /// Both flags stay true until OnViewModelAttachedAsync fixes a value. HasNoWasteType also
        /// decides whether changing the address clears the waste type.
        /// </summary>
        public bool HasNoAddress { get; private set; } = true;
        public bool HasNoWasteType { get; private set; } = true;
        /// <summary>
        /// True only for a reminder that has an Id. SaveAsync also uses this to choose between
        /// update and create.
        /// </summary>
        public bool CanDelete => _reminder?.Id != null;
        public int MaxReminderHour => 23;

        public string UserAddressId
        {
            get => _userAddressId;
            set
            {
                // Another address has other waste types, so a free choice starts again.
                if (_userAddressId != value && HasNoWasteType)
                {
                    WasteTypeId = null;
                    WasteType = null;
                }
                _userAddressId = value;
            }
        }

        public string WasteTypeId { get; set; }

        public string Address
        {
            get => _address;
            set { _address = value; OnPropertyChanged(nameof(Address)); }
        }

        public string WasteType
        {
            get => _wasteType;
            set { _wasteType = value; OnPropertyChanged(nameof(WasteType)); }
        }

        public int ReminderDays
        {
            get => _reminderDays;
            set => SetReminderDays(value, true);
        }

        public int ReminderHour
        {
            get => _reminderHour;
            set => SetReminderHour(value, true);
        }

        /// <summary>
        /// With notify false, the value is stored without raising PropertyChanged.
        /// </summary>
        public void SetReminderDays(int value, bool notify)
        {
            _reminderDays = value;
            if (notify)
                OnPropertyChanged(nameof(ReminderDays));
        }

        public void SetReminderHour(int value, bool notify)
        {
            _reminderHour = value;
            if (notify)
                OnPropertyChanged(nameof(ReminderHour));
        }

        public override async Task OnViewModelAttachedAsync()
        {
            await base.OnViewModelAttachedAsync();

            // The address list must be filled before Address can look up its text by ID.
            _reminder = AppStateManager.SelectedReminder;
            var addresses = await UserAddressService.GetUserAddressesAsync();
            AddressDropDownList = addresses.Select(item => new DropDownItem { ID = item.Id, Text = item.AddressLine1 }).ToList();

            // The reminder's own address takes precedence over the address selected elsewhere.
            var addressId = _reminder?.UserAddressId ?? AppStateManager.SelectedAddress?.Id;
            if (addressId != null)
            {
                // This is set before the waste type lookup below, because WasteTypeDropDownList is
                // built from UserAddressId.
                UserAddressId = addressId;
                Address = AddressDropDownList.FirstOrDefault(item => item.ID == addressId)?.Text;
                HasNoAddress = false;
            }
            if (_reminder != null)
            {
                WasteTypeId = _reminder.UserWasteTypeId;
                // If the waste type is no longer among the address's selected types, WasteType
                // stays null and only WasteTypeId is kept.
                WasteType = WasteTypeDropDownList.FirstOrDefault(item => item.ID == WasteTypeId)?.Text;
                HasNoWasteType = false;
                // A reminder without an Id was prefilled from a row, so days and hour keep their
                // defaults of 0 and 6.
                if (_reminder.Id != null)
                {
                    ReminderDays = _reminder.ReminderDays;
                    ReminderHour = _reminder.ReminderHour;
                }
            }
            // The flags have private setters that raise nothing, so they are announced once here
            // after all values are set.
            OnPropertyChanged(nameof(HasNoAddress));
            OnPropertyChanged(nameof(HasNoWasteType));
            OnPropertyChanged(nameof(CanDelete));
        }

        /// <summary>
        /// Example: Title "Papier" with Description " blau " gives "Papier, blau". A blank
        /// description gives the title alone.
        /// </summary>
        private static string WasteTypeText(WasteType wasteType)
            => string.IsNullOrWhiteSpace(wasteType.Description) ? wasteType.Title : $"{wasteType.Title}, {wasteType.Description.Trim()}";

        private async Task SaveAsync()
        {
            if (UserAddressId == null || WasteTypeId == null)
            {
                await Application.Current.MainPage.DisplayAlert("Erinnerung", "Bitte Adresse und Abfallart wählen.", "OK");
                return;
            }

            // A stored reminder changes only its days and hour. Its address and waste type stay as
            // they were.
            if (CanDelete)
            {
                _reminder.ReminderDays = ReminderDays;
                _reminder.ReminderHour = ReminderHour;
                await ReminderService.UpdateReminderAsync(_reminder);
            }
            else
            {
                // A new reminder gets a fresh GUID string as its Id.
                await ReminderService.CreateReminderAsync(new UserReminder
                {
                    Id = Guid.NewGuid().ToString(),
                    UserAddressId = UserAddressId,
                    UserWasteTypeId = WasteTypeId,
                    ReminderDays = ReminderDays,
                    ReminderHour = ReminderHour
                }, false);
            }
            await NavigationService.NavigateBack();
        }

        private async Task DeleteAsync()
        {
            // Deletion goes by the address and waste type pair rather than by the reminder Id.
            // Pending alarms are processed afterwards.
            await ReminderService.DeleteReminderForUserAddressIdAndUserWasteTypeAsync(_reminder.UserAddressId, _reminder.UserWasteTypeId);
            await AlarmNotificationService.ProcessPendings();
            await NavigationService.NavigateBack();
        }
    }
}
