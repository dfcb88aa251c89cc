/*
 * Code-behind for a XAML-compiled page; it loads the markup and clears the list's selection after
 * every pick.
 */
using ValtaRa.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValtaRa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Congress : ContentPage
    {
        public Congress()
        {
            InitializeComponent();
        }

 
        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection lets the same row be selected again.
            lstCongress.SelectedItem = null;
        }
    }
}
