/*
 * Places a phone call with an ActionCall intent, with the number percent-escaped into a tel: URI.
 * It returns true whenever the activity starts without throwing.
 */
using Android.Content;
using Java.Net;
using MyCompanion.Services;
using System;
using Xamarin.Forms;
using Uri = Android.Net.Uri;

[assembly: Dependency(typeof(MyCompanion.Droid.Services.Call))]
namespace MyCompanion.Droid.Services
{
    class Call : ICall
    {
        public bool PhoneCall(string PhoneNumber)
        {
            var uri = Android.Net.Uri.Parse("tel:" + System.Uri.EscapeDataString(PhoneNumber));

            var intent = new Intent(Intent.ActionCall,uri);
            Forms.Context.StartActivity(intent);

            return true;
        }
    }
}
