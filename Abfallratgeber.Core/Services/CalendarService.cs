/*
 * Builds and reads a stored pickup calendar for one user address. CreateCalendarByUserAddressAsync
 * loads the address's selected waste types and keeps the bin pickups whose area code matches the
 * address, sorted by date. It turns each pickup into an entry when a selection matches its waste
 * type, day code and bin size, then replaces the address's stored entries.
 * GetFirstOfEachWasteTypeAsync reads stored entries back and keeps one per waste type on or after
 * a threshold. The four repository properties must be assigned before any method is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Interfaces.Services;
using Abfallratgeber.Models;
using Xamarin.Forms.Internals;

namespace Abfallratgeber.Services
{
    public class CalendarService : ICalendarService
    {
        #region Properties

        public IUserCalendarRepository UserCalendarRepository { get; set; }

        public IUserAddressRepository UserAddressRepository { get; set; }

        public IUserWasteTypeRepository UserWasteTypeRepository { get; set; }

        public IBinPickupRepository BinPickupRepository { get; set; }

        #endregion

        #region Methods

        public void DeleteCalendar(string userAddressId)
        {
            UserCalendarRepository.DeleteByUserAddressId(userAddressId);
        }

        public async Task<IEnumerable<UserCalendar>> GetCalendarForUserAddressAsync(string userAddressId)
        {
            return await UserCalendarRepository.GetByUserAddressIdAsync(userAddressId);
        }

        public async Task<IEnumerable<UserCalendar>> GetFirstOfEachWasteTypeAsync(string userAddressId,
            DateTime thresholdDate)
        {
            List<UserCalendar> result = new List<UserCalendar>();

            var calendarEntries = await UserCalendarRepository.GetByUserAddressIdAsync(userAddressId);

            // When nothing is stored the result is null, but when every entry falls before the
            // threshold the result is an empty list.
            if (calendarEntries == null || calendarEntries.Count() == 0)
            {
                return null;
            }

            // The first entry met in the repository's order wins for each waste type. For example,
            // with threshold Jan 6 and entries (type 1, Jan 5), (type 1, Jan 12), (type 2, Jan 8),
            // the result is Jan 12 and Jan 8.
            calendarEntries.ForEach(calendarItem =>
            {
                // Only the date parts are compared, so a pickup on the threshold day counts
                // whatever its time of day.
                if (calendarItem.PickUpDate.Date >= thresholdDate.Date
                    //Add if it's the first occurrence of a waste type
                    && result.FindIndex(firstItem
                        => firstItem.UserWasteTypeId == calendarItem.UserWasteTypeId) < 0)
                {
                    result.Add(calendarItem);
                }
            });

            return result;
        }

        public async Task CreateCalendarByUserAddressIdAsync(string userAddressId)
        {
            var userAddress = UserAddressRepository.GetById(userAddressId);

            await CreateCalendarByUserAddressAsync(userAddress);
        }

        public async Task CreateCalendarByUserAddressAsync(UserAddress userAddress)
        {
            if (userAddress == null)
            {
                return;
            }

            var selectedWasteTypes = UserWasteTypeRepository.GetByUserAddressId(userAddress.Id);

            // With no selected waste types the method returns before the delete below, so the
            // existing calendar stays as it was.
            if (selectedWasteTypes == null || selectedWasteTypes.Count() == 0)
            {
                return;
            }

            var pickupDateInfo = await GetPickupDatesForUserAddress(userAddress);

            List<UserCalendar> userCalendar = new List<UserCalendar>();

            foreach (var pickupInfo in pickupDateInfo)
            {
                // A pickup that matches no selection yields null and is skipped.
                var calendarEntry = GetUserCalendarEntry(pickupInfo, selectedWasteTypes, userAddress.Id);

                if (calendarEntry != null)
                {
                    userCalendar.Add(calendarEntry);
                }
            }

            // The delete runs even when no entries were built, so an address with no matching
            // pickups ends up with an empty calendar.
            UserCalendarRepository.DeleteByUserAddressId(userAddress.Id);

            // The insert runs on a thread-pool thread, after the synchronous delete has finished.
            await Task.Run(() =>
            {
                if (userCalendar.Count > 0)
                {
                    UserCalendarRepository.AddRange(userCalendar);
                }
            });
        }

        #region Helper

        private async Task<List<BinPickup>> GetPickupDatesForUserAddress(UserAddress userAddress)
        {
            var allPickups = await BinPickupRepository.GetAllAsync();

            return allPickups
                    .Where(pickupDate => pickupDate.AreaCode == userAddress.Other_Area
                        || pickupDate.AreaCode == userAddress.Lvp_Area
                        || pickupDate.AreaCode == userAddress.Bt_Area)
                    .OrderBy(item => item.Date).ToList();
        }

        private UserCalendar GetUserCalendarEntry(BinPickup pickupInfo, IEnumerable<UserWasteTypeSelection> userSelectedWasteTypes, string userAddressId)
        {
            // If several selections match the same pickup, only the first becomes an entry, and it
            // takes that selection's WasteTypeId.
            return userSelectedWasteTypes
               .Where(selectedWasteType => selectedWasteType.WasteType == pickupInfo.WasteType
                   && selectedWasteType.DayCode == pickupInfo.DayCode
                   && selectedWasteType.BinSize == pickupInfo.BinSize)
               .Select(item => new UserCalendar()
               {
                   PickUpDate = pickupInfo.Date,
                   UserAddressId = userAddressId,
                   UserWasteTypeId = item.WasteTypeId
               }).FirstOrDefault();
        }

        #endregion

        #endregion
    }
}
