using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace TalvoMex.Core.Location
{
    /// <summary>
    /// The device location, implemented by the platform project
    /// (TalvoMex.Droid.Location.LocationService).
    /// </summary>
    public interface ILocationService
    {
        bool IsLocationServicesEnabled { get; }

        Position Position { get; set; }

        IGeolocator Locator { get; }

        Task<Position> RequestLocation();

        void StartListening();

        void StopListening();
    }
}
