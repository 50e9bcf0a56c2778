using System.Threading.Tasks;
using Abfallratgeber.Models;

namespace Abfallratgeber.Interfaces.Services
{
    /// <summary>Finds the postal address at a position.</summary>
    public interface IGeocoder
    {
        Task<GeoAddress> GetAddressAsync(double latitude, double longitude);
    }
}
