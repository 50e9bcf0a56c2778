/*
 * Declares the calendar contract for a user address: creating it from the address or its id,
 * reading all entries or the first per waste type given a threshold date, and deleting it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Abfallratgeber.Models;

namespace Abfallratgeber.Services
{
    public interface ICalendarService
    {
        void DeleteCalendar(string userAddressId);

        Task<IEnumerable<UserCalendar>> GetCalendarForUserAddressAsync(string userAddressId);

        Task<IEnumerable<UserCalendar>> GetFirstOfEachWasteTypeAsync(string userAddressId, DateTime thresholdDate);

        Task CreateCalendarByUserAddressIdAsync(string userAddressId);
        
        Task CreateCalendarByUserAddressAsync(UserAddress userAddress);
    }
}
