using System;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValtaRa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PublicTransportation : ContentPage
    {
        #region Page Variables
        /// <summary>
        /// Holds the most recently built page so its "LoadCityPdf" subscription can be removed when
        /// a new page is built; only one page keeps the subscription.
        /// </summary>
        static PublicTransportation current;
        #endregion
        public PublicTransportation()
        {
            InitializeComponent();

            if (current == null)
            {
                current = this;
            }

            //Se hace un unsubscribe para que no se creen multiples instancias de los mensajes que podrian generar bugs
            MessagingCenter.Unsubscribe<string>(current, "LoadCityPdf");
            // The new page replaces the old one, so it alone receives later PDF paths.
            current = this;

            MessagingCenter.Subscribe<string>(current, "LoadCityPdf", (obj) =>
            {
                // Messages may arrive off the UI thread, and the web view must be updated on the
                // main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    ValtaraWebView.PdfPath = obj;
                });
            });
        }
    }
}
