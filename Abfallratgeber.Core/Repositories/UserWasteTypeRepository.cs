/*
 * Selects and deletes a user's waste-type selections for one address, using synchronous queries.
 */
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Models;
using System.Collections.Generic;
using System.Linq;

namespace Abfallratgeber.Repositories
{
    public class UserWasteTypeRepository : DbRepository<UserWasteTypeSelection>, IUserWasteTypeRepository
    {
        public IEnumerable<UserWasteTypeSelection> GetByUserAddressId(string addressId)
        {
            // Returns the TableQuery unexecuted, so the query runs when the result is enumerated,
            // and each new enumeration queries the database again.
            return Table.Where(item => item.UserAddressId == addressId);
        }

        public void DeleteByUserAddressId(string addressId)
        {
            Table.Delete(item => item.UserAddressId == addressId);
        }
    }
}
