using System.Collections.Generic;
using Abfallratgeber.Models;

namespace Abfallratgeber.Interfaces.Repository
{
    /// <summary>
    /// The waste types a user chose for one address, read or deleted by that address id.
    /// </summary>
    public interface IUserWasteTypeRepository : IDbRepository<UserWasteTypeSelection>
    {
        IEnumerable<UserWasteTypeSelection> GetByUserAddressId(string addressId);
        void DeleteByUserAddressId(string addressId);
    }
}
