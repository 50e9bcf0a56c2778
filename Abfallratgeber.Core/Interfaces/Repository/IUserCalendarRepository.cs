/*
 * Calendar pickup dates per user address. Entries are deleted by address id or user waste type id,
 * and read by address id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Abfallratgeber.Models;

namespace Abfallratgeber.Interfaces.Repository
{
    public interface IUserCalendarRepository : IDbRepository<UserCalendar>
    {
        void DeleteByUserAddressId(string id);
        void DeleteByUserWasteTypeId(string id);
        Task<IEnumerable<UserCalendar>> GetByUserAddressIdAsync(string userAddressId);
    }
}
