/*
 * Saved user addresses, read or deleted by their string id.
 */
using Abfallratgeber.Models;

namespace Abfallratgeber.Interfaces.Repository
{
    public interface IUserAddressRepository : IDbRepository<UserAddress>
    {
        void DeleteById(string id);
        UserAddress GetById(string id);
    }
}
