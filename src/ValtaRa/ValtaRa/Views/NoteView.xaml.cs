/*
 * XAML page code-behind that saves the bound view model's notes when the back button is pressed.
 */
using ValtaRa.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValtaRa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoteView : ContentPage
    {
        public NoteView()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            (BindingContext as NoteViewModel).SaveNotes();
            // Notes are saved before the base handler runs its default back handling.
            return base.OnBackButtonPressed();
        }
    }
}
