/*
 * Looks up and deletes a user address by its string Id, using synchronous queries.
 */
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Models;
using System.Linq;

namespace Abfallratgeber.Repositories
{
    public class UserAddressRepository : DbRepository<UserAddress>, IUserAddressRepository
    {
        public void DeleteById(string id)
        {
            Table.Delete(item => item.Id == id);
        }

        public UserAddress GetById(string id)
        {
            // Returns null when no address has that Id.
            return Table.Where(item => item.Id == id).FirstOrDefault();
        }
    }
}
