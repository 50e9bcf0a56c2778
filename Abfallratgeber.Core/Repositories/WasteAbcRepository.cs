/*
 * Picks a random waste ABC entry whose Topic and Note are both non-empty.
 */
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Models;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Abfallratgeber.Repositories
{
    public class WasteAbcRepository : DbRepository<WasteAbc>, IWasteAbcRepository
    {
        public async Task<WasteAbc> GetRandomNonEmptyItemAsync()
        { 
            // Only the Ids are loaded, synchronously, and then the one chosen row is fetched
            // asynchronously by primary key.
            var ids = SqlConnection.Table<WasteAbc>().Where(w => w.Topic != String.Empty && w.Note != String.Empty).Select(w => w.Id).ToList();
            if(!ids.Any())
                return null;

            // The seed is the current millisecond (0 to 999), and Next(ids.Count) gives an index
            // from 0 to Count-1, for example 0 to 4 for five ids.
            var randomIndex = new Random(DateTime.Now.Millisecond).Next(ids.Count);
            return await SqlConnectionAsync.GetAsync<WasteAbc>(ids[randomIndex]);
        }
    }
}
