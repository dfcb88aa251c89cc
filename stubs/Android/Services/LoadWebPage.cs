// Stands in for src/ValtaRa.Droid/MyCompanion/Droid/Services/LoadWebPage.cs: the screen says
// what the phone's browser opens.
using MyCompanion.Services;
using ValtaRa.Droid;

namespace MyCompanion.Droid.Services
{
    class LoadWebPage : ILoadWebPage
    {
        public bool Load(string websiteUrl)
        {
            string url = websiteUrl.ToUpperInvariant().StartsWith("HTTP") ? websiteUrl : "http://" + websiteUrl;
            Platform.Notice("the browser opens " + url);
            return true;
        }
    }
}
