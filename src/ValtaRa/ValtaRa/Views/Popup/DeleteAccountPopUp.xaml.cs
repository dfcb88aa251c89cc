/*
 * Confirmation popup for deleting the account. Both buttons close it with an animated pop. Only
 * Delete then broadcasts the DeleteAccount message, with an empty string as sender.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValtaRa.Views.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeleteAccountPopUp : PopupPage
    {
        public DeleteAccountPopUp()
        {
            InitializeComponent();
        }

        /// <summary>
        /// HomeViewModel deletes the account on the "DeleteAccount" message, once the popup is
        /// closed.
        /// </summary>
        private async void Delete_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
            // Sent only after the pop has completed. Subscribers must register with string as the
            // sender type to receive it.
            MessagingCenter.Send(string.Empty, "DeleteAccount");
        }

        private async void Cancel_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }
    }
}
