/*
 * Toxic waste places, using only the shared base repository operations.
 */
using Abfallratgeber.Models;

namespace Abfallratgeber.Interfaces.Repository
{
    public interface IToxicWasteCollectionRepository : IDbRepository<ToxicWaste>
    {
    }
}
