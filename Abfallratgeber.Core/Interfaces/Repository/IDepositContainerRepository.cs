using System.Collections.Generic;
using System.Threading.Tasks;
using Abfallratgeber.Models;

namespace Abfallratgeber.Interfaces.Repository
{
    /// <summary>
    /// Lists deposit containers by kind, either clothes or glass, on top of the base operations.
    /// </summary>
    public interface IDepositContainerRepository : IDbRepository<DepositContainer>
    {
        Task<IList<DepositContainer>> GetAllClothesAsync();
        Task<IList<DepositContainer>> GetAllGlassAsync();
    }
}
