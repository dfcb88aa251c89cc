/*
 * Xamarin.Forms page code-behind whose workshop list clears its selection as soon as an item is
 * chosen.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValtaRa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WorkshopCalendar : ContentPage
    {
        public WorkshopCalendar()
        {
            InitializeComponent();
        }

        private void LstWorkshop_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection removes the highlight and lets the same row be chosen again.
            lstWorkshop.SelectedItem = null;
        }
    }
}
