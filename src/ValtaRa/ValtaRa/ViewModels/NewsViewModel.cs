/*
 * Shows a news list, either general news or the news of one congress, held in the All collection.
 * Both constructors start LoadData, which posts GetDataWaiting to the main thread. GetDataWaiting
 * fills All from the local store first. With internet access it then syncs the store with the web
 * service in UpdateLocalStore and rebuilds All from the store. Items read from the store are
 * copied by CloneObjectUpdated, which adds the type icon and the downloaded image, and are sorted
 * by Range, highest first. The busy flags are raised only when the store holds no news, so a
 * spinner shows only until the first sync ends.
 */
using Common;
using MyCompanion.DataBase.Controllers;
using MyCompanion.DataBase.Models;
using MyCompanion.Models;
using Prism.Navigation;
using System;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System.Threading;
using MyCompanion.Helper;

namespace ValtaRa.ViewModels
{
    public class NewsViewModel : BaseViewModel
    {
        /// <summary>
        /// True for general news and false for the news of one congress. It picks the query for the
        /// service request and the local list that is checked for deletions.
        /// </summary>
        bool isGeneral;
        /// <summary>
        /// Congress id passed to the constructor. It stays null in general mode and is used only to
        /// find local news to delete after a sync.
        /// </summary>
        string congressId;
        #region Properties
        /// <summary>
        /// Values run from 0 to 8 in this order and are matched to News.Type by a cast in
        /// CloneObjectUpdated, so a Type of 2 gives Research.
        /// </summary>
        enum IconNews
            {
                News,
                Events,
                Research,
                Talk,
                Discover,
                Rewards,
                Interview,
                Favorite,
                Information
            }
        private Command UpdateNewsCommand;

        private bool isBusy;

        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }

        /// <summary>
        /// Created on first access and runnable only while IsBusy is false. The IsBusy setter does
        /// not requery it, so GetDataWaiting calls ChangeCanExecute after each change.
        /// </summary>
        public Command GetLatestNewsCommand
        {

            get
            {
                return UpdateNewsCommand ??
                        (UpdateNewsCommand = new Command(ExecuteGetLatestCommand, () => !IsBusy));
            }
        }


        public Command BackCommand { get; set; }

        async void ExecuteGetLatestCommand()
        {
            await GetDataWaiting();
        }
        private bool _isTabVisible;
        ObservableCollection<News> _all;
        /// <summary>
        /// Congress mode marks the view as congress info and loads that congress's news in the
        /// background.
        /// </summary>
        public NewsViewModel(string congressId)
        {

            IsInfoCongress = true;
            isGeneral = false;
            this.congressId = congressId;
            // LoadData runs on a pool thread and hands GetDataWaiting to the main thread, where
            // the bound properties are set.
            Task.Run(() =>
            {
                LoadData();
            });
            BackCommand = new Command(
               () =>
               {
                   // Only sends the string "0" under the message name "Back". No navigation
                   // happens in this class.
                   MessagingCenter.Send("0", "Back");
               });
        }

        /// <summary>
        /// General mode shows the tab and loads news that is not tied to one congress.
        /// </summary>
        public NewsViewModel()
        {

            IsInfoCongress = false;
            IsTabVisible = true;
            isGeneral = true;
            Task.Run(() =>
            {
                LoadData();
            });
            BackCommand = new Command(
               () =>
               {
                   MessagingCenter.Send("0", "Back");
               });
        }

        public ObservableCollection<News> All
        {
            get
            {
                return _all;
            }
            set
            {
                _all = value;
                RaisePropertyChanged(nameof(All));
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns right after queuing the work, so awaiting it does not wait for the data.
        /// </summary>
        internal async Task LoadData()
        {
            
            Task.Factory.StartNew(async () => {
                Device.BeginInvokeOnMainThread(async () => { await GetDataWaiting(); });
            }, CancellationToken.None, TaskCreationOptions.DenyChildAttach,TaskScheduler.Default);
        }
        private async Task GetDataWaiting()
        {
            // IsBusy is set only when the store was empty, so this guard holds off overlapping
            // runs only during that first load.
            if (IsBusy)
            {
                return;
            }
            List<News> ItemsSQLITE = await GetAllNewsSQLITE();

            // Busy is raised only when nothing is cached, so cached news shows at once without a
            // spinner.
            if (!ItemsSQLITE.Any())
            {
                if (Device.OS == TargetPlatform.iOS)
                    IsBusyIOS = true;
                IsBusy = true;
            }


            GetLatestNewsCommand.ChangeCanExecute();
            await FillListAll(ItemsSQLITE);

            IsBusy = false;
            if (Device.OS == TargetPlatform.iOS)
                IsBusyIOS = false;

            GetLatestNewsCommand.ChangeCanExecute();
        }

        /// <summary>
        /// With an empty store the server sync is awaited, so the spinner stays up until it ends.
        /// Otherwise the sync is queued on the main thread and this method returns, so the busy
        /// flags drop while cached news is shown.
        /// </summary>
        private async Task FillListAll(List<News> ItemsSQLITE)
        {
            if (HasAnyChange(ItemsSQLITE)) //Update All container
            {
                All = new ObservableCollection<News>(ItemsSQLITE);
            }
            if (!ItemsSQLITE.Any()) //if is empty or dont have data first always go and fill All list
            {
                   await FillListView();
            }
            else
            {
                Task.Factory.StartNew(async () => {
                    Device.BeginInvokeOnMainThread(async () => { await FillListView(); });
                });
            }
        }
        
        /// <summary>
        /// Returns true as soon as one item of the new list is missing from All by IDWS, or differs
        /// by NewsController.HasChange. Items that exist only in All don't count, and an empty list
        /// against a filled All gives false. Example: All holds IDWS 1 and 2 and the list holds 1,
        /// 2 and 3; 3 is not found, so the result is true.
        /// </summary>
        private bool HasAnyChange(List<News> ItemsSQLITE)
        {

            if (ItemsSQLITE == null)
                return false;
            if (All == null)
                return true;

            bool changed = false; ;
            foreach (News item in ItemsSQLITE)
            {
                News local = All.FirstOrDefault(a => a.IDWS == item.IDWS);
                
                if(local == null){
                    changed = true;
                }
                else{
                    changed = NewsController.HasChange(item,local);
                }
                if (changed)
                    break;

            }
            return changed;
        }
        private async Task FillListView()
        {
            bool somethingChanged = false;
            // All is rebuilt from the store after every sync made with internet access, whatever
            // UpdateLocalStore returns. Without access All stays as it is.
            if (CheckInternetAccess())
            {
                await UpdateLocalStore();
                somethingChanged = true;

            }


            if (somethingChanged)
            {

                List<News> ItemsSQLITE = await GetAllNewsSQLITE();
                All = new ObservableCollection<News>(ItemsSQLITE);
            }

        }
        private async Task<List<News>> GetAllNewsSQLITE()
        {
            List<News> FinalList = new List<News>();
            // The store key is the selected congress's IdWS, or "0" when none is selected, not the
            // congressId field.
            List<News> ItemsSQLITE = NewsController.Instance.GetNews(isGeneral, CongressController.Instance.ItemSelected == null ? "0" : CongressController.Instance.ItemSelected.IdWS.ToString());
            foreach (News item in ItemsSQLITE)
                FinalList.Add(await CloneObjectUpdated(item));
            // Each item is cloned in turn, then the list is sorted so the highest Range comes
            // first.
            return FinalList.OrderByDescending(a=>a.Range).ToList();
        }

        /// <summary>
        /// Update all the news local that doesnt exist
        /// </summary>
        /// <returns></returns>
        private async Task<bool> UpdateLocalStore()
        {
            bool hasChange = false;
            List<int> IDsServer = new List<int>();
            // idCongress is "0" in general mode, otherwise the selected congress's IdWS, or 0 when
            // none is selected. isGeneral is written by bool.ToString as True or False.
            var servicenews = string.Format("{0}?idCongress={1}&isGeneral={2}", Constantes.ServiceNews, isGeneral ? "0" : (CongressController.Instance?.ItemSelected?.IdWS ?? 0).ToString(), isGeneral);
            var TaskNewsWS = await GetDataWS<News>(servicenews);
            foreach (News item in TaskNewsWS)
            {
                IDsServer.Add(item.Id);
                // Local news is looked up by the server Id, which is stored as IDWS on insert.
                News localNews = NewsController.Instance.GetNew(item.Id);
                if (localNews == null)
                {
                    // A new item gets its IDWS and, outside general mode, the congress id. When
                    // Image is set it also gets an image from that address, and new Uri throws for
                    // a string that is not an absolute address.
                    item.IDWS = item.Id; //Id from webserver
                    if (!isGeneral)
                        item.Congress_Id = CongressController.Instance.ItemSelected.IdWS.ToString();
                    //llenar imagen
                    if (!string.IsNullOrEmpty(item.Image))
                         item.NewsImage = ImageSource.FromUri(new Uri(item.Image)); 

                    NewsController.Instance.AddNew(item);
                    hasChange = true;
                }
                else
                {
                    // An Image that differs from the stored one counts as a change even if
                    // UpdateNew reports none.
                    if (item.Image != localNews.Image)
                    {
                        //Poner imagen nueva
                        item.NewsImage = item.Image;
                        hasChange = true;
                    }
                    bool update = NewsController.Instance.UpdateNew(item, localNews);
                    hasChange = update || hasChange;
                }
            }

            //Verificar si quedaron registros que antes estan en el server y ahora no
            foreach (News localNew in NewsController.Instance.GetNews(isGeneral, congressId).ToList())
            {
                // Local news whose IDWS the server no longer sends is deleted. For example, server
                // Ids 5 and 7 against local 5 and 6 delete 6. The local list here is read with the
                // congressId field.
                if (!IDsServer.Any(a => a == localNew.IDWS))
                {
                    NewsController.Instance.DeleteNew(localNew);
                    hasChange = true;
                }
            }
            return hasChange;
        }

        /// <summary>
        /// Builds a fresh News with the shown fields plus the icon for its Type. NewsImage is
        /// loaded from the downloaded file named by LocalImage. On iOS NewsImage stays unset when
        /// LocalImage is null; on other platforms it is an empty string when LocalImage is null or
        /// empty.
        /// </summary>
        private async Task<News> CloneObjectUpdated(News CNew)
        {
            var NewItem = new News()
            {
                Type = CNew.Type,
                Date = CNew.Date,
                Image = CNew.Image,
                Title = CNew.Title,
                Detail = CNew.Detail,
                IDWS = CNew.IDWS,
                TypeOfNews = GetIconNews((IconNews)CNew.Type),
                LocalImage = CNew.LocalImage,
                Range = CNew.Range,
                IsGeneral = CNew.IsGeneral
            };
            if (Device.OS == TargetPlatform.iOS)
            {

                if (CNew.LocalImage != null)
                    NewItem.NewsImage = await DependencyService.Get<Common.Interfaces.IDownloader>().LoadDownloadedImage(CNew.LocalImage, 30, 100);
            }
            else
                NewItem.NewsImage = string.IsNullOrEmpty(CNew.LocalImage) ? string.Empty : await DependencyService.Get<Common.Interfaces.IDownloader>().LoadDownloadedImage(CNew.LocalImage, 30, 100);
            return NewItem;
        }
        /// <summary>
        /// Maps each type to its image constant, with Events mapped to the workshops image. A Type
        /// outside 0 to 8 gives null.
        /// </summary>
        private ImageSource GetIconNews(IconNews icon)
        {
            switch (icon)
            {
                case IconNews.News:
                    return Constants.NewsImageSource;
                case IconNews.Events:
                    return Constants.WorkshopsImageSource;
                case IconNews.Research:
                    return Constants.ResearchImageSource;
                case IconNews.Talk:
                    return Constants.TalkImageSource;
                case IconNews.Rewards:
                    return Constants.RewardsImageSource;
                case IconNews.Interview:
                    return Constants.InterviewImageSource;
                case IconNews.Favorite:
                    return Constants.FavoriteImageSource;
                case IconNews.Information:
                    return Constants.InfoImageSource;
                    case IconNews.Discover:
                    return Constants.DiscoverImageSource;
                default:
                    return null;
            }
        }
        #endregion
        /// <summary>
        /// Set to true only by the parameterless constructor.
        /// </summary>
        public bool IsTabVisible
        {
            get { return _isTabVisible; }
            set
            {
                _isTabVisible = value;
                RaisePropertyChanged(nameof(IsTabVisible));
            }
        }
    }
}
