using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ValtaRa.Resources;
using ValtaRa.Services;
using ValtaRa.Utils;

namespace ValtaRa.Views.Tabs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoView : ContentView
    {
        public InfoView()
        {
            // Builds the web view, which binds PdfPath and LoadFromLocal from the data context.
            InitializeComponent();
        }
    }
}
