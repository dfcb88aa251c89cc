// Stand-in for Plugin.Geolocator (not served here): the device's location service, whose state
// the platform sets.
using System;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }
        bool IsGeolocationAvailable { get; }
        bool IsGeolocationEnabled { get; }
        Task<Position> GetPositionAsync(TimeSpan? timeout = null);
    }
}

namespace Plugin.Geolocator
{
    public class GeolocatorImplementation : IGeolocator
    {
        public double DesiredAccuracy { get; set; } = 100;
        public bool IsGeolocationAvailable { get; set; } = true;
        public bool IsGeolocationEnabled { get; set; } = true;

        /// <summary>Where the device is.</summary>
        public Position Position { get; set; } = new Position();

        /// <summary>
        /// Ignores the timeout and returns the set Position at once, unlike the plugin, which asks
        /// the device's location service.
        /// </summary>
        public Task<Position> GetPositionAsync(TimeSpan? timeout = null) => Task.FromResult(Position);
    }

    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new GeolocatorImplementation();
    }
}
