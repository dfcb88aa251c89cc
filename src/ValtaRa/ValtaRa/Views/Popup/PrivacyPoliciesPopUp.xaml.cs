/*
 * Popup page that shows a PDF whose path arrives in a "LoadPrivacyPolicies" message; the static
 * field keeps only the newest instance subscribed.
 */
using System;
using ValtaRa.ViewModels;
using ValtaRa.Views.Renders;
using Plugin.Iconize;
using Prism.Navigation;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValtaRa.Views.Popup
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PrivacyPoliciesPopUp : ContentPage
	{
		static PrivacyPoliciesPopUp current;

		public PrivacyPoliciesPopUp()
		{
			InitializeComponent();

			if (current == null)
			{
				current = this;
			}

			// Drops the previous page's subscription so only this page receives paths.
			MessagingCenter.Unsubscribe<string>(current, "LoadPrivacyPolicies");

			current = this;
			MessagingCenter.Subscribe<string>(current, "LoadPrivacyPolicies", (obj) =>
			{
				// The PDF path is set on the main thread.
				Device.BeginInvokeOnMainThread(() =>
				{
					webView.PdfPath = obj;
				});
			});

		}
	}
}
