/*
 * Code-behind for a XAML-compiled page that clears the selection of its named list,
 * workshopDetail, whenever an item is selected.
 */
using ValtaRa.Models;
using ValtaRa.ViewModels;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValtaRa.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WorkshopDetail : ContentPage
    {
        public WorkshopDetail()
        {
            InitializeComponent();
        }

        private void WorkshopDetail_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection removes the highlight, so tapping the same row again counts
            // as a new selection.
            this.workshopDetail.SelectedItem = null;
        }
    }
}
