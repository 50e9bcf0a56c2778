/*
 * Manages user reminders keyed by reminder Id, user address and user waste type. The delete
 * methods run synchronously and return the number of rows removed, while the Get methods run
 * asynchronously. The list lookups catch any exception and return null. GetByIdAsync returns null
 * when no reminder has that Id and lets exceptions through, so callers must handle null as well as
 * empty lists.
 */
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Abfallratgeber.Repositories
{
    public class UserReminderRepository : DbRepository<UserReminder>, IUserReminderRepository
    {
        public int DeleteByUserReminderId(string reminderId)
        {
            // A return of 0 means no reminder had this Id.
            return Table.Delete(item => item.Id == reminderId);
        }

        public int DeleteByUserAddressId(string userAddressId)
        {
            return Table.Delete(item => item.UserAddressId == userAddressId);
        }

        public int DeleteByUserWasteTypeId(string userWasteTypeId)
        {
            return Table.Delete(item => item.UserWasteTypeId == userWasteTypeId);
        }

        public int DeleteByUserAddressIdAndUserWasteTypeId(string userAddressId, string userWasteTypeId)
        {
            // Both ids must match, so reminders with only the address or only the waste type in
            // common are kept.
            return Table.Delete(item => item.UserWasteTypeId == userWasteTypeId && item.UserAddressId == userAddressId);
        }

        public async Task<IEnumerable<UserReminder>> GetByUserAddressIdAsync(string userAddressId)
        {
            try
            {
                // An empty list means the address has no reminders, and null means the query
                // threw.
                return await TableAsync.Where(item => item.UserAddressId == userAddressId).ToListAsync();
            }
            catch (Exception)
            {
                return null;
            }
        }
        public async Task<IEnumerable<UserReminder>> GetByUserWasteTypeIdAsync(string userWasteTypeId)
        {
            try
            {
                return await TableAsync.Where(item => item.UserWasteTypeId == userWasteTypeId).ToListAsync();
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<IEnumerable<UserReminder>> GetByUserAddressIdAndUserWasteTypeIdAsync(string userAddressId, string userWasteTypeId)
        {
            try
            {
                return await TableAsync.Where(item => item.UserWasteTypeId == userWasteTypeId && item.UserAddressId == userAddressId).ToListAsync();
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<UserReminder> GetByIdAsync(string reminderId)
        {
            return await TableAsync.Where(item => item.Id == reminderId).FirstOrDefaultAsync();
        }
    }
}
