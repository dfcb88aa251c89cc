/*
 * Handles a password-reset request. ResetPasswordCommand first checks the Email format, then posts
 * the address form-encoded to the reset service and reads the reply as a JSON boolean. False sets
 * TextMessage to a not-found notice. True sets a success message and clears Email. An invalid
 * address only raises an alert, and a request or parsing failure shows a retry alert.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Acr.UserDialogs;
using MyCompanion.Helper;
using Newtonsoft.Json;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace ValtaRa.ViewModels
{
    public class ForgotViewModel : BaseViewModel
    {
        #region Attributes
        private string _email { get; set; }
        string _textMessage;

        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                RaisePropertyChanged("Email");
            }
        }
        public string TextMessage
        {
            get { return _textMessage; }
            set
            {
                _textMessage = value;
                RaisePropertyChanged("TextMessage");
            }
        }
        #endregion

        #region Constructors
        public ForgotViewModel(INavigationService navigationService) : base(navigationService)
        {
            Back = new Command(async () => await BackNavigate());

            ResetPasswordCommand = new Command(async () =>
            {
                UserDialogs.Instance.ShowLoading("Please wait...");
                // For an invalid address the request is never sent, and the loading dialog is
                // closed right after the alert.
                if (!ValidateEmail(Email))
                {
                    ShowAlert(string.Empty, "Please check your email.", "Ok");
                    UserDialogs.Instance.HideLoading();
                    return;
                }
                try
                {

                    FormUrlEncodedContent newUser = new FormUrlEncodedContent(new List<KeyValuePair<string, string>>
                    {
                            new KeyValuePair<string, string>("email",Email),
                    });
                    // The reply must deserialize to a boolean; a reply that is not one, such as
                    // free text, throws and ends in the catch below.
                    if (!(bool)JsonConvert.DeserializeObject(await PostRequest(Constantes.PostResetPassword, newUser), typeof(bool)))
                    {
                        TextMessage = "The account doesn't exist";
                    }
                    else
                    {
                        TextMessage = $"The e-mail was successfully sent.\nCheck your mailbox and follow the steps to renew your password.";
                        // Email is cleared only on success; on the not-found branch the entered
                        // address stays in the field.
                        Email = string.Empty;
                    }
                }
                catch (Exception)
                {
                    ShowAlert("", "Please try later.", "Ok");
                }
                // Runs after both branches and after the catch, so every path past validation
                // closes the loading dialog.
                UserDialogs.Instance.HideLoading();
            });
        }
        #endregion

        #region Properties
        public Command Back { get; set; }
        public Command ResetPasswordCommand { get; set; }
        #endregion
    }
}
