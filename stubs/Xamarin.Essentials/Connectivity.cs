// Stand-in for Xamarin.Essentials' Connectivity (the served library throws off-device): the
// device's network state, which the platform (the Android stand-in) sets.
namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;
    }
}
