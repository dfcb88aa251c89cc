/*
 * Routes taps on the native cached image to the CustomImage element. A plain click calls
 * ShowPreview and a long click calls LongTap, with the handlers moved whenever the renderer
 * switches elements.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using ValtaRa.Views.Renders;
using FFImageLoading.Forms;
using FFImageLoading.Forms.Platform;
using FFImageLoading.Views;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomImage), typeof(MyCompanion.Droid.ControlsRenderer.CustomImageRender))]
namespace MyCompanion.Droid.ControlsRenderer
{
    class CustomImageRender : CachedImageRenderer
    {
        public CustomImageRender(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<CachedImage> e)
        {
            // The base call runs first so that Control exists before handlers are attached to it.
            base.OnElementChanged(e);
            var view = (e.OldElement ?? e.NewElement);
            // The old element's handlers are removed before the new element's are attached, so a
            // reused renderer fires each tap once and a released one holds none.
            if (e.OldElement != null)
            {
                Control.LongClick -= Control_LongClick;
                Control.Click -= Control_Click;
            }
            if (e.NewElement != null)
            {
                Control.LongClick += Control_LongClick;
                Control.Click += Control_Click;
            }

        }

        private void Control_Click(object sender, EventArgs e)
        {
            // Element is the element current at the time of the tap. The ExportRenderer
            // registration ties this renderer to CustomImage, so the cast holds.
            var control = (CustomImage)Element;
            control.ShowPreview();
        }

        private void Control_LongClick(object sender, LongClickEventArgs  e)
        {

            var control = (CustomImage)Element;
            control.LongTap();
        }

       
    }
}
