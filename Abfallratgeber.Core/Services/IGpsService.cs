/*
 * Contract for getting the current position, an address for given coordinates or from a
 * parameterless overload, and whether GPS location is available.
 */
using System.Threading.Tasks;
using Abfallratgeber.Models;
using Plugin.Geolocator.Abstractions;

namespace Abfallratgeber.Services
{
	public interface IGpsService
	{
		Task<GeoAddress> GetAddressAsync(double latitude, double longitude);
		Task<GeoAddress> GetAddressAsync();

		Task<Position> GetCurrentPositionAsync();

		bool GpsLocationAvailable { get; }
	}
}
