/*
 * Gets the device position through the Geolocator and Permissions plugins and stores it in the app
 * session under the current-position key. RequestLocation checks location permission and asks for
 * it if needed. It returns null when permission is refused or geolocation is off, and otherwise
 * starts continuous listening and then takes a single fix in at most three attempts. While
 * listening, each position change is written under the same session key. StopListening, which
 * Dispose also runs, ends the listening and detaches that handler.
 */
using System;
using System.Threading.Tasks;
using TalvoMex.Core.Location;
using TalvoMex.Core.ViewModels.Common;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Calnetro.Core.Session;

namespace TalvoMex.Droid.Location
{
    public class LocationService : ILocationService, IDisposable
    {
        /// <summary>
        /// Property for returning whether or not location services is enabled
        /// </summary>
        public bool IsLocationServicesEnabled => CrossGeolocator.Current.IsGeolocationEnabled;

        /// <summary>
        /// current location
        /// </summary>
        public Position Position { get; set; }

        public IGeolocator Locator => CrossGeolocator.Current;

        public async Task<Position> RequestLocation()
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
            if (status != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Location);
                status = results[Permission.Location];
            }

            if (status == PermissionStatus.Granted)
            {
                if (!Locator.IsGeolocationEnabled)
                {
                    return null;
                }

                // Listening starts before the one-off fix, so the session entry keeps updating
                // after this method returns, until StopListening or Dispose.
                StartListening();
                Locator.DesiredAccuracy = 50;
                int retry = 0;
                Position currentPosition;
                // Each attempt waits up to 10 seconds. Because retry grows in finally after every
                // attempt, failures at retry 0 and 1 lead to another try and the third failure, at
                // retry 2, is rethrown.
                while (true)
                {
                    try
                    {
                        currentPosition = await Locator.GetPositionAsync(TimeSpan.FromSeconds(10));
                        BaseAppSession.Current.Add(BaseViewModel.CurrentPositionKey, currentPosition);
                        break;
                    }
                    catch (Exception e)
                    {
                        if (retry >= 2)
                        {
                            throw e;
                        }
                    }
                    finally
                    {
                        retry++;
                    }
                }

                return currentPosition;
            }

            return null;
        }

        public void StartListening()
        {
            // The IsListening check keeps repeated calls from starting again and subscribing the
            // handler a second time.
            if (!Locator.IsListening)
            {
                // Asks for updates at least 10 seconds apart with no minimum distance; the
                // returned task is not awaited before the handler is attached.
                Locator.StartListeningAsync(TimeSpan.FromSeconds(10), 0);
                Locator.PositionChanged += Locator_PositionChanged;
            }
        }

        public void StopListening()
        {
            //stop listening if already started
            if (Locator.IsListening)
            {
                Locator.StopListeningAsync();
                Locator.PositionChanged -= Locator_PositionChanged;
            }
        }


        void Locator_PositionChanged(object sender, PositionEventArgs e)
        {
            // Writes each reported position under the same key RequestLocation uses.
            BaseAppSession.Current.Add(BaseViewModel.CurrentPositionKey, e.Position);
        }

        public void Dispose()
        {
            StopListening();
        }
    }
}
