/*
 * Shows a PDF inside a CustomWebView by loading the pdf.js viewer bundled in the app assets, with
 * the element's PdfPath passed as the viewer's file parameter. Property changes trigger the load,
 * and loadedPath keeps the same path from loading twice. CustomWebViewClient sends links out of
 * the view.
 */
using Android.Content;
using Android.Webkit;
using ValtaRa.Views.Renders;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomWebView), typeof(MyCompanion.Droid.ControlsRenderer.ExtendedWebView))]
namespace MyCompanion.Droid.ControlsRenderer
{
    public class ExtendedWebView : WebViewRenderer
    {
        /// <summary>
        /// Holds the PdfPath that was last loaded, compared on every property change.
        /// </summary>
        string loadedPath;

        public ExtendedWebView(Context context) : base(context)
        {
        }
      
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            // A fresh client replaces any earlier one each time the element changes.
            Control.SetWebViewClient(new CustomWebViewClient());
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (Control == null)
            {
                // The native view is created here when no native control exists yet.
                SetNativeControl(new Android.Webkit.WebView(Forms.Context));
            }
            var custom = Element as CustomWebView;

            // This lets script in the file-based viewer page read content from other origins and
            // file URLs.
            Control.Settings.AllowUniversalAccessFromFileURLs = true;

            // Only a new path is loaded; other property changes (size, visibility, layout) keep
            // the document as it is.
            if (custom.PdfPath == loadedPath)
                return;
            loadedPath = custom.PdfPath;

            if (!string.IsNullOrEmpty(custom.PdfPath) && custom.Source == null && custom.LoadFromLocal)
            {
                var path = custom.PdfPath;
                // Replace removes ".pdf" wherever it occurs. For example, "docs/guide.pdf" becomes
                // "docs%2Fguide", which gives viewer.html?file=docs%2Fguide.
                path = path.Replace(".pdf", "");
                path = path.Replace("/", "%2F");

                Control.LoadUrl("file:///android_asset/pdfjs/web/viewer.html?file=" + path);
            }
            else
            {
                var path = custom.PdfPath;
                if (path == null)
                    return;
                path = path.Replace(".pdf", "");
                path = path.Replace("/", "%2F");
                Control.LoadUrl("file:///android_asset/pdfjs/web/viewer.html?file=file:///android_asset/" + path);
            }

            Control.Settings.BuiltInZoomControls = true;
            Control.Settings.DisplayZoomControls = true;
        }

    }
    public class CustomWebViewClient:Android.Webkit.WebViewClient
    {
        public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, Android.Webkit.IWebResourceRequest request)
        {
            // Each link tapped is handed to an external app, every time; the web view itself
            // never navigates away.
            var intent = new Intent(Intent.ActionView);
            intent.SetData(Android.Net.Uri.Parse(request.Url.ToString()));
            Forms.Context.StartActivity(intent);
            return true;
        }
    }
}
