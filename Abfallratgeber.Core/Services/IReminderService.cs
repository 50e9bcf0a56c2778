/*
 * Declares the contract for reminders tied to a user address: creating and updating single
 * reminders, reading them as stored or shaped for display, deleting by reminder id, by address or
 * by address and waste type, and managing the alarm reminders that go with them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Abfallratgeber.Models;

namespace Abfallratgeber.Services
{
    public interface IReminderService
    {
        /// <summary>
        /// The flag lets a caller create the reminder while leaving out its alarm reminders, which
        /// CreateAlarmRemindersForAllUserRemindersAsync can add later for the whole address.
        /// </summary>
        Task CreateReminderAsync(UserReminder reminder, bool skipAlarmReminders);

        Task UpdateReminderAsync(UserReminder reminder);
        
        Task<IEnumerable<UserReminderDisplayModel>> GetRemindersByUserAddressIdForDisplayAsync(string userAddressId);

        /// <summary>
        /// The next pickup of each selected waste type, with its reminder if there is one.
        /// </summary>
        Task<IEnumerable<CalendarUpcomingDisplay>> GetFirstOfEachWasteTypeForDisplayAsync(string userAddressId, bool needsToHaveReminder);

        Task<IEnumerable<UserReminder>> GetUserRemindersByUserAddressIdAsync(string userAddressId);

        Task<UserReminder> GetUserReminderByIdAsync(string reminderId);

        Task<bool> HasReminderForWasteTypeAsync(string userAddressId, string userWasteTypeId);

        Task Delete(string reminderId);

        Task DeleteAllRemindersForUserAddressAsync(string userAddressId);

        Task DeleteReminderForUserAddressIdAndUserWasteTypeAsync(string userAddressId, string userWasteTypeId);

        Task CreateAlarmRemindersForAllUserRemindersAsync(string userAddressId);

        /// <summary>
        /// Unlike the other deletions here, this one resolves to an int rather than a plain task.
        /// </summary>
        Task<int> DeleteAlarmNotificationsOlderThan(DateTime thresholdDate);
    }
}
