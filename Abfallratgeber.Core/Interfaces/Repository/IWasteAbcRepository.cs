/*
 * Waste ABC entries, plus one random entry that is not empty.
 */
using System.Threading.Tasks;
using Abfallratgeber.Models;

namespace Abfallratgeber.Interfaces.Repository
{
    public interface IWasteAbcRepository : IDbRepository<WasteAbc>
    {
        Task<WasteAbc> GetRandomNonEmptyItemAsync();
    }
}
