/*
 * Lists the congresses of one kind (past, current or coming), keeps the local database in step
 * with the web service, and opens the congress menu for the chosen one. OnNavigatedTo reads the
 * "typeCongress" parameter, sets the title, stores the type and then calls LoadData. LoadData
 * downloads the list, upserts each congress, deletes local ones that are no longer listed and
 * replaces the bound collection. Choosing a congress stores it in the shared ItemSelected, which
 * later pages such as CongressPhotosViewModel read.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Acr.UserDialogs;
using Common.Interfaces;
using MyCompanion.DataBase.Controllers;
using MyCompanion.DataBase.Models;
using MyCompanion.Helper;
using MyCompanion.Services;
using Newtonsoft.Json.Linq;
using Prism.Navigation;
using Xamarin.Forms;

namespace ValtaRa.ViewModels
{
    public class CongressViewModel : BaseViewModel
    {
        private INavigationService _navigationService;
        /// <summary>
        /// Set in OnNavigatedTo before LoadData runs; GetLatestCongressCommand reloads the last
        /// type. It is 0 until the first navigation that carries a type.
        /// </summary>
        private int typeCongress;
        private string _title;
        private bool _isBusy;
        private ObservableCollection<Congress> _congressCollection;
        private Congress _congressSelected;

        public CongressViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            Back = new Command(async () => await _navigationService.GoBackAsync());
            GetLatestCongressCommand = new Command(() => LoadData());
        }

        private void LoadData()
        {
            // The list comes from the web service filtered by type, and the continuation runs off
            // the calling thread once the download ends. The page shows busy while it downloads.
            IsBusy = true;
            GetDataWS<Congress>($"{Constantes.ServiceCongressTypes}{typeCongress}")
                .ContinueWith(async task =>
                {
                    // The awaited task is already complete here, so this returns its list without
                    // waiting.
                    List<Congress> list = await task;
                    foreach (Congress o in list)
                    {
                        // The server Id is copied into IdWS; CongressPhotosViewModel later uses
                        // IdWS as its congress id.
                        o.IdWS = o.Id;
                        BaseController<Congress, CongressController>.Instance.AddOrUpdateCongress(o);
                    }

                    // Runs after all upserts, so every congress in the download stays and only
                    // rows absent from it are removed.
                    BaseController<Congress, CongressController>.Instance.DeleteCongressIfNotExist(list);
                    // A new collection replaces the old one, and the setter raises the change so
                    // the bound list refreshes.
                    CongressCollection = new ObservableCollection<Congress>(list);
                    IsBusy = false;
                });
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Without the parameter, the method returns before base.OnNavigatedTo and LoadData,
            // and the title and list keep their earlier values.
            if (parameters["typeCongress"] == null)
            {
                return;
            }

            // int.Parse throws on a value that is not numeric. Any number other than Past or
            // Current shows "COMING SOON".
            var type = int.Parse(parameters["typeCongress"].ToString());
            if (type == (int)TypeMenuCongress.Past)
            {
                Title = "PAST EVENT";
            }else if (type == (int)TypeMenuCongress.Current)
            {
                Title = "CURRENT EVENT";
            }
            else
            {
                Title = "COMING SOON";
            }

            // Stored before LoadData, because LoadData appends it to the service URL.
            typeCongress = type;

            base.OnNavigatedTo(parameters);
            LoadData();
        }

        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                _isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        public ObservableCollection<Congress> CongressCollection
        {
            get => _congressCollection;
            set
            {
                _congressCollection = value;
                RaisePropertyChanged(nameof(CongressCollection));
            }
        }

        public Congress CongressSelected
        {
            get => _congressSelected;
            set
            {
                // A null selection is ignored, so clearing the selection never navigates. Choosing
                // the same congress again still navigates, since there is no equality check.
                if (value != null)
                {
                    _congressSelected = value;
                    // ItemSelected is set before navigating, so the menu and the pages after it
                    // read this congress.
                    BaseController<Congress, CongressController>.Instance.ItemSelected = _congressSelected;
                    _navigationService.NavigateAsync("CongressMenu");
                    RaisePropertyChanged(nameof(CongressSelected));
                }
            }
        }

        public Command GetLatestCongressCommand { get; set; }
        public Command Back { get; set; }
    }
}
