/*
 * Stores calendar entries per user address and user waste type. The deletes run synchronously, and
 * the lookup runs asynchronously.
 */
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Abfallratgeber.Repositories
{
    public class UserCalendarRepository : DbRepository<UserCalendar>, IUserCalendarRepository
    {
        public void DeleteByUserAddressId(string id)
        {
            // Removes every entry for the address, not just one.
            Table.Delete(item => item.UserAddressId == id);
        }

        public void DeleteByUserWasteTypeId(string id)
        {
            Table.Delete(item => item.UserWasteTypeId == id);
        }

        public async Task<IEnumerable<UserCalendar>> GetByUserAddressIdAsync(string userAddressId)
        {
            // Entries are sorted by PickUpDate in SQL, earliest first.
            return await TableAsync.Where(item => item.UserAddressId == userAddressId).OrderBy(item => item.PickUpDate).ToListAsync();
        }
    }
}
