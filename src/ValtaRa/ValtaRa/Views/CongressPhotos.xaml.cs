/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML; it adds no behavior.
 */
using ValtaRa.Helpers;
using ValtaRa.Models;
using ValtaRa.ViewModels;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValtaRa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CongressPhotos : ContentPage
    {
        public CongressPhotos()
        {
            // Builds the XAML-defined controls, so any code using them must come after this call.
            InitializeComponent();
        }
    }
}
