/*
 * Reads or deletes bin pickups whose BinSize is in a given list of sizes. The list's Contains is
 * evaluated inside the SQLite query, so only matching rows are loaded or removed. DeleteAll does
 * the same on a synchronous connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Models;
using Abfallratgeber.Models.Enums;

namespace Abfallratgeber.Repositories
{ 
    public class BinPickupRepository : DbRepository<BinPickup>, IBinPickupRepository
    {
        public async Task<IList<BinPickup>> GetAllAsync(IList<BinSizeEnum> binSizes)
        {
            return await SqlConnectionAsync.Table<BinPickup>().Where(p => binSizes.Contains(p.BinSize)).ToListAsync();
        }

        public async Task<int> DeleteAllAsync(IList<BinSizeEnum> binSizes)
        {
            return await SqlConnectionAsync.Table<BinPickup>().DeleteAsync(p => binSizes.Contains(p.BinSize));
        }

        public int DeleteAll(IList<BinSizeEnum> binSizes)
        {
            // Returns the number of deleted rows and blocks the caller until the delete finishes.
            return SqlConnection.Table<BinPickup>().Delete(p => binSizes.Contains(p.BinSize));
        }
    }
}
