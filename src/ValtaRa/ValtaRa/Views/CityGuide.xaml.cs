/*
 * Shows a map page that, on a BuildMap message, loads the city guide places and the selected
 * congress's location from web services, turns each place into a CustomPin and centres the map on
 * the congress. A MoveMap message recentres the map on the device's current position instead. The
 * static currentCityGuide names the page whose MessagingCenter handlers are live, so each newly
 * built page removes its predecessor's handlers before adding its own, and only the latest page
 * reacts. BindingContext must be a CityGuideViewModel by the time BuildMap arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Interfaces;
using ValtaRa.Helpers;
using ValtaRa.ViewModels;
using ValtaRa.Views.Renders;
using MyCompanion.DataBase.Controllers;
using MyCompanion.DataBase.Models;
using MyCompanion.Helper;
using Plugin.Geolocator;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace ValtaRa.Views
{
    /// <summary>
    /// CityGuide class
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CityGuide : ContentPage
    {
        /// <summary>
        /// Holds the page that currently owns the BuildMap and MoveMap subscriptions, so a newly
        /// built page can remove the previous page's handlers before subscribing its own.
        /// </summary>
        static CityGuide currentCityGuide;
        /// <summary>
        /// Gets or sets the map view.
        /// </summary>
        /// <value>The map view.</value>
        private CMap MapView { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:ValtaRa.Views.CityGuide"/> class.
        /// </summary>
        public CityGuide()
        {
            InitializeComponent();
            MapView = MyMap;
            // On the very first page there is no previous owner, so this page stands in and the
            // unsubscribes below remove nothing.
            if (currentCityGuide == null)
            {
                currentCityGuide = this;
            }
            // Unsubscribing before currentCityGuide is reassigned drops the previous page's
            // handlers; without this, older pages would keep loading data and adding pins to their
            // own maps on every message.
            MessagingCenter.Unsubscribe<string>(currentCityGuide, nameof(MessageKey.BuildMap));
            MessagingCenter.Unsubscribe<string>(currentCityGuide, nameof(MessageKey.MoveMap));
            currentCityGuide = this;
            MessagingCenter.Subscribe<string>(currentCityGuide, nameof(MessageKey.BuildMap), (obj) =>
            {
                // The handler runs on the main thread because it reads BindingContext and changes
                // the map.
                Device.BeginInvokeOnMainThread(async () =>
                 {
                     var viewModel = (CityGuideViewModel)BindingContext;

                     // The endpoint is the GetCityGuide prefix followed by the selected congress's
                     // IdWS, so with an id of 12 the address is the prefix plus "12".
                     var data = await viewModel.GetDataWS<PlaceCityGuide>(string.Format("{0}{1}", Constantes.GetCityGuide, CongressController.Instance.ItemSelected.IdWS));
                     List<CustomPin> listCustomPin = new List<CustomPin>();
                     var congress = await viewModel.GetDataWS<MyCompanion.DataBase.Models.Congress>(string.Format("{0}{1}", Constantes.GetCongressLocation, CongressController.Instance?.ItemSelected?.IdWS));
                     // Only the first congress record is used; a null or empty result leaves
                     // congressLocation null, and the map then is not moved.
                     var congressLocation = congress?.FirstOrDefault();

                     if (data != null)
                     {
                         foreach (var cityGuide in data)
                         {
                             // Every place becomes a Restaurant pin whose action is the view
                             // model's DetailMethod, whatever the place actually is.
                             listCustomPin.Add(new CustomPin()
                             {
                                 Pin = new Pin
                                 {
                                     Address = cityGuide.Address,
                                     Position = new Position(cityGuide.Latitude, cityGuide.Longitude),
                                     Label = cityGuide.Name,
                                     Type = PinType.Place
                                 },
                                 Id = cityGuide.Id.ToString(),
                                 TypePlace = TypePlace.Restaurant,
                                 Action = viewModel.DetailMethod,
                                 Phone = cityGuide.Phone,
                                 Url = cityGuide.URL,
                                 ImagePlace=cityGuide.Image
                             });
                         }
                     }

                     // The renderer's list is replaced as a whole, and the same Pin objects are
                     // added to Pins below, so both lists share one pin per place.
                     MapView.CustomPins = new System.Collections.ObjectModel.ObservableCollection<CustomPin>(listCustomPin);
                     if (congressLocation != null)
                     {
                         Device.BeginInvokeOnMainThread(() =>
                         {
                             // Centres on the congress coordinates, cast from Latitud and Longitud
                             // to double, with a one mile radius.
                             MapView.MoveToRegion(MapSpan.FromCenterAndRadius(new Position((double)congressLocation.Latitud, (double)congressLocation.Longitud), Distance.FromMiles(1)));
                         });
                     }
                     foreach (var customPin in listCustomPin)
                     {
                         MapView.Pins.Add(customPin.Pin);
                     }
                 });
            });
            // Subscribed with this page, which is currentCityGuide now, so the next page built
            // removes it as it does for BuildMap.
            MessagingCenter.Subscribe<string>(this, nameof(MessageKey.MoveMap), async (string obj) =>
            {
                var locator = CrossGeolocator.Current;
                // The plugin takes this accuracy in metres.
                locator.DesiredAccuracy = 50;
                if (locator.IsGeolocationEnabled)
                {
                    try
                    {
                        // Waits at most one second for a fix; a timeout or failure throws and is
                        // caught below.
                        var positionCurrent = await locator.GetPositionAsync(TimeSpan.FromMilliseconds(1000));
                        MapView.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(positionCurrent.Latitude, positionCurrent.Longitude), Distance.FromMiles(1)));
                    }
                    catch (Exception)
                    {
                        // No fix in time (or none at all): the map stays where it is.
                    }
                }
            });
        }

        /// <summary>
        /// Nothing beyond the base call happens here, so this page's handlers stay subscribed until
        /// the next page is constructed.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
