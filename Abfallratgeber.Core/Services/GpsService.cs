/*
 * Wraps the Geolocator plugin's shared instance. Location counts as available only when the device
 * supports it and it is switched on. A position request waits at most ten seconds, and an address
 * is found by geocoding the current position.
 */
using System;
using System.Threading.Tasks;
using Abfallratgeber.Interfaces.Services;
using Abfallratgeber.Models;
using Autofac;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;

namespace Abfallratgeber.Services
{
    /// <summary>The device's position and the postal address there.</summary>
    public class GpsService : IGpsService
    {
        public bool GpsLocationAvailable => CrossGeolocator.Current.IsGeolocationAvailable && CrossGeolocator.Current.IsGeolocationEnabled;

        public Task<Position> GetCurrentPositionAsync()
            => CrossGeolocator.Current.GetPositionAsync(TimeSpan.FromSeconds(10));

        public async Task<GeoAddress> GetAddressAsync()
        {
            var position = await GetCurrentPositionAsync();
            return await GetAddressAsync(position.Latitude, position.Longitude);
        }

        /// <summary>
        /// The IGeocoder is resolved from the Autofac container on every call, so it must be
        /// registered before the first address lookup.
        /// </summary>
        public Task<GeoAddress> GetAddressAsync(double latitude, double longitude)
            => Abfallratgeber.IoC.Container.Resolve<IGeocoder>().GetAddressAsync(latitude, longitude);
    }
}
