/*
 * Shows a workshop's details, received over MessagingCenter, in a popup and lets the user pick a
 * minute value before joining. The constructor fills the picker, drops the previous instance's
 * "LoadWorkshop" subscription and subscribes itself, copying each WorkShopDetail into the view on
 * the main thread. The join tap closes the popup, then broadcasts the chosen minutes as
 * "LoadJoinDetail"; the other tap only closes it.
 */
using MyCompanion.DataBase.Models;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValtaRa.Views.Popup
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WorkshopPopUp : PopupPage
	{
        /// <summary>
        /// Holds the most recently built popup, so a new instance can remove the older one's
        /// subscription before adding its own.
        /// </summary>
        static WorkshopPopUp current;

        List<int> minutes = new List<int> { 0, 5, 10, 15, 20, 25, 30, 35, 40, 45, 50, 55, 60 };

        public WorkshopPopUp ()
		{
			InitializeComponent ();
            if (current == null)
            {
                current = this;
            }
            picker.ItemsSource = minutes;
            // The preselected value is 5 minutes.
            picker.SelectedItem = minutes[1];
            MessagingCenter.Unsubscribe<WorkShopDetail>(current, "LoadWorkshop");

            current = this;
            MessagingCenter.Subscribe<WorkShopDetail>(current, "LoadWorkshop", (obj) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    time.Text = obj.Time;
                    firstExpoPhoto.Source = obj.FirstExponentPhoto;
                    firstExpoName.Text = obj.FirstExponent;
                    hasSecondExpo.IsVisible = obj.HasSecondExponent;
                    secondExpoName.Text = obj.SecondExponent;
                    secondExpoPhoto.Source = obj.SecondExponentPhoto;
                    places.TextRadial = obj.Remaining.ToString();
                    textJoin.Text = obj.TextJoin;
                    iconJoin.Text = obj.IconJoin;
                }
                );
            }
                );
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
            
            // Sent after the pop completes, with the selected int boxed as Object, so receivers
            // must subscribe with Object as the sender type.
            MessagingCenter.Send<Object>(picker.SelectedItem, "LoadJoinDetail");
        }

        private async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }
    }
}
