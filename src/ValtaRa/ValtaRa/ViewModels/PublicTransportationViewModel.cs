using Xamarin.Forms;
using System;
using System.Threading.Tasks;
using Common.Interfaces;
using MyCompanion.DataBase.Controllers;
using MyCompanion.Helper;
using Prism.Navigation;
using System.Linq;
using Rg.Plugins.Popup.Services;
using Com.OneSignal;

namespace ValtaRa.ViewModels
{
    public class PublicTransportationViewModel : BaseViewModel
    {
        public PublicTransportationViewModel(INavigationService navigationService) : base(navigationService)
        {
            BackCommand = new Command(async () => await BackNavigate());
        
        }

        public string _url { get; private set; }

     

        /// <summary>
        /// Fetches the transport document URL for the congress and downloads it into the personal
        /// folder, named after the last URL segment. _url then holds the local path that the
        /// downloader gives, or stays null or empty when there is none.
        /// </summary>
        public async Task GetTransport(string congressId)
        {
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Waiting...");
            try
            {
                var response = await GetDataWS<Transports>(string.Format("{0}{1}", Constantes.GetCongressTransport, congressId));
                _url = response.FirstOrDefault()?.Url;
                if (!string.IsNullOrEmpty(_url))
                {
                    _url = await DependencyService.Get<IDownloader>().DownloadFile(_url, _url.Substring(_url.LastIndexOf('/') + 1),false);
                }
            }
            finally
            {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            }
        }


        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // The PDF page is signalled only when a URL was found and downloaded. The message is
            // sent from the continuation, which may not run on the main thread.
            await GetTransport(CongressController.Instance.ItemSelected.IdWS.ToString()).ContinueWith(task => {
                if (!task.IsFaulted && _url != null)
                {
                    MessagingCenter.Send(_url, "LoadCityPdf");
                }
            });


        }
        public Command BackCommand{ get; set; }
    }

    public class Transports
    {
        public int Id { get; set; }
        public string Url { get; set; }

        public int Congress_Id { get; set; }
    }
}
