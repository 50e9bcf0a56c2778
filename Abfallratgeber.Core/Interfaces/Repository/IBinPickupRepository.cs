/*
 * Reads or deletes bin pickups filtered by a list of bin sizes, with a sync form of the deletion
 * beside the async ones.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Abfallratgeber.Models;
using Abfallratgeber.Models.Enums;

namespace Abfallratgeber.Interfaces.Repository
{
    public interface IBinPickupRepository : IDbRepository<BinPickup>
    {
        Task<IList<BinPickup>> GetAllAsync(IList<BinSizeEnum> binSizes);
        Task<int> DeleteAllAsync(IList<BinSizeEnum> binSizes);
        int DeleteAll(IList<BinSizeEnum> binSizes);
    }
}
