/*
 * Hosts the Xamarin.Forms app in a portrait-locked activity. OnCreate sets the tab and toolbar
 * layouts, initializes Forms, maps and the plugins the shared code uses, and configures image
 * loading with 20-second HTTP timeouts. It then loads App with a Prism initializer that registers
 * no platform types.
 */
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Prism;
using Prism.Ioc;
using Xamarin.Forms;
using Common.Interfaces;
using FFImageLoading.Forms.Platform;
using FFImageLoading.Config;
using FFImageLoading;


namespace ValtaRa.Droid
{
    /// <summary>
    /// Screen-size and orientation changes are declared as handled, so they do not recreate the
    /// activity. Another activity is the launcher entry.
    /// </summary>
    [Activity(Label = "ValtaRa", Icon = "@mipmap/icon", Theme = "@style/MainTheme", MainLauncher = false, 
        ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // These layouts must be set before base.OnCreate, which reads them.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            base.OnCreate(savedInstanceState);

            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            Xamarin.FormsMaps.Init(this, savedInstanceState);

            Acr.UserDialogs.UserDialogs.Init(this);

            Sharpnado.Presentation.Forms.Droid.SharpnadoInitializer.Initialize(false);

            Plugin.Iconize.Iconize.Init(Resource.Id.toolbar, Resource.Id.sliding_tabs);

            CachedImageRenderer.Init(true);

            var config = new Configuration()
            {

                HttpHeadersTimeout = 20,

                HttpReadTimeout = 20
            };

            
            ImageService.Instance.Initialize(config);

            // The app loads after this call, so the current activity is set before shared code
            // reaches services such as CalendarEvent that read it.
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(this, savedInstanceState);

            ImageCircle.Forms.Plugin.Droid.ImageCircleRenderer.Init();


            Rg.Plugins.Popup.Popup.Init(this, savedInstanceState);


            LoadApplication(new App(new AndroidInitializer()));
        }

        

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Results are forwarded to the Permissions plugin so its pending permission requests
            // can complete.
            Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Base is not called, so the back button never closes the activity.
        /// </summary>
        public override void OnBackPressed()
        {
            
        }

        public class AndroidInitializer : IPlatformInitializer
        {
            public void RegisterTypes(IContainerRegistry container)
            {
            }
        }
    }
}
