/*
 * Returns deposit containers from the inherited table, with an in-memory filter for clothes
 * containers.
 */
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Abfallratgeber.Repositories
{
    public class DepositContainerRepository : DbRepository<DepositContainer>, IDepositContainerRepository
    {
        public async Task<IList<DepositContainer>> GetAllClothesAsync()
        {
            // All rows are loaded first, then filtered by the Clothes flag in memory rather than
            // in SQL.
            return (await GetAllAsync()).Where(item => item.Clothes).ToList();
        }

        public async Task<IList<DepositContainer>> GetAllGlassAsync()
        {
            // Returns every container, with no filter applied.
            return await GetAllAsync();
        }
    }
}
