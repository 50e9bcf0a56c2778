// Stand-in for the Plugin.Geolocator library (no GPS): answers the position a run or a test sets.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public Position() { }
        public Position(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public DateTimeOffset Timestamp { get; set; }
    }

    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }
        bool IsGeolocationAvailable { get; }
        bool IsGeolocationEnabled { get; }
        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
    }
}

namespace Plugin.Geolocator
{
    using Plugin.Geolocator.Abstractions;

    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; set; } = new SettableGeolocator();
    }

    /// <summary>Answers the position set (null: none found); fails when unavailable or disabled.</summary>
    public sealed class SettableGeolocator : IGeolocator
    {
        public double DesiredAccuracy { get; set; } = 100;
        public bool IsGeolocationAvailable { get; set; } = true;
        public bool IsGeolocationEnabled { get; set; } = true;
        public Position Position { get; set; } = new Position(50.9375, 6.9603);

        /// <summary>
        /// Ignores timeout, token and includeHeading, which the plugin honours, and answers at once
        /// with a copy holding only the coordinates and the current time, or null when Position is
        /// null.
        /// </summary>
        public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
        {
            if (!IsGeolocationAvailable || !IsGeolocationEnabled)
                return Task.FromException<Position>(new InvalidOperationException("Geolocation is not available"));
            var p = Position;
            return Task.FromResult(p == null ? null : new Position(p.Latitude, p.Longitude) { Timestamp = DateTimeOffset.Now });
        }
    }
}
