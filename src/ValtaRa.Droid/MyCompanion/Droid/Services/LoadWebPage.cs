/*
 * Opens a web address in the device's browser through a view intent.
 */
using Android.Content;
using MyCompanion.Services;
using System;
using Xamarin.Forms;
using Uri = Android.Net.Uri;
[assembly: Dependency(typeof(MyCompanion.Droid.Services.LoadWebPage))]
namespace MyCompanion.Droid.Services
{
    class LoadWebPage : ILoadWebPage
    {
        public bool Load(string websiteUrl)
        {
            string url = websiteUrl.ToUpperInvariant().StartsWith("HTTP") ? websiteUrl : "http://" + websiteUrl;
            var intent = new Intent(Intent.ActionView, Uri.Parse(url));
            
            Forms.Context.StartActivity(intent);

            return true;
        }
    }
}
