/*
 * Code-behind for a Xamarin.Forms view whose layout is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValtaRa.Views.Tabs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoView : ContentView
    {
        public InfoView()
        {
            // Loads the XAML-defined content; named elements are unset before this call.
            InitializeComponent();
        }
    }
}
