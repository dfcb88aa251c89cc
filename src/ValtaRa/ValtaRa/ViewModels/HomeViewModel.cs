/*
 * Drives the main tabbed screen: tab 0 is home, 1 news, 2 documents, 3 an info PDF and 4 the
 * account profile, and the news and documents child view models follow the congress picked in
 * CongressController. Each change of SelectedTabIndex runs SetSelectedTab, which sets the per-tab
 * selection flags, records congressTab and loads the PDF or the profile. congressTab in turn
 * decides how the "Back" message is handled. The profile tab saves the user through Confirm, which
 * posts the form, requests a fresh token and re-tags the OneSignal email. Logout and account
 * deletion clear the local tables before returning to LoginView.
 */
using Acr.UserDialogs;
using ValtaRa.Controllers;
using ValtaRa.Models;
using ValtaRa.Views;
using ValtaRa.Views.Popup;
using MyCompanion.Helper;
using MyCompanion.DataBase;
using MyCompanion.DataBase.Controllers;
using MyCompanion.DataBase.Models;
using Newtonsoft.Json;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Common.Interfaces;
using Common;
using Com.OneSignal;
using MyCompanion.Models;

namespace ValtaRa.ViewModels
{
    public class HomeViewModel : BaseViewModel
    {
        INavigationService _navigationService;
        int _selectedViewModelIndex;
        NewsViewModel _newsViewModel;
        DocumentsViewModel _documentsViewModel;
        string _title;
        string _firstName;
        string _lastName;
        string _email;
        string _password;
        string _passwordConfirmation;
        string _country;
        /// <summary>
        /// Gate for LoadProfile: it is set just before switching to tab 4 and cleared by the first
        /// load, so entering tab 4 without setting it leaves the form as it is.
        /// </summary>
        bool loadProfileOnce = false;
        bool loadFromLocal = false;
        string _pdfPath;

        bool _showTab;
        private bool congressSelected { get; set; }
        /// <summary>
        /// Which congress tab is showing (def, news or documents); the Back handler pops the page
        /// only for news or documents.
        /// </summary>
        private TabTypes congressTab { get; set; }
        private bool showHome;

        public HomeViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            Countries = new ObservableCollection<string>();
            // loadProfileOnce must be set before SelectedTabIndex = 4, because the setter runs
            // SetSelectedTab, which calls LoadProfile and reads the flag. The congress selection
            // is cleared and fresh child view models are built, so the news and documents tabs
            // show general content again.
            MyAccountCommand = new Command(() =>
            {
                loadProfileOnce = true;
                ShowTab = true;
                CongressController.Instance.ItemSelected = null;
                DocumentsViewModel = new DocumentsViewModel();
                NewsViewModel = new NewsViewModel();
                congressTab = TabTypes.def;
                SelectedTabIndex = 4;
            });
            LogoutCommand = new Command(async () =>
            {
                // The local tables are emptied before navigating, so LoginView is built after the
                // stored token and login are gone.
                await TokenController.Instance.DeleteAll();
                await LoginController.Instance.DeleteAll();
                await NewsController.Instance.DeleteAll();
                await WorkShopsController.Instance.DeleteAll();
                await WorkShopsDetailController.Instance.DeleteAll();
                await CongressController.Instance.DeleteAll();
                await NotesController.Instance.DeleteAll();
                await ImageAssetController.Instance.DeleteAll();
                await _navigationService.NavigateAsync("LoginView");
            });
            // The argument from the view is passed on unchanged as typeCongress to the Congress
            // page.
            CongressPastCommand = new Command((arg) =>
            {
                var parameters = new NavigationParameters();
                parameters.Add("typeCongress", arg);
                _navigationService.NavigateAsync("Congress", parameters);
            });

            NewsViewModel = new NewsViewModel();
            DocumentsViewModel = new DocumentsViewModel();
            // Option "0" with no congress selected steps back one tab, for example from 4 to 3;
            // otherwise, on a congress news or documents tab, the page itself is popped. Any other
            // case does nothing.
            MessagingCenter.Subscribe<string>(this, "Back", async (option) =>
            {
                if (option== "0" && CongressController.Instance.ItemSelected==null)
                {
                    SelectedTabIndex -= 1;
                }
                else if (congressTab==(TabTypes.news) || congressTab==(TabTypes.documents))
                {
                   // The page is left for good: a view model still listening would pop the next one too.
                   MessagingCenter.Unsubscribe<string>(this, "Back");
                   await BackNavigate();
                }

            });

            // Checks run in order: connection, name and country, email format, then passwords.
            // Each failure hides the loader and alerts before returning, so at most one message is
            // shown.
            Confirm = new Command(async () =>
            {
              
                UserDialogs.Instance.ShowLoading("Please wait...");
                if (!CheckInternetAccess())
                {
                    UserDialogs.Instance.HideLoading();
                    ShowAlert("Information", "An internet connection is required", "Ok");
                    return;
                }
                if (!CheckFields())
                {
                    UserDialogs.Instance.HideLoading();
                    ShowAlert("", "Please complete all fields", "Ok");
                    return;
                }
                if (!ValidateEmail(Email))
                {
                    UserDialogs.Instance.HideLoading();
                    ShowAlert("Invalid email", "Please re-enter your email address", "Ok");
                    return;
                }

                // Passwords are compared only when at least one of the two fields has text; when
                // both are empty the password is left as it is.
                if (!(string.IsNullOrEmpty(Password) && string.IsNullOrEmpty(PasswordConfirmation)))
                {
                    if (!CheckPassword())
                    {
                        UserDialogs.Instance.HideLoading();
                        ShowAlert("Invalid Password", "Please re-enter password", "Ok");
                        return;
                    }
                }

                var formContent = new FormUrlEncodedContent(new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("Email", Email),
                    new KeyValuePair<string, string>("FirstName", FirstName),
                    new KeyValuePair<string, string>("LastName", LastName),
                    new KeyValuePair<string, string>("PassWord", Password),
                    new KeyValuePair<string, string>("Country", Country)
                });
                var result = await PostRequest(Constantes.UpdateUserInfo, formContent);

                // Success is a reply of exactly two quote characters; any other text is shown to
                // the user as the error message.
                if (result != "\"\"")
                {
                    UserDialogs.Instance.HideLoading();
                    ShowAlert("", result, "Ok");
                    return;
                }
                var login = new Login()
                {
                    FirstName = FirstName,
                    LastName = LastName,
                    UserName = Email,
                    PassWord = string.IsNullOrEmpty(Password) ? LoginController.Instance.CurrentLogin.PassWord : Password
                };

                // A new token is requested with the submitted email and password (the stored one when
                // the fields were left empty), since either may have just changed.
                await GetToken(login);
                OneSignal.Current.DeleteTag("email");
                OneSignal.Current.SendTag("email", LoginController.Instance.CurrentLogin.UserName);
                ShowAlert("", "Success", "Ok");
                // Clearing the password fields means a later Confirm with them left empty skips
                // the comparison and uses the stored password for the token.
                Password = PasswordConfirmation = string.Empty;
                UserDialogs.Instance.HideLoading();
            });
            DeleteAccountCommand = new Command(async () =>
            {
                await PopupNavigation.Instance.PushAsync(new DeleteAccountPopUp(), true);
            });

            // DeleteAccount shows dialogs, so when the "DeleteAccount" message arrives it is run
            // on the main thread.
            MessagingCenter.Subscribe<string>(this, "DeleteAccount", (obj) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    DeleteAccount();
                });

            });
            // Country choices come from the platform ICountry service, filled once at
            // construction.
            foreach (var item in DependencyService.Get<ICountry>().GetAllNames())
            {
                Countries.Add(item);
            }

            // Returns to the general home tab: clears the congress selection, rebuilds the child
            // view models and shows both the tab bar and the home content.
            GotoHome = new Command(() =>
            {
                SelectedTabIndex = 0;
                CongressController.Instance.ItemSelected = null;
                DocumentsViewModel = new DocumentsViewModel();
                NewsViewModel = new NewsViewModel();
                congressTab = TabTypes.def;
                ShowTab = true;
                ShowHome = true;
            });
        }
        /// <summary>
        /// The setter runs SetSelectedTab on any change, and also when 0 is set again, so choosing
        /// Home while already on it still resets congressTab and the flags. Setting the same index
        /// from 1 to 4 again does nothing.
        /// </summary>
        public int SelectedTabIndex
        {
            get => _selectedViewModelIndex;
            set
            {
                if (_selectedViewModelIndex != value || value == 0)
                {
                    _selectedViewModelIndex = value;
                    SetSelectedTab();
                    RaisePropertyChanged("SelectedTabIndex");
                }
            }
        }
        /// <summary>
        /// True only when first name, last name and country are all non-null and not only
        /// whitespace; the email is checked separately by ValidateEmail.
        /// </summary>
        private bool CheckFields()
        {
            return !(FirstName == null || LastName == null
                || Country == null || FirstName.Trim().Equals(string.Empty)
                || LastName.Trim().Equals(string.Empty) || Country.Trim().Equals(string.Empty));
        }
        /// <summary>
        /// News (1) is rebuilt with the selected congress id, or without one when none is selected.
        /// Documents (2) is rebuilt only while a congress is selected; otherwise the current
        /// instance stays. Tab 4 leaves congressTab unchanged and calls LoadProfile, which fetches
        /// only when loadProfileOnce is set.
        /// </summary>
        public void SetSelectedTab()
        {
            switch (SelectedTabIndex)
            {
                case 0:
                    HomeSelected = true; NewsSelected = DocumentsSelected = AboutSelected = false;                   
                    congressTab = TabTypes.def;
                    break;
                case 1:
                    DocumentsSelected = AboutSelected = HomeSelected = false; NewsSelected = true;
                    if (CongressController.Instance.ItemSelected != null)
                    {
                        var item = CongressController.Instance.ItemSelected.IdWS;
                        NewsViewModel = new NewsViewModel(item.ToString());
                    }
                    else
                    {
                        NewsViewModel = new NewsViewModel();
                    }
                    congressTab = TabTypes.news;
                    break;
                case 2:
                    NewsSelected = AboutSelected = HomeSelected = false; DocumentsSelected = true;
                    if (CongressController.Instance.ItemSelected != null)
                    {
                        DocumentsViewModel = new DocumentsViewModel();
                    }
                    congressTab = TabTypes.documents;
                    break;
                case 3:
                    NewsSelected = DocumentsSelected = false; HomeSelected = false; AboutSelected = true;
                    congressTab = TabTypes.def;
                    LoadPdf();
                    break;
                case 4:
                    NewsSelected = DocumentsSelected = AboutSelected = false; HomeSelected = false;
                    LoadProfile();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Both branches set the same local PDF path; only LoadFromLocal differs, false on Android
        /// and true on other platforms.
        /// </summary>
        private async void LoadPdf()
        {
            if (Device.OS == TargetPlatform.Android)
            {
                UserDialogs.Instance.ShowLoading("Waiting...");
                PdfPath = Constants.PdfDocInfoLocal;
                LoadFromLocal = false;
                UserDialogs.Instance.HideLoading();
            }
            else
            {
                PdfPath = Constants.PdfDocInfoLocal;
                LoadFromLocal = true;
            }
        }
        /// <summary>
        /// The OneSignal email tag is removed before the request, whatever its result. The user is
        /// logged out only on a "true" reply; any other reply just hides the loader.
        /// </summary>
        private async void DeleteAccount()
        {
            if (!CheckInternetAccess())
            {
                UserDialogs.Instance.HideLoading();
                ShowAlert("Information", "An internet connection is required", "Ok");
                return;
            }
            UserDialogs.Instance.ShowLoading("Waiting...");
            var formContent = new List<KeyValuePair<string, string>>();
            formContent.Add(new KeyValuePair<string, string>("pivote", "--"));
            OneSignal.Current.DeleteTag("email");
            var response = await DeleteRequest(Constantes.DeleteAccount, new FormUrlEncodedContent(formContent));
            // The server answers true once the account is deleted; only then is the user logged out.
            if (response == "true")
            {
                LogoutCommand.Execute(null);
            }
            UserDialogs.Instance.HideLoading();
        }
        public Command MyAccountCommand { get; set; }
        public Command CongressPastCommand { get; set; }
        public Command LogoutCommand { get; set; }
        public NewsViewModel NewsViewModel { get => _newsViewModel; set => SetProperty(ref _newsViewModel, value); }
        public DocumentsViewModel DocumentsViewModel { get => _documentsViewModel; set => SetProperty(ref _documentsViewModel, value); }
        public string Title { get => _title; set { _title = value; RaisePropertyChanged("Title"); } }
        /// <summary>
        /// When offline with no cached user, it stops. A null response triggers a re-login. The
        /// text "null" triggers one only when the token expires within a day: an expiry of 10:00
        /// tomorrow minus one day is 10:00 today, which is before 11:00 now. The form is then
        /// filled from the fetched user or, failing that, the cached one.
        /// </summary>
        async void LoadProfile()
        {
            if (loadProfileOnce)
            {
                loadProfileOnce = false;
                UserInfo profile = await UserInfoController.Instance.GetUser();
               
                string response = "";

                if (!CheckInternetAccess() && profile == null)
                {
                    return;
                }
                response = await GetString(Constantes.GetAccountInfo, true);
                if (response != null && response != "null")
                {
                    profile = JsonConvert.DeserializeObject<UserInfo>(response);
                    // Cached users are cleared before the fetched one is added.
                    await UserInfoController.Instance.DeleteAll();
                    await UserInfoController.Instance.AddUser(profile);
                }
                else if (response == null)
                {
                    await Login();
                }
                else
                {
                    var tomorrow = TokenController.Instance.GetDateExpiration().AddDays(-1);
                    if (tomorrow < DateTime.Now)
                    {
                        await Login();
                    }
                }

                if (profile != null)
                {
                    FirstName = profile.FirstName;
                    LastName = profile.LastName;
                    Email = profile.Email;
                    Country = profile.Country;
                }
            }
        }
        /// <summary>
        /// Requests a new token with the credentials stored in LoginController and re-tags the
        /// OneSignal email with the stored user name; CurrentLogin must be set.
        /// </summary>
        private async Task Login()
        {
            var login = new Login()
            {
                FirstName = LoginController.Instance.CurrentLogin.FirstName,
                LastName = LoginController.Instance.CurrentLogin.LastName,
                UserName = LoginController.Instance.CurrentLogin.UserName,
                PassWord = LoginController.Instance.CurrentLogin.PassWord
            };
            await GetToken(login);
            OneSignal.Current.DeleteTag("email");
            OneSignal.Current.SendTag("email", LoginController.Instance.CurrentLogin.UserName);
        }
        /// <summary>
        /// A setPosition parameter means the page was opened for a congress and jumps to that tab;
        /// without it, the general tab bar and home content are shown.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            var position = parameters["setPosition"];
            congressSelected = false;
            if (position != null)
            {
                congressSelected = true;
                GotoTab(position);
            }
            else
            {
                ShowTab = true;
                ShowHome = true;
            }
            base.OnNavigatedTo(parameters);
        }
        /// <summary>
        /// Positions 1 and 2 hide the tab bar, and 4 also arms the profile load; any other number,
        /// such as 3, selects no tab, and int.Parse throws on non-numeric text. Afterwards the news
        /// and documents view models are always rebuilt with the selected congress id, or null when
        /// none is selected.
        /// </summary>
        private void GotoTab(object parameter)
        {
            switch (int.Parse(parameter.ToString()))
            {
                case 0:
                    SelectedTabIndex = 0;
                    break;
                case 1:
                    SelectedTabIndex = 1;
                    congressTab = TabTypes.news;
                    ShowTab = false;
                    break;
                case 2:
                    SelectedTabIndex = 2;
                    congressTab = TabTypes.documents;
                    ShowTab = false;
                    break;
                case 4:
                    loadProfileOnce = true;
                    SelectedTabIndex = 4;
                    break;
            }
            NewsViewModel = new NewsViewModel(CongressController.Instance?.ItemSelected?.IdWS.ToString());
            DocumentsViewModel = new DocumentsViewModel(null, CongressController.Instance?.ItemSelected?.IdWS.ToString());
        }

        public ObservableCollection<string> Countries { get; set; }
        public string FirstName { get => _firstName; set => SetProperty(ref _firstName, value); }
        public string LastName { get => _lastName; set => SetProperty(ref _lastName, value); }
        public string Email { get => _email; set => SetProperty(ref _email, value); }
        public string Password { get => _password; set => SetProperty(ref _password, value); }
        public string PasswordConfirmation { get => _passwordConfirmation; set => SetProperty(ref _passwordConfirmation, value); }
        public string Country { get => _country; set => SetProperty(ref _country, value); }
        public Command Confirm { get; set; }
        public Command DeleteAccountCommand { get; set; }
        /// <summary>
        /// The comparison is ordinal and case-sensitive; a null in either field fails.
        /// </summary>
        private bool CheckPassword()
        {
            if (Password == null || PasswordConfirmation == null)
            {
                return false;
            }
            return Password.Equals(PasswordConfirmation);
        }

        public string PdfPath { get => _pdfPath; set { _pdfPath = value; RaisePropertyChanged("PdfPath"); } }
        public bool LoadFromLocal { get => loadFromLocal; set { loadFromLocal = value; RaisePropertyChanged("LoadFromLocal"); } }
        public Command GotoHome { get; set; }
        /// <summary>
        /// False while GotoTab shows a congress news or documents tab; GotoHome, MyAccountCommand
        /// and plain navigation set it back to true.
        /// </summary>
        public bool ShowTab
        {
            get => _showTab;
            set => SetProperty(ref _showTab, value);
        }

        public bool ShowHome
        {
            get => showHome;
            set => SetProperty(ref showHome, value);
        }

    }
}
