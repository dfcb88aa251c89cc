/*
 * Code-behind for a Xamarin.Forms page compiled from XAML, adding no logic.
 */
using ValtaRa.Helpers;
using ValtaRa.Models;
using ValtaRa.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValtaRa.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CongressMenu : ContentPage
	{
		public CongressMenu()
		{
			// Builds the page's elements from its XAML.
			InitializeComponent();
		}
	}
}
