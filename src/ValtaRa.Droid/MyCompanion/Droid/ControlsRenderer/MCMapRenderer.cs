/*
 * Renders a CMap with Google Maps, drawing one marker per custom pin and turning a marker's
 * info-window request into a call to that pin's Action. OnElementChanged takes the element's
 * CustomPins and asks for the map asynchronously. OnMapReady stores the map and installs this
 * class as its info-window adapter. The first VisibleRegion change after pins exist draws the
 * markers, and isDrawn keeps them from being redrawn.
 */
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Common.Interfaces;
using ValtaRa.Droid;
using ValtaRa.Views.Renders;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Maps.Android;
using Xamarin.Forms.Platform.Android;
using Resource = ValtaRa.Droid.Resource;

[assembly: ExportRenderer(typeof(CMap), typeof(MyCompanion.Droid.ControlsRenderer.MCMapRenderer))]
namespace MyCompanion.Droid.ControlsRenderer
{
    public class MCMapRenderer : MapRenderer, GoogleMap.IInfoWindowAdapter, IOnMapReadyCallback
    {
        GoogleMap map;
        /// <summary>
        /// Once true, later VisibleRegion changes leave the markers as they are, even if CustomPins
        /// changes.
        /// </summary>
        bool isDrawn = false;
        ObservableCollection<ValtaRa.Views.Renders.CustomPin> customPins;

        public MCMapRenderer(Context context) : base(context)
        {
        }

        public Android.Views.View GetInfoContents(Marker marker)
        {
            // A marker is matched to its pin by exact equality of both coordinates. The first pin
            // at that position wins.
            var pin = customPins.FirstOrDefault(c => c.Pin.Position.Latitude == marker.Position.Latitude && c.Pin.Position.Longitude == marker.Position.Longitude);

            pin.Action.Invoke(pin, pin.Pin.Label, pin.TypePlace, pin.Pin.Address);


            // No custom view is returned; invoking the pin's Action is the whole response.
            return null;
        }

        protected override void OnMapReady(GoogleMap map)
        {
            base.OnMapReady(map);

            this.map = map;

            map.InfoWindowClick += OnInfoWindowClick;
            // Installing this adapter routes info-window requests to GetInfoWindow and
            // GetInfoContents.
            map.SetInfoWindowAdapter(this);
        }

        void OnInfoWindowClick(object sender, GoogleMap.InfoWindowClickEventArgs e)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Map> e)
        {
            base.OnElementChanged(e);


            if (e.OldElement != null && map != null)
            {
                map.InfoWindowClick -= OnInfoWindowClick;
            }

            if (e.NewElement != null)
            {

                var formsMap = (CMap)e.NewElement;
                // The same collection instance is kept, so items added to it later are present
                // when the markers are drawn.
                customPins = formsMap.CustomPins;
                if (Control != null)
                {
                    Control.GetMapAsync(this);
                }
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            var map = (CMap)sender;
            if (map != null)
            {
                // A null CustomPins keeps the previously held collection.
                this.customPins = map.CustomPins ?? this.customPins;
            }

            if (e.PropertyName.Equals("VisibleRegion") && !isDrawn)
            {
                if (customPins != null)
                {
                    // Clear removes all markers before each pin is drawn with the same drawable
                    // icon.
                    this.map.Clear();

                    foreach (var pin in customPins)
                    {
                        var marker = new MarkerOptions();
                        marker.SetPosition(new LatLng(pin.Pin.Position.Latitude, pin.Pin.Position.Longitude));
                        marker.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.ic_marker_save));
                        this.map.AddMarker(marker).HideInfoWindow();
                    }
                    isDrawn = true;
                }
            }
        }

        public Android.Views.View GetInfoWindow(Marker marker)
        {
            return null;
        }
    }
}
