using Acr.UserDialogs;
using Common;
using Common.Interfaces;
using ValtaRa.Models;
using MyCompanion.DataBase.Controllers;
using MyCompanion.Helper;
using Prism.Navigation;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ValtaRa.ViewModels
{
    /// <summary>
    /// Shows the venue map PDF of the currently selected congress.
    /// </summary>
    public class MapsViewModel: BaseViewModel
    {
        private string _url;

        public MapsViewModel(INavigationService navigationService) : base(navigationService)
        {
            Backcommand = new Command(async () => {
                await BackNavigate();
            });
        }
        private string _pdfPath;
        public string PdfPath { get=>_pdfPath; set=>SetProperty(ref _pdfPath,value); }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // CongressController.Instance.ItemSelected must be set before navigating here. The
            // continuation may run off the UI thread, so PdfPath is set via the main thread, and
            // only when a map was found and downloaded.
            GetMaps(CongressController.Instance.ItemSelected.IdWS.ToString()).ContinueWith(e=> {
                if (!e.IsFaulted)
                {
                    Device.BeginInvokeOnMainThread(()=> {
                        if (!string.IsNullOrEmpty(_url))
                        {
                            PdfPath = _url;
                        }
                    });
                }
            });
        }
        /// <summary>
        /// Only the first map returned is used. It is saved under the text after the last '/' in
        /// its URL, so a URL ending in /maps/hall.pdf becomes hall.pdf in PersonalFolder. _url then
        /// holds the local path that the downloader gives.
        /// </summary>
        public async Task GetMaps(string congressId)
        { 
            UserDialogs.Instance.ShowLoading("Waiting...");
            try
            {
                var response = await GetDataWS<Maps>($"{Constantes.GetCongressMaps}{congressId}");
                _url=response.FirstOrDefault()?.Url;
                if (!string.IsNullOrEmpty(_url))
                {
                    _url = await DependencyService.Get<IDownloader>().DownloadFile(_url, _url.Substring(_url.LastIndexOf('/') + 1), false);
                }
            }
            finally
            {
                UserDialogs.Instance.HideLoading();
            }
        }
        public Command Backcommand { get; set; }
    }
    /// <summary>
    /// Property names match the fields of the map service's JSON, including Congress_Id.
    /// </summary>
    public class Maps
    {
        public int Id { get; set; }
        public string Url { get; set; }
        public int Congress_Id { get; set; }
    }
}
