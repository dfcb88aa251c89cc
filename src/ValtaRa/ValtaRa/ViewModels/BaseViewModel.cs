/*
 * Base view model for the app's Prism and Xamarin.Forms pages. It holds the navigation-bar images,
 * the tab-selection state and the commands for going home or to the profile. It also provides HTTP
 * helpers that call a web service with a bearer token, and a photo sync between local image
 * records and blob storage. The page constructor reads the congress currently selected in the
 * shared congress controller to pick images, the Home action and the congress used by the photo
 * sync. All request helpers share one HttpClient and one response field, and callers read that
 * field's status after a helper returns.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using MyCompanion.DataBase;
using MyCompanion.Models;
using Plugin.Iconize;
using Prism.Mvvm;
using Prism.Navigation;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Acr.UserDialogs;
using System.Threading.Tasks;
using MyCompanion.DataBase.Models;
using MyCompanion.DataBase.Controllers;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System.Net.Http.Headers;
using MyCompanion.Services;
using System.IO;
using MyCompanion.Helper;
using System.Windows.Input;
using System.Linq;
using System.Reflection;

namespace ValtaRa.ViewModels
{
    /// <summary>
    /// Pages derive from this class. Prism calls the navigation and destroy hooks at the end, and
    /// subclasses override them and ActionTab.
    /// </summary>
    public class BaseViewModel : BindableBase, INavigationAware, INavigatedAware, IDestructible
    {
        private string CongressId;
        bool isBusyIOS;
        /// <summary>
        /// Busy flag for the views. SaveNotesPhotos clears it when a sync ends or cannot start, but
        /// nothing here sets it to true.
        /// </summary>
        public bool Progress
        {
            get => _progress;
            set
            {
                _progress = value;
                this.RaisePropertyChanged(nameof(Progress));
            }
        }
        public bool IsBusyIOS
        {
            get => isBusyIOS;
            set
            {
                isBusyIOS = value;
                this.RaisePropertyChanged(nameof(IsBusyIOS));
            }
        }
        INavigationService _navigationService;

        /// <summary>
        /// Accepts a local part of word characters, dots and hyphens, one @, a domain label of word
        /// characters and hyphens, then one or more dot suffixes of at least two word characters
        /// each. A domain ending in a one-character suffix such as x.y fails, and null is matched
        /// as an empty string, which fails.
        /// </summary>
        protected bool ValidateEmail(string email)
        {
            email = email ?? string.Empty;
            var rg = new System.Text.RegularExpressions.Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$");

            return rg.Match(email).Success;
        }
        /// <summary>
        /// Chains to the page constructor with a new empty Page, so all of that setup runs first.
        /// The two commands below then replace the GotoHome and GotoProfile instances it created.
        /// </summary>
        public BaseViewModel(INavigationService navigationService) : this(new Page(), navigationService)
        {
            _navigationService = navigationService;
            GotoHome = new Command(async () =>
            {

                var parameters = new NavigationParameters();
                parameters.Add("setPosition", 0);
                // Clearing the selected congress before navigating means the next view model built
                // sees no congress, so its Home button becomes Logout.
                BaseController<Congress, CongressController>.Instance.ItemSelected = null;
                await _navigationService.NavigateAsync("HomeView");
            });
            GotoProfile = new Command(async () =>
            {
                NavigationParameters parameters = new NavigationParameters();
                BaseController<Congress, CongressController>.Instance.ItemSelected = null;
                // Position 4 is passed to HomeView, which reads setPosition to choose what to
                // show.
                parameters.Add("setPosition", 4);
                await _navigationService.NavigateAsync("HomeView", parameters);
            });
        }
        public BaseViewModel(Page currentPage, INavigationService navigationService)
        {
            _navigationService = navigationService;
            _currentPage = currentPage;
            // CongressId is captured once, at construction. Selecting another congress later does
            // not change it, so the photo filter, the photo post and the photo download query keep
            // using the congress that was selected when this view model was built.
            CongressId = BaseController<Congress, CongressController>.Instance?.ItemSelected?.IdWS.ToString();
            // The app draws its own bar from the image and tab properties below, so the platform
            // navigation bar is hidden on the page.
            NavigationPage.SetHasNavigationBar(currentPage, false);
            // These run before the commands are built, so the images already reflect the selected
            // congress when the page binds.
            SetNavigationBarDefault();
            SetNavigationBarSelectedItem();
            SetNavigationBarCommands();
            // One client per view model. Headers set on it, such as the bearer token, apply to
            // every later request through this instance.
            client = new HttpClient();
            Logout = new Command(async () =>
            {
            });
            // The Home action is fixed here, once. With no congress selected it runs the full
            // logout cleanup, and otherwise it leaves the congress. A later change of selection
            // does not switch the action.
            Action action = BaseController<Congress, CongressController>.Instance.ItemSelected == null ? LogoutCommand : (Action)HomeCommand;
            Home = new Command(action);
            // The selection is read again when this dispatched action runs on the UI thread, so
            // the image shows Logout.png or Home.png matching the selection at that moment.
            Device.BeginInvokeOnMainThread(() =>
            {
                HomeImage = BaseController<Congress, CongressController>.Instance.ItemSelected == null ? ImageSource.FromFile("Logout.png") : ImageSource.FromFile("Home.png");
            });
         
            NotesCommand = new Command(async () =>
            {
            });
            GotoHome = new Command(async () =>
            {

                var parameters = new NavigationParameters();
                parameters.Add("setPosition", 0);
                BaseController<Congress, CongressController>.Instance.ItemSelected = null;
                await _navigationService.NavigateAsync("HomeView");
            });
            GotoProfile = new Command(async () =>
            {
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("setPosition", 4);
                BaseController<Congress, CongressController>.Instance.ItemSelected = null;
                await _navigationService.NavigateAsync("HomeView", parameters);
            });
        }

        /// <summary>
        /// Removes every stored congress and clears the selection. As async void, the Home command
        /// does not wait for the deletes to finish.
        /// </summary>
        private async void HomeCommand()
        {

            await BaseController<Congress, CongressController>.Instance.DeleteAll();
            BaseController<Congress, CongressController>.Instance.ItemSelected = null;
        }
        /// <summary>
        /// Deletes every local table the app keeps, one after another, each awaited before the
        /// next. This includes the token and login, so later token-using calls have no token to
        /// send.
        /// </summary>
        private async void LogoutCommand()
        {

            await BaseController<Token, TokenController>.Instance.DeleteAll();
            await BaseController<Login, LoginController>.Instance.DeleteAll();
            await BaseController<News, NewsController>.Instance.DeleteAll();
            await BaseController<WorkShop, WorkShopsController>.Instance.DeleteAll();
            await BaseController<WorkShopDetail, WorkShopsDetailController>.Instance.DeleteAll();
            await BaseController<Congress, CongressController>.Instance.DeleteAll();
            await BaseController<Notes, NotesController>.Instance.DeleteAll();
            await BaseController<ImageAssets, ImageAssetController>.Instance.DeleteAll();
        }
        /// <summary>
        /// Only the HTTP client is created. CongressId, the images, the commands, the current page
        /// and the navigation service stay unset, so Navigate, BackNavigate and the photo sync
        /// cannot be used on such an instance.
        /// </summary>
        public BaseViewModel()
        {
            client = new HttpClient();
        }
        internal HttpClient client;
        internal HttpResponseMessage response;
        /// <summary>
        /// Returns the deserialized list only for a 200 response. Any other status or any exception
        /// gives an empty list, never null. A body of the JSON value null makes AddRange throw, and
        /// that exception is caught, giving the empty list too.
        /// </summary>
        public async Task<List<T>> GetDataWS<T>(string url)
        {
            List<T> FinalList = new List<T>();
            try
            {
                // The response is kept in a field shared by every request method. The using block
                // disposes it, so after the call returns only its status may be read.
                using (response = await client.GetAsync(url))
                {
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var model = JsonConvert.DeserializeObject<List<T>>(await response.Content.ReadAsStringAsync());
                        FinalList.AddRange(model);
                    }
                }

            }
            catch (System.Exception e)
            {
            }
            return FinalList;
        }
        /// <summary>
        /// Returns the body only for 200. A 401, any other status or an exception gives null, so
        /// callers cannot tell these cases apart.
        /// </summary>
        public async Task<string> GetString(string url, bool useToken = false)
        {
            try
            {
                // The token is read from local storage and set on the shared client, so it stays
                // on every later request from this view model even when useToken is false.
                if (useToken)
                {
                    string token = BaseController<Token, TokenController>.Instance.GetToken();
                    client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
                }
                using (response = await client.GetAsync(url))
                {
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        return await response.Content.ReadAsStringAsync();
                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        return null;
                    }
                }
            }
            catch (System.Exception e)
            {
            }
            return null;
        }
        /// <summary>
        /// Fetches a shared access signature for blob storage. Unlike GetString it has no try
        /// block, so network errors reach the caller. The body comes back as a quoted JSON string,
        /// which is why SaveNotesPhotos strips the quotes.
        /// </summary>
        public async Task<string> GenerateSas()
        {
            string token = BaseController<Token, TokenController>.Instance.GetToken();
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
            using (response = await client.GetAsync(Constantes.BlobAccess))
            {
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    return await response.Content.ReadAsStringAsync();
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the body whatever the status. Callers that care about success check the shared
        /// response field afterwards.
        /// </summary>
        protected async Task<string> PostRequest(string url, FormUrlEncodedContent content)
        {
            using (response = await client.PostAsync(url, content))
            {
                return await response.Content.ReadAsStringAsync();
            }
        }
        protected async Task<string> DeleteRequest(string url, FormUrlEncodedContent content)
        {
            using (response = await client.PostAsync(url, content))
            {
                return await response.Content.ReadAsStringAsync();
            }
        }
        /// <summary>
        /// Sends the image metadata as a UTF-8 JSON body rather than a form. SaveNotesPhotos reads
        /// response.IsSuccessStatusCode right after this returns.
        /// </summary>
        protected async Task<string> PostRequest(string url, ImageAssets content)
        {

            var stringContent = new StringContent(JsonConvert.SerializeObject(content), System.Text.Encoding.UTF8, "application/json");
            using (response = await client.PostAsync(url, stringContent))
            {
                return await response.Content.ReadAsStringAsync();
            }
        }
        /// <summary>
        /// Pushes onto the Xamarin.Forms navigation stack of the current page, bypassing the Prism
        /// navigation service used by BackNavigate and the Goto commands.
        /// </summary>
        protected async Task Navigate(Page page)
        {
            await CurrentPage.Navigation.PushAsync(page);
        }
        /// <summary>
        /// Runs in two phases. First it uploads every local photo of this user and congress that is
        /// not yet uploaded. Then it downloads every server photo that has no local row. The upload
        /// phase comes first so that photos marked uploaded there are not fetched back in the
        /// second phase.
        /// </summary>
        protected async Task SaveNotesPhotos()
        {
            string sas = await GenerateSas();
            // Without an access signature (the server refused the token) nothing can be synced.
            if (sas == null)
            {
                Progress = false;
                return;
            }
            // The signature is stored on the platform blob service and Init must run after the Url
            // is set, before any upload or download.
            DependencyService.Get<IAzureBlob>().Url = sas.Replace("\"", "");
            DependencyService.Get<IAzureBlob>().Init();
            var imagesAssets = BaseController<ImageAssets, ImageAssetController>.Instance.FilterForUserAndCongress(BaseController<Login, LoginController>.Instance.CurrentLogin.UserName, CongressId);
            foreach (var image in imagesAssets)
            {
                if (!image.Uploaded)
                {
                    // The upload returns the blob URL, which becomes the key linking the local row
                    // to the server record.
                    string result = await DependencyService.Get<IAzureBlob>().UploadFile(Path.Combine(image.Directory, image.Url));
                    ImageAssets imageAssets = new ImageAssets()
                    {
                        ApplicationUser_Id = BaseController<Login, LoginController>.Instance.CurrentLogin.UserName,
                        Congress_Id = CongressId,
                        Blob_Url = result
                    };
                    await PostRequest(Constantes.PostImage, imageAssets);
                    // A row is marked uploaded and saved only after the blob upload and the
                    // metadata post have both succeeded. If either fails, the row stays pending
                    // and is retried on the next sync.
                    if (!response.IsSuccessStatusCode)
                        continue;
                    image.Uploaded = true;
                    image.Blob_Url = result;
                    BaseController<ImageAssets, ImageAssetController>.Instance.Update(image);
                }
            }
            // The server list is filtered by the same user and congress as the local filter above.
            var serviceImages = await GetDataWS<ImageAssets>($"{Constantes.GetPhotos}?applicationUser_Id={BaseController<Login, LoginController>.Instance.CurrentLogin.UserName}&congress_id={CongressId}");
            foreach (var serviceImage in serviceImages)
            {
                // Rows are matched on Blob_Url. Photos uploaded in the first phase already have it
                // set, so they are skipped, and a server photo appearing twice is added only once.
                if (!BaseController<ImageAssets, ImageAssetController>.Instance.Exists(serviceImage.Blob_Url))
                {
                    // The returned full path is split into file name and directory because local
                    // rows store them separately and are joined again with Path.Combine for
                    // uploads.
                    string fileName = await DependencyService.Get<IAzureBlob>().DownLoadFile(serviceImage.Blob_Url);
                    BaseController<ImageAssets, ImageAssetController>.Instance.Add(new ImageAssets()
                    {
                        Blob_Url = serviceImage.Blob_Url,
                        Url = Path.GetFileName(fileName),
                        Directory = Path.GetDirectoryName(fileName),
                        ApplicationUser_Id = BaseController<Login, LoginController>.Instance.CurrentLogin.UserName,
                        Congress_Id = CongressId,
                        Uploaded = true
                    });
                }
            };
            // Progress is cleared when the whole sync finishes (or, above, cannot start). An
            // exception leaves it set.
            Progress = false;
        }

        /// <summary>
        /// Goes back through the Prism navigation service, so it needs the service passed to a
        /// constructor.
        /// </summary>
        protected async Task BackNavigate()
        {

            await _navigationService.GoBackAsync();
        }

        public void ShowAlert(string titleMessage, string message, string buttonText)
        {
            UserDialogs.Instance.Alert(message, titleMessage, buttonText);
        }

        /// <summary>
        /// Uses the OAuth password grant. Returns true only when the reply parses to a token with
        /// no error field, and false when the server returns an error object. Network or parse
        /// exceptions reach the caller.
        /// </summary>
        protected async Task<bool> GetToken(Login user)
        {
            try
            {
                List<KeyValuePair<string, string>> formData = new List<KeyValuePair<string, string>> {
                        new KeyValuePair<string, string>("grant_type", "password"),
                        new KeyValuePair<string, string>("username", user.UserName),
                        new KeyValuePair<string, string>("password", user.PassWord)
                    };
                var content = new FormUrlEncodedContent(formData);

                string response = await PostRequest(Constantes.ServiceGetToken, content);
                var resultToken = JsonConvert.DeserializeObject<Token>(response);
                if (resultToken != null && resultToken.error == null)
                {
                    // Only one token is kept: the old ones are removed before the new one is
                    // stored, and GetToken on the controller then reads this one.
                    await BaseController<Token, TokenController>.Instance.DeleteAll();
                    await BaseController<Token, TokenController>.Instance.AddToken(resultToken);
                    // This client's later requests carry the new token, not one the server refused.
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", resultToken.access_token);
                    // The login is stored with Connected set and replaces any earlier login, so
                    // CurrentLogin used by the photo sync refers to this user.
                    user.Connected = true;
                    await BaseController<Login, LoginController>.Instance.DeleteAll();
                    await BaseController<Login, LoginController>.Instance.AddLoginUser(user);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                throw;
            }
        }
        ImageSource homeImage;

        public ImageSource HomeImage
        {
            get { return homeImage; }
            set
            {
                homeImage = value;
                this.RaisePropertyChanged(nameof(HomeImage));
            }
        }

        /// <summary>
        /// Only full internet access counts. Constrained, local or unknown access returns false.
        /// </summary>
        protected bool CheckInternetAccess()
        {
            return (Connectivity.NetworkAccess == NetworkAccess.Internet);
        }

        Page _currentPage;
        public Page CurrentPage => _currentPage;
        bool isInfoCongress;
        private ICommand _notes;
        ICommand _tabCommand;

        public bool IsInfoCongress
        {
            get => isInfoCongress;
            set
            {
                isInfoCongress = value;
                this.RaisePropertyChanged(nameof(IsInfoCongress));
            }
        }

        public ICommand NotesCommand { get; set; } 

        bool _homeSelected;

        /// <summary>
        /// SetProperty raises PropertyChanged only when the value changes, unlike the hand-written
        /// setters above, which raise it on every set.
        /// </summary>
        public bool HomeSelected
        {
            get { return _homeSelected; }
            set { SetProperty(ref _homeSelected, value); }
        }

        bool _newsSelected;
        public bool NewsSelected
        {
            get { return _newsSelected; }
            set { SetProperty(ref _newsSelected, value); }
        }

        bool _documents;
        bool _progress;

        public bool DocumentsSelected
        {
            get { return _documents; }
            set
            {
                SetProperty(ref _documents, value);
            }
        }

        bool _about;
        public bool AboutSelected
        {
            get { return _about; }
            set { SetProperty(ref _about, value); }
        }
        public Command GotoProfile { get; set; }
        public Command GotoHome { get; set; }
        private ImageSource _infoImage;

        public ImageSource InfoImage
        {
            get { return _infoImage; }
            set
            {
                _infoImage = value;
                this.RaisePropertyChanged(nameof(InfoImage));
            }
        }

        private ImageSource _workshopsImage;
        public ImageSource WorkshopsImage
        {
            get { return _workshopsImage; }
            set
            {
                _workshopsImage = value;
                this.RaisePropertyChanged(nameof(WorkshopsImage));
            }
        }

        private ImageSource _documentsImage;
        public ImageSource DocumentsImage
        {
            get { return _documentsImage; }
            set
            {
                _documentsImage = value;
                this.RaisePropertyChanged(nameof(DocumentsImage));
            }
        }

        private ImageSource _mapImage;
        public ImageSource MapImage
        {
            get { return _mapImage; }
            set
            {
                _mapImage = value;
                this.RaisePropertyChanged(nameof(MapImage));
            }
        }

        private ImageSource _cityGuideImage;
        public ImageSource CityGuideImage
        {
            get { return _cityGuideImage; }
            set
            {
                _cityGuideImage = value;
                this.RaisePropertyChanged(nameof(CityGuideImage));
            }
        }

        public ICommand InfoCommand { get; set; }

        public ICommand WorkshopsCommand { get; set; }

        public ICommand DocumentsCommand { get; set; }

        public ICommand MapCommand { get; set; }

        public ICommand Logout { get; set; }
        public ICommand Home { get; set; }

        public ICommand NoteCommand
        {
            get
            {
                return this._notes;
            }
        }

        string _pdfPath;

        /// <summary>
        /// Sets the default bar icons. The workshops slot shows the congress icon while a congress
        /// is selected and the workshops icon otherwise.
        /// </summary>
        private void SetNavigationBarDefault()
        {
            InfoImage = Common.Constants.InfoImageSource;
            WorkshopsImage = BaseController<Congress, CongressController>.Instance.ItemSelected != null ? Common.Constants.CongressImageSource : Common.Constants.WorkshopsImageSource;
            DocumentsImage = Common.Constants.DocumentsImageSource;
            MapImage = Common.Constants.MapImageSource;
            CityGuideImage = Common.Constants.CityGuideImageSource;

        }
        private void SetNavigationBarSelectedItem()
        {

        }
        private void SetNavigationBarCommands()
        {
        }


        private void NavigateToView<T>() where T : Page, new()
        {
        }

        /// <summary>
        /// Built on first read and cached, so every binding gets the same command instance.
        /// </summary>
        public ICommand TabCommand
        {
            get
            {
                _tabCommand = _tabCommand ?? new Command<string>(TabClick);
                return _tabCommand;
            }
        }

        /// <summary>
        /// The subclass hook runs before the tab visuals are updated, so an override sees the
        /// previous selection state.
        /// </summary>
        protected virtual void TabClick(string reference)
        {
            ActionTab(reference);
            SetTabSelected(reference);
        }

        /// <summary>
        /// Uses reflection over the runtime type, so subclass properties count. Any non-command
        /// property whose name contains Tab is a tab property, and it is selected when its name
        /// also contains the reference. For the reference News, a Color property named
        /// NewsTabBackgroundColor turns orange and HomeTabTextColor turns grey. Matching is by
        /// substring, so a reference contained in several names selects all of them.
        /// </summary>
        public void SetTabSelected(string referenceProperty)
        {
            var allTabProperties = GetType().GetRuntimeProperties().Where(c => c.Name.Contains("Tab") && c.PropertyType != typeof(ICommand));
            SetValueProperties(allTabProperties.Where(c => c.Name.Contains(referenceProperty)), true);
            SetValueProperties(allTabProperties.Where(c => !c.Name.Contains(referenceProperty)), false);
        }

        /// <summary>
        /// Color properties are set by name: a selected tab gets an orange background and white for
        /// its other colors, and an unselected tab a white background and grey for the rest. Bool
        /// properties take the selection flag. Properties of any other type are left unchanged.
        /// </summary>
        private void SetValueProperties(IEnumerable<PropertyInfo> propertiesInfo, bool isSelectedTab)
        {
            foreach (var propertyInfo in propertiesInfo)
            {
                if (propertyInfo.PropertyType == typeof(Color))
                {
                    if (isSelectedTab)
                    {
                        propertyInfo.SetValue(this, propertyInfo.Name.Contains("BackgroundColor") ? Common.Constants.OrangeColor : Common.Constants.WhiteColor);
                    }
                    else
                    {
                        propertyInfo.SetValue(this, propertyInfo.Name.Contains("BackgroundColor") ? Common.Constants.WhiteColor : Common.Constants.GreyColor);
                    }
                }
                else if (propertyInfo.PropertyType == typeof(bool))
                {
                    propertyInfo.SetValue(this, isSelectedTab);
                }
            }
        }
        /// <summary>
        /// Empty by default. Subclasses override it to act on a tab press before the visuals
        /// change.
        /// </summary>
        protected virtual void ActionTab(string reference) { }

        bool _isNavigating;

        /// <summary>
        /// Prism navigation hook, empty here so subclasses override only what they need.
        /// </summary>
        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
        }
        /// <summary>
        /// Called by Prism when the page is destroyed. It is not virtual, so subclasses cannot add
        /// cleanup here.
        /// </summary>
        public void Destroy()
        {
        }
    }
}
