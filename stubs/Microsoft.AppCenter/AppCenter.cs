// Stand-in for Microsoft.AppCenter with Analytics and Crashes (not served here): there is
// nothing to report to, so Start only records the services it was given.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static IList<Type> Services { get; } = new List<Type>();

        public static void Start(string appSecret, params Type[] services)
        {
            foreach (var service in services)
                Services.Add(service);
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
    }
}
