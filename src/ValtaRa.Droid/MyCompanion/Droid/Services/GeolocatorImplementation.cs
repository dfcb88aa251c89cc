/*
 * Gets the Android location service when constructed and keeps the names of all its providers,
 * enabled or not, except the passive one.
 */
using Android.App;
using Android.Content;
using Android.Locations;
using System.Linq;
using MyCompanion.Services;
using Android.OS;

namespace MyCompanion.Droid.Services
{
    public class GeolocatorImplementation : IGeolocator
    {
        public GeolocatorImplementation()
        {
            this.manager = (LocationManager)Android.App.Application.Context.GetSystemService(Context.LocationService);
            this.providers = this.manager.GetProviders(false).Where(s => s != LocationManager.PassiveProvider).ToArray();
        }

        string[] providers;
        readonly LocationManager manager;
    }
}
