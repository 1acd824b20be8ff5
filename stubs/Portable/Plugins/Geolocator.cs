// Stand-in for Plugin.Geolocator (Xam.Plugin.Geolocator): a device that is always at one place, which a test or the host may move.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public Position()
        {
        }

        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class PositionEventArgs : EventArgs
    {
        public PositionEventArgs(Position position)
        {
            Position = position;
        }

        public Position Position { get; }
    }

    public class ListenerSettings
    {
    }

    public interface IGeolocator
    {
        bool IsGeolocationEnabled { get; }
        double DesiredAccuracy { get; set; }
        bool IsListening { get; }

        event EventHandler<PositionEventArgs> PositionChanged;

        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
        Task<bool> StartListeningAsync(TimeSpan minTime, double minDistance, bool includeHeading = false, ListenerSettings settings = null);
        Task<bool> StopListeningAsync();
    }
}

namespace Plugin.Geolocator
{
    using Plugin.Geolocator.Abstractions;

    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new GeolocatorImplementation();
    }

    public class GeolocatorImplementation : IGeolocator
    {
        Position _position = new Position(28.6139, 77.2090);

        public event EventHandler<PositionEventArgs> PositionChanged;

        /// <summary>Settable, so a test can turn location services off.</summary>
        public bool IsGeolocationEnabled { get; set; } = true;
        public double DesiredAccuracy { get; set; } = 100;
        public bool IsListening { get; private set; }

        /// <summary>Where the device is. Setting it moves the device and, while listening, raises PositionChanged.</summary>
        public Position Position
        {
            get { return new Position(_position.Latitude, _position.Longitude); }
            set
            {
                _position = new Position(value.Latitude, value.Longitude);
                if (IsListening)
                    PositionChanged?.Invoke(this, new PositionEventArgs(Position));
            }
        }

        public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
        {
            if (!IsGeolocationEnabled)
                return Task.FromException<Position>(new InvalidOperationException("Location services are off."));
            return Task.FromResult(Position);
        }

        public Task<bool> StartListeningAsync(TimeSpan minTime, double minDistance, bool includeHeading = false, ListenerSettings settings = null)
        {
            IsListening = true;
            return Task.FromResult(true);
        }

        public Task<bool> StopListeningAsync()
        {
            IsListening = false;
            return Task.FromResult(true);
        }
    }
}
