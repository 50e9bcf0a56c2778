/*
 * Reminders stored per address and waste type. Sync deletions work by reminder id, by address, by
 * waste type or by both, and each returns an int. Async reads use the same keys, or a single
 * reminder id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Abfallratgeber.Models;

namespace Abfallratgeber.Interfaces.Repository
{
    public interface IUserReminderRepository : IDbRepository<UserReminder>
    {
        int DeleteByUserReminderId(string reminderId);
        int DeleteByUserAddressId(string userAddressId);
        int DeleteByUserWasteTypeId(string userWasteTypeId);
        int DeleteByUserAddressIdAndUserWasteTypeId(string userAddressId, string userWasteTypeId);
        Task<IEnumerable<UserReminder>> GetByUserAddressIdAsync(string userAddressId);
        Task<IEnumerable<UserReminder>> GetByUserWasteTypeIdAsync(string userWasteTypeId);
        Task<IEnumerable<UserReminder>> GetByUserAddressIdAndUserWasteTypeIdAsync(string userAddressId, string userWasteTypeId);
        Task<UserReminder> GetByIdAsync(string reminderId);
    }
}
