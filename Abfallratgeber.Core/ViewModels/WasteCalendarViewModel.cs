/*
 * Builds the pickup calendar for the selected address as month sheets. OnViewModelAttachedAsync
 * reads the address from AppStateManager and fetches its calendar entries through CalendarService.
 * It joins each entry with its waste type from WasteTypeService and passes the result to
 * SetCalendarSheets. SetCalendarSheets walks month by month from the current month to December of
 * a later year and keeps only months that contain pickups, each with its own list of pickup days.
 */
using Abfallratgeber.Core;
using Abfallratgeber.Interfaces.Services;
using Abfallratgeber.Managers;
using Abfallratgeber.Models;
using Abfallratgeber.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Abfallratgeber.ViewModels
{
    public class WasteCalendarViewModel : BaseViewModel
    {
        private ObservableCollection<CalendarSheetModel> _calendarSheets;
        private string _streetName;
        private string _houseNumber;

        public WasteCalendarViewModel()
        {

        }

        public IAppStateManager AppStateManager { get; set; }
        public IWasteTypeService WasteTypeService { get; set; }
        public ICalendarService CalendarService { get; set; }

        public string StreetName
        {
            get
            {
                return _streetName;
            }
            set
            {
                _streetName = value;
                OnPropertyChanged(nameof(StreetName));
            }
        }

        public string HouseNumber
        {
            get
            {
                return _houseNumber;
            }
            set
            {
                _houseNumber = value;
                OnPropertyChanged(nameof(HouseNumber));
            }
        }

        public ObservableCollection<CalendarSheetModel> CalendarSheets
        {
            get
            {
                return _calendarSheets;
            }
            set
            {
                _calendarSheets = value;
                OnPropertyChanged(nameof(CalendarSheets));
            }
        }

        public override async Task OnViewModelAttachedAsync()
        {
            await base.OnViewModelAttachedAsync();

            // A missing address, or an address without an Id, leaves every property untouched.
            if (AppStateManager.SelectedAddress == null || string.IsNullOrEmpty(AppStateManager.SelectedAddress.Id))
                return;

            var list = await CalendarService.GetCalendarForUserAddressAsync(AppStateManager.SelectedAddress.Id);

            // A null calendar also returns early, before street and house number are set. These
            // are filled only when an address has a loaded calendar.
            if (list == null)
                return;

            StreetName = AppStateManager.SelectedAddress.Street;
            HouseNumber = AppStateManager.SelectedAddress.HouseNumber;

            var wasteTypes = WasteTypeService.GetAllWasteTypes();

            // Select is lazy and is not turned into a list. Each month in SetCalendarSheets
            // enumerates it again and builds new CalendarHighlightingModel objects every time.
            var highlightingModels = list.Select(item => GetCalendarHighlightingModel(item, wasteTypes));

            SetCalendarSheets(highlightingModels);
        }

        private CalendarHighlightingModel GetCalendarHighlightingModel(UserCalendar calendar, IEnumerable<Models.WasteType> wasteTypes)
        {
            // The first waste type with a matching Id wins. No match leaves WasteTypeDetails null.
            var details = wasteTypes.Where(item => item.Id == calendar.UserWasteTypeId).FirstOrDefault();

            return new CalendarHighlightingModel
            {
                PickUpDate = calendar.PickUpDate,
                WasteTypeDetails = details
            };
        }

        private void SetCalendarSheets(IEnumerable<CalendarHighlightingModel> highlightingModels)
        {
            var now = DateTime.Now;
            int endYear;

            // From month 10 on, the range reaches two years ahead. Example: in month 11 of year Y,
            // sheets cover months 11 to 12 of Y and all of Y+1 and Y+2. In month 3 they cover
            // months 3 to 12 of Y and all of Y+1.
            if (now.Month >= 10)
                endYear = now.Year + 2;
            else
                endYear = now.Year + 1;

            ObservableCollection<CalendarSheetModel> calendarSheetModels = new ObservableCollection<CalendarSheetModel>();

            for (int year = now.Year; year <= endYear; year++)
            {
                // Only the current year starts at the current month; later years start at month 1.
                int startMonth = now.Month;

                if (year > now.Year)
                    startMonth = 1;

                for (int month = startMonth; month <= 12; month++)
                {
                    var firstOfMonth = new DateTime(year, month, 1).Date;
                    // A month ends on its last day at 23:59:59, so pickups with a time of day up
                    // to that second still count for the month.
                    var lastOfMonth = new DateTime(year, month, DateTime.DaysInMonth(year, month)).Date.AddHours(23).AddMinutes(59).AddSeconds(59);

                    var list = highlightingModels.Where(item => item.PickUpDate >= firstOfMonth && item.PickUpDate <= lastOfMonth).ToList();

                    // Months without any pickup produce no sheet.
                    if (list.Count != 0)
                    {
                        // The title is the month name of lastOfMonth, formatted in the current
                        // culture, followed by its year.
                        calendarSheetModels.Add(new CalendarSheetModel
                        {
                            FirstOfMonth = firstOfMonth,
                            LastOfMonth = lastOfMonth,
                            Title = string.Format("{0:MMMM} {1}", lastOfMonth, lastOfMonth.Year),
                            PickupDays = list
                        });
                    }
                }
            }

            // The whole collection is replaced in one assignment, which raises a single change
            // notification.
            CalendarSheets = calendarSheetModels;
        }
    }
}
