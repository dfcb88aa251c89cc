/*
 * Backs a registration screen. Confirm runs a chain of checks in a fixed order: connectivity,
 * empty fields, email format, matching passwords, then accepted terms. At the first failure it
 * hides the loading dialog, shows an alert and stops. When every check passes, the fields are
 * posted form-encoded to the register service. An empty reply counts as success, after which
 * GetToken is awaited and the app navigates to HomeView. Countries is filled once from the
 * platform ICountry service, and PrivacyPoliciesCommand opens a popup and downloads the privacy
 * policy PDF, handing its local location out through MessagingCenter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using Acr.UserDialogs;
using MyCompanion.DataBase.Controllers;
using Common.Interfaces;
using MyCompanion.Helper;
using MyCompanion.Models;
using Newtonsoft.Json;
using Prism.Navigation;
using Xamarin.Forms;

namespace ValtaRa.ViewModels
{
    public class CreateUserViewModel : BaseViewModel
    {
        #region Attributes

        private Picker picker;
        public Command PrivacyPoliciesCommand { get; set; }
        private string _country;

        /// <summary>
        /// Notifies bindings only when the value actually changes, so assigning the same country
        /// again raises no event.
        /// </summary>
        public string Country
        {
            get { return _country; }
            set
            {
                if (_country != value)
                {
                    _country = value;
                    RaisePropertyChanged("Country");
                }
            }
        }
        private INavigationService _navigationService;
        private bool _acceptedTerms;
        /// <summary>
        /// Read by validateTerms, which is the last gate before the register request is sent.
        /// </summary>
        public bool AcceptedTerms
        {
            get { return _acceptedTerms; }
            set { SetProperty(ref _acceptedTerms, value); }
        }
        #endregion

        #region Constructors

        public CreateUserViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            Countries = new ObservableCollection<string>();
            BackCommand = new Command(async () => await BackNavigate());
            // The loading dialog is shown first, so every early return below hides it before
            // alerting; otherwise the spinner would stay over the alert.
            Confirm = new Command(async () =>
            {
                UserDialogs.Instance.ShowLoading("Please wait...");

                if (!CheckInternetAccess())
                {
                    UserDialogs.Instance.HideLoading();
                    ShowAlert("Information", "An internet connection is required", "Ok");
                    return;
                }
                // Unlike the other checks, CheckFields returns true when something is missing, so
                // this test is not negated. Email is not among the fields it inspects and is
                // checked only by ValidateEmail below.
                if (CheckFields())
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
                if (!CheckPassword())
                {
                    UserDialogs.Instance.HideLoading();
                    ShowAlert("Invalid Password", "Please re-enter password", "Ok");
                    return;
                }
                if (!validateTerms())
                {
                    UserDialogs.Instance.HideLoading();
                    ShowAlert("", "Please review and agree to the terms and conditions if you wish to continue.", "Ok");
                    return;
                }
                // This Login is not sent with the request; it is only passed to GetToken after
                // registration succeeds, with Email used as UserName.
                var user = new Login()
                {
                    FirstName = FirstName,
                    LastName = LastName,
                    UserName = Email,
                    PassWord = Password,
                };
                try
                {
                    FormUrlEncodedContent newUser = new FormUrlEncodedContent(new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("Email",Email),
                        new KeyValuePair<string, string>("FirstName",FirstName),
                        new KeyValuePair<string, string>("LastName",LastName),
                        new KeyValuePair<string, string>("PassWord",Password),
                        new KeyValuePair<string, string>("Country",Country),
                    });
                    // The reply text alone decides the outcome: empty or whitespace-only means the
                    // account was created, and any other text is reported as a duplicate user
                    // without inspecting its content.
                    if ((await PostRequest(Constantes.ServiceRegister, newUser)).Trim() != string.Empty)
                    {
                        UserDialogs.Instance.HideLoading();
                        ShowAlert("", "That user already exists, please enter a different email address", "Ok");
                    }
                    else
                    {
                        await GetToken(user);
                        UserDialogs.Instance.HideLoading();
                        await _navigationService.NavigateAsync("HomeView");
                    }
                }
                catch (Exception)
                {
                    // Reached by any exception from the post, GetToken or the navigation, so the
                    // dialog is hidden here before the generic alert.
                    UserDialogs.Instance.HideLoading();
                    ShowAlert("Ups!", "Something went wrong...", "Cancel");
                }
            });

            // The list is read once at construction; the picker binds to Countries and the chosen
            // value lands in Country.
            foreach (var item in DependencyService.Get<ICountry>().GetAllNames())
            {
                Countries.Add(item);
            }
            PrivacyPoliciesCommand = new Command(async () =>
            {
                if (!CheckInternetAccess())
                {
                    UserDialogs.Instance.HideLoading();
                    ShowAlert("Information", "An internet connection is required", "Ok");
                    return;
                }
                // The popup navigation is started without awaiting it, so the download below
                // begins at once.
                _navigationService.NavigateAsync("PrivacyPoliciesPopUp");
                var url = $"{Constantes.SiteServices}pdf/Privacy_Policy.pdf";
                // The file name is the last URL segment: ".../pdf/Privacy_Policy.pdf" gives
                // "Privacy_Policy.pdf".
                var localFileUri = await DependencyService.Get<IDownloader>().DownloadFile(url, url.Substring(url.LastIndexOf('/') + 1), true);
                // The local file URI is sent as the message sender, so subscribers to
                // "LoadPrivacyPolicies" receive it as their argument.
                MessagingCenter.Send(localFileUri, "LoadPrivacyPolicies");
            });
        }
        #endregion

        #region Methods
        private bool validateTerms()
        {
            return AcceptedTerms;
        }
        /// <summary>
        /// True when any required field is null or whitespace-only; for example FirstName "  "
        /// trims to empty and counts as missing.
        /// </summary>
        private bool CheckFields()
        {
            return FirstName == null || LastName == null || Password == null || ConfirmPass == null || Country == null||
                FirstName.Trim().Equals(string.Empty) || LastName.Trim().Equals(string.Empty) || Password.Trim().Equals(string.Empty)
                || ConfirmPass.Trim().Equals(string.Empty) || Country.Trim().Equals(string.Empty);
        }
        /// <summary>
        /// Exact, case-sensitive comparison without trimming, so "abc " and "abc" do not match; a
        /// null in either field fails.
        /// </summary>
        private bool CheckPassword()
        {
            if (Password == null || ConfirmPass == null)
                return false;
            else
                return Password.Equals(ConfirmPass);

        }
        #endregion

        #region Properties

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string ConfirmPass { get; set; }

        public Command BackCommand { get; set; }
        public Command Confirm { get; set; }
        public ObservableCollection<string> Countries { get; set; }

        #endregion
    }
}
