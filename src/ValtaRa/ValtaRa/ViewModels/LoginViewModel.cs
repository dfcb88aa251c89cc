/*
 * Handles sign-in. At construction, a stored login whose token is valid for at least one more day
 * goes straight to HomeView; otherwise the local data is wiped. LoginCommand checks the
 * connection, the required fields, the email format and whether the user exists locally. It then
 * requests a token through SaveData and, on success, navigates through Go. The create-account and
 * forgot-password commands only navigate.
 */
using Acr.UserDialogs;
using Common.Interfaces;
using ValtaRa.Controllers;
using ValtaRa.Models;
using ValtaRa.Views;
using MyCompanion.DataBase;
using MyCompanion.DataBase.Controllers;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Com.OneSignal;
using MyCompanion.Models;

namespace ValtaRa.ViewModels
{
	public class LoginViewModel : BaseViewModel, INavigationAware
	{
		INavigationService _navigationService;
		
		string _lastname;
		string _firstname;
		string _email;
		string _country;
		bool _showWaiting;
		
		/// <summary>
		/// Only the email and password are sent; the bool from GetToken decides between opening
		/// HomeView and the invalid-username alert.
		/// </summary>
		async Task<bool> SaveData() {
			var login = new Login()
			{
				UserName = Email,
                PassWord=PassWord
			};
			return await GetToken (login);
		}

		public LoginViewModel(INavigationService navigationService) {
			_navigationService = navigationService;
			CreateAccount = new Command (async () => {
				await _navigationService.NavigateAsync ("CreateUser");
			});
			// The connection is checked before the loader is shown, so that branch has nothing to
			// hide; every later early return hides it.
			LoginCommand = new Command (async () => {
                if (!CheckInternetAccess())
                {
                    ShowAlert("Information", "An internet connection is required", "Ok");
                    return;
                }
                UserDialogs.Instance.ShowLoading("Waiting...");
                // ValidateField returns true when the email or password is empty, so true here
                // means stop.
                if (ValidateField()) {
					ShowAlert (string.Empty, "Please verify your information.", "Ok");
					UserDialogs.Instance.HideLoading();
					return;
				}
				if (!ValidateEmail (Email)) {
					ShowAlert (string.Empty, "Please check your email.", "Ok");
					UserDialogs.Instance.HideLoading();
					return;
				}
				if (ValidateUser ()) {
					UserDialogs.Instance.HideLoading();
					return;
				}

                if (await SaveData())
                {
                    await Go();
                }
                else
                {
                    ShowAlert("Invalid username", "Please try again", "Ok");
                }
				UserDialogs.Instance.HideLoading ();
			});
            // The token must expire at least one day from now. An unset expiration (default
            // DateTime) or a nearer one wipes the stored data instead. Go is started without
            // awaiting because a constructor cannot await.
            if (LoginController.Instance.CurrentLogin != null) {
				var expiration = TokenController.Instance.GetDateExpiration ();
				if (expiration != default(DateTime)&&expiration.AddDays (-1)>=DateTime.Now) {
                    _ = Go();
				} else {
					Logout ();
				}
			}
			GotoForgotPassword = new Command (async () => {
				await _navigationService.NavigateAsync ("ForgotPassword");
			});
		}
		bool ValidateField(){
			return (string.IsNullOrEmpty(Email)||string.IsNullOrEmpty(PassWord));
		}
		bool ValidateUser(){
			return LoginController.Instance.UserExists (Email);
		}
		/// <summary>
		/// Empties the local tables, then opens LoginView.
		/// </summary>
		async void Logout(){
			await TokenController.Instance.DeleteAll ();
			await LoginController.Instance.DeleteAll ();
			await NewsController.Instance.DeleteAll ();
			await WorkShopsController.Instance.DeleteAll ();
			await WorkShopsDetailController.Instance.DeleteAll ();
			await CongressController.Instance.DeleteAll ();
			await NotesController.Instance.DeleteAll ();
			await ImageAssetController.Instance.DeleteAll ();
			await _navigationService.NavigateAsync ("LoginView");
		}
		/// <summary>
		/// Raises no PropertyChanged, unlike the other input properties.
		/// </summary>
		public string PassWord{ get; set; }
		public bool ShowWaiting{
			get=>_showWaiting;
			set
			{ 
				_showWaiting = value;
				RaisePropertyChanged("ShowWaiting");
			} 
		}
		/// <summary>
		/// On iOS, push notifications are initialised and tagged with the stored user name before
		/// HomeView is opened; other platforms navigate directly.
		/// </summary>
		async Task Go(){
			if (Device.RuntimePlatform == Device.iOS){
                OneSignal.Current.StartInit("YOUR_ONESIGNAL_APP_ID").EndInit();
                OneSignal.Current.SendTag("email", LoginController.Instance.CurrentLogin.UserName);
            }
			await _navigationService.NavigateAsync ("HomeView");
		}
        
		public Command LoginCommand { get; set; }
		public Command CreateAccount { get; set; }
		public Command GotoForgotPassword { get; set; }

		public string LastName{
			get{
				return _lastname;
			}
			set{
				if (value != _lastname) {
					_lastname = value;
					RaisePropertyChanged ("LastName");
				}
			}
		}
		public string FirstName{
			get{ 
				return _firstname; 
			}
			set{
				if (_firstname!=value) {
					_firstname = value;
					RaisePropertyChanged ("FirstName");
				}
			}
		}
		public string Email{
			get{ 
				return _email; 
			}
			set{
				if (_email!=value) {
					_email = value;
					RaisePropertyChanged ("Email");
				}
			}
		}

        public void Destroy()
        {
			
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
	        
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
			
        }
    }
}
