using System.Threading.Tasks;

namespace Abfallratgeber.Interfaces.Services
{
    /// <summary>Brings the local data up to date with the remote files.</summary>
    public interface ISyncDataService
    {
        Task ProcessAsync();
    }
}
