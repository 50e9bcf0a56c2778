/*
 * Recycling yards, using only the shared base repository operations.
 */
using Abfallratgeber.Models;

namespace Abfallratgeber.Interfaces.Repository
{
    public interface IRecyclingYardRepository : IDbRepository<RecyclingYard>
    {
    }
}
