/*
 * Code-behind for a content view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValtaRa.Views.Tabs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentsView : ContentView
    {
        public DocumentsView()
        {
            // Builds the children declared in the XAML, so it must run before they are used.
            InitializeComponent();
        }
    }
}
