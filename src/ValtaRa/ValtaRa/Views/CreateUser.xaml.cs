/*
 * Code-behind for a Xamarin.Forms page compiled from XAML; its constructor only loads that layout.
 */
using ValtaRa.Converter;
using ValtaRa.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValtaRa.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CreateUser : ContentPage
	{
		public CreateUser()
		{
			// Builds the controls declared in XAML; named elements stay null until this runs.
			InitializeComponent();
		}
	}
}
