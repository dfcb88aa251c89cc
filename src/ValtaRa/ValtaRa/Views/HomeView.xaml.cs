/*
 * Code-behind for the home page; its constructor only loads the XAML that XamlCompilation
 * compiles.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValtaRa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeView : ContentPage
    {
        public HomeView()
        {
            InitializeComponent();
        }
    }
}
