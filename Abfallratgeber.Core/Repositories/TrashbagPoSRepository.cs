/*
 * Offers only the inherited DbRepository operations for TrashbagPoS rows.
 */
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Models;

namespace Abfallratgeber.Repositories
{
    public class TrashbagPoSRepository : DbRepository<TrashbagPoS>, ITrashbagPoSRepository
    {
    }
}
