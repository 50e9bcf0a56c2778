/*
 * Tracks alarm notifications through the statuses ActivatePending, ModifyPending, DeletePending
 * and Active. The queries select rows by status, reminder, address or waste type. The
 * SetDeletePending methods only mark matching rows, and RemoveAllDeletePending later deletes the
 * rows in that state. SetActive stores the given uniqueNotificationId and switches the row to
 * Active. Each call opens its own async connection through DbRepository.
 */
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Abfallratgeber.Repositories
{
    public class AlarmNotificationRepository : DbRepository<AlarmNotificationItem>, IAlarmNotificationRepository
    {
        /// <summary>
        /// The status queries filter in SQLite and return the matches as a list, which is empty,
        /// not null, when nothing matches.
        /// </summary>
        public async Task<IEnumerable<AlarmNotificationItem>> GetAllModifyPending()
        {
            return await TableAsync.Where(item => item.Status == AlarmNotificationStatus.ModifyPending).ToListAsync();
        }

        public async Task<IEnumerable<AlarmNotificationItem>> GetAllActivatePending()
        {
            return await TableAsync.Where(item => item.Status == AlarmNotificationStatus.ActivatePending).ToListAsync();
        }

        public async Task<IEnumerable<AlarmNotificationItem>> GetAllDeletePending()
        {
            return await TableAsync.Where(item => item.Status == AlarmNotificationStatus.DeletePending).ToListAsync();
        }

        public async Task<IEnumerable<AlarmNotificationItem>> GetAllActive()
        {
            return await TableAsync.Where(item => item.Status == AlarmNotificationStatus.Active).ToListAsync();
        }

        public async Task<IEnumerable<AlarmNotificationItem>> GetAllByReminderId(string reminderId)
        {
            return await TableAsync.Where(item => item.UserReminderId == reminderId).ToListAsync();
        }

        public async Task<int> RemoveAllDeletePending()
        {
            // Returns the number of rows that DeleteAsync reports as deleted.
            return await TableAsync.DeleteAsync(item => item.Status == AlarmNotificationStatus.DeletePending);
        }

        public async Task<int> RemoveAllOlderThan(DateTime date)
        {
            // The bound is inclusive, so a notification dated exactly at date is removed too.
            // Dates are stored as ticks, so the comparison uses the full timestamp.
            return await TableAsync.DeleteAsync(item => item.NotificationDate <= date);
        }
        public async Task<int> SetDeletePendingByReminderId(string reminderId)
        {
            // Rows are loaded, changed in memory and written back in one UpdateAllAsync call,
            // which returns the number of rows updated.
            var result = await TableAsync.Where(item => item.UserReminderId == reminderId).ToListAsync();
            if (result.Count > 0)
            {
                result.ForEach(item => item.Status = AlarmNotificationStatus.DeletePending);
                return await SqlConnectionAsync.UpdateAllAsync(result);
            }
            // -1 means no row matched, which callers can tell apart from a count of updated rows.
            return -1;
        }

        public async Task<int> SetDeletePendingByAddress(string userAddressId)
        {
            // Uses the same load, mark and write-back pattern, keyed by user address only.
            var result = await TableAsync.Where(item => item.UserAddressId == userAddressId).ToListAsync();
            if (result.Count > 0)
            {
                result.ForEach(item => item.Status = AlarmNotificationStatus.DeletePending);
                return await SqlConnectionAsync.UpdateAllAsync(result);
            }
            return -1;
        }

        public async Task<int> SetDeletePendingByAddressAndWasteType(string userAddressId, string wasteTypeId)
        {
            // Both the address and the waste type must match, so other waste types at the same
            // address keep their status.
            var result = await TableAsync.Where(item => item.UserAddressId == userAddressId && item.UserWasteTypeId == wasteTypeId).ToListAsync();
            if (result.Count > 0)
            {
                result.ForEach(item => item.Status = AlarmNotificationStatus.DeletePending);
                return await SqlConnectionAsync.UpdateAllAsync(result);
            }
            return -1;
        }

        public async Task<int> UpdateAllAsync(IEnumerable<AlarmNotificationItem> notifications)
        {
            return await SqlConnectionAsync.UpdateAllAsync(notifications);
        }

        public async Task<int> SetActive(int id, int uniqueNotificationId)
        {
            // Looks the row up by its primary ID, and the method returns -1 when no row has that
            // ID.
            var item = await TableAsync.FirstOrDefaultAsync(item => item.ID == id);
            if (item != null)
            {
                // UniqueId and Status are both set before the single UpdateAsync, so the two
                // changes are written together.
                item.UniqueId = uniqueNotificationId;
                item.Status = AlarmNotificationStatus.Active;
                return await SqlConnectionAsync.UpdateAsync(item);
            }
            return -1;
        }
    }
}
