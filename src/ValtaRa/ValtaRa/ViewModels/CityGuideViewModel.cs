/*
 * Drives a city map page and a detail panel for one chosen place. On each visit it posts a
 * "BuildMap" message from a pool task; on iOS it builds a command that posts "MoveMap", and on
 * Android it warns when geolocation is unavailable. DetailMethod copies a place's data into the
 * Detalle_* properties and opens the panel, and CloseDetalle hides it again. The phone and web
 * commands read Detalle_Phone and Detalle_URL, so they do nothing until DetailMethod has filled
 * them.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Common.Interfaces;
using MyCompanion.DataBase.Controllers;
using MyCompanion.DataBase.Models;
using MyCompanion.Services;
using Plugin.Geolocator;
using Prism.Navigation;
using Xamarin.Forms;

namespace ValtaRa.ViewModels
{
    public class CityGuideViewModel : BaseViewModel
    {
        private bool showDetalle;
        private string detalle_Type;
        private string detalle_Name;
        private string detalle_Phone;
        private string detalle_URL;
        private string detalle_Address;
        private ImageSource detalle_Image;
        private string _congressId;
        private Page _currentPage;

        private string _url;

        /// <summary>
        /// Wires every command once per instance and starts with the detail panel hidden. Each
        /// command only forwards to a private action method.
        /// </summary>
        public CityGuideViewModel(INavigationService navigationService)
        : base(navigationService)
        {
            BackCommand = new Command(async () => await BackNavigate());
            ShowDetalle = false;
            CloseDetalle = new Command(() =>
            {
                CloseDetalleAction();
            });
            CallTelCommand = new Command(() =>
            {
                CallTelCommandAction();
            });
            CallSiteCommand = new Command(() =>
            {
                CallSiteCommandAction();
            });
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // The map message is posted from a thread-pool task, so OnNavigatedTo returns without
            // waiting. MessagingCenter runs "BuildMap" subscribers on that pool thread, not on the
            // UI thread.
            Task.Run(() =>
            {
                InitializeMap();
            });

            if (IsiOS)
            {
                // This builds a new command object on every visit to the page; the property raises
                // a change, so the bound control picks up the new one.
                CurrentLocation = new Command(async () =>
                {
                    try
                    {
                        // The sender is an empty string, and subscribers to "MoveMap" run inside
                        // this try. Any exception they throw is discarded, so the command itself
                        // never throws.
                        MessagingCenter.Send("", "MoveMap");
                    }
                    catch (Exception ex)
                    {
                    }
                    ;
                });
            }

            // The check runs only on Android; iOS and other platforms get no GPS alert here.
            if (Device.OS == TargetPlatform.Android && !CrossGeolocator.Current.IsGeolocationAvailable)
            {
                ShowAlert("", "GPS is not active. Go to Settings to actívate GPS location.", "OK");
            }

            // Set to true on every visit to the page, whatever the platform or GPS state.
            IsInfoCongress = true;
        }

        private async Task InitializeMap()
        {
            MessagingCenter.Send("", "BuildMap");
        }

        public async Task GetTransport(string congressId)
        {
        }

        /// <summary>
        /// Both type and name are upper-cased, so a name of "Museo" shows as "MUSEO". name and
        /// detail must not be null, because ToUpper and the property reads would throw. ShowDetalle
        /// is set last so that the panel opens with every field already filled.
        /// </summary>
        public void DetailMethod(IDetailPlace detail, string name, TypePlace type, string address)
        {
            Detalle_Type = type.ToString().ToUpper();
            Detalle_Name = name.ToUpper();
            Detalle_Phone = detail.Phone;
            Detalle_URL = detail.Url;
            Detalle_Address = address;
            Detalle_Image = detail.ImagePlace;

            ShowDetalle = true;
        }

        private void CallSiteCommandAction()
        {
            // With a null or empty URL the command does nothing, so a place without a site gives
            // no error.
            if (!String.IsNullOrEmpty(Detalle_URL))
            {
                DependencyService.Get<ILoadWebPage>().Load(Detalle_URL);
            }
        }

        private void CallTelCommandAction()
        {
            // With a null or empty phone the command is a no-op; otherwise the platform ICall
            // service dials it.
            if (!String.IsNullOrEmpty(Detalle_Phone))
            {
                DependencyService.Get<ICall>().PhoneCall(Detalle_Phone);
            }
        }

        private void CloseDetalleAction()
        {
            ShowDetalle = false;
        }

        /// <summary>
        /// This setter and the Detalle_* setters below notify only on a real change. Setting
        /// ShowDetalle to false twice raises one notification at most.
        /// </summary>
        public bool ShowDetalle
        {
            get => showDetalle;
            set
            {
                if (showDetalle != value)
                {
                    showDetalle = value;
                    RaisePropertyChanged("ShowDetalle");
                }
            }
        }

        public string Detalle_Type
        {
            get => detalle_Type;
            set
            {
                if (detalle_Type != value)
                {
                    detalle_Type = value;
                    RaisePropertyChanged("Detalle_Type");
                }
            }
        }

        public string Detalle_Name
        {
            get => detalle_Name;
            set
            {
                if (detalle_Name != value)
                {
                    detalle_Name = value;
                    RaisePropertyChanged("Detalle_Name");
                }
            }
        }

        public string Detalle_Phone
        {
            get => detalle_Phone;
            set
            {
                if (detalle_Phone != value)
                {
                    detalle_Phone = value;
                    RaisePropertyChanged("Detalle_Phone");
                }
            }
        }

        public string Detalle_URL
        {
            get => detalle_URL;
            set
            {
                if (detalle_URL != value)
                {
                    detalle_URL = value;
                    RaisePropertyChanged("Detalle_URL");
                }
            }
        }

        public string Detalle_Address
        {
            get => detalle_Address;
            set
            {
                if (detalle_Address != value)
                {
                    detalle_Address = value;
                    RaisePropertyChanged("Detalle_Address");
                }
            }
        }

        public ImageSource Detalle_Image
        {
            get => detalle_Image;
            set
            {
                if (detalle_Image != value)
                {
                    detalle_Image = value;
                    RaisePropertyChanged("Detalle_Image");
                }
            }
        }

        public ICommand CallTelCommand { get; set; }

        public ICommand CallSiteCommand { get; set; }

        public ICommand CloseDetalle { get; set; }

        private ICommand _currentLocation;
        public ICommand CurrentLocation { get => _currentLocation; set => SetProperty(ref _currentLocation, value); }

        /// <summary>
        /// Evaluated on every read from Device.OS; it decides whether OnNavigatedTo creates the
        /// CurrentLocation command.
        /// </summary>
        public bool IsiOS => Device.OS == TargetPlatform.iOS;

        public ICommand BackCommand { get; set; }
    }
}
