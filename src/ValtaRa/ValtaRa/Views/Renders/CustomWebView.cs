/*
 * Adds two bindable properties to WebView, both two-way by default. PdfPath is a string that
 * starts empty, and LoadFromLocal is a flag that starts true; the class only stores these values
 * through the bindable property system.
 */
using Xamarin.Forms;

namespace ValtaRa.Views.Renders
{
    public class CustomWebView : WebView
    {
        /// <summary>
        /// Uses the generic, expression-based Create overload, which takes the property name from
        /// the PdfPath selector instead of a string.
        /// </summary>
        public static readonly BindableProperty PdfPathProperty = BindableProperty.Create<CustomWebView, string>(
            webView => webView.PdfPath,
            string.Empty,
            BindingMode.TwoWay
        );

        public string PdfPath
        {
            get => (string)GetValue(PdfPathProperty);
            set => SetValue(PdfPathProperty, value);
        }

        /// <summary>
        /// Defaults to true, so a view that never sets it reports local loading.
        /// </summary>
        public static readonly BindableProperty LoadFromLocalProperty = BindableProperty.Create(
            propertyName: "LoadFromLocal",
            defaultBindingMode: BindingMode.TwoWay,
            defaultValue: true,
            returnType: typeof(bool),
            declaringType: typeof(CustomWebView)
        );

        public bool LoadFromLocal
        {
            get { return (bool)GetValue(LoadFromLocalProperty); }
            set { SetValue(LoadFromLocalProperty, value); }
        }
    }
}
