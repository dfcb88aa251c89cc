/*
 * Code-behind for a compiled XAML content view whose constructor only builds its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValtaRa.Views.Tabs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CongressView : ContentView
    {
        public CongressView()
        {
            // Builds the XAML-defined tree; named elements stay null until this returns.
            InitializeComponent();
        }
    }
}
