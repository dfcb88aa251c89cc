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
            base.OnElementChanged(e);
            var view = (e.OldElement ?? e.NewElement);
            // Handlers are attached on every element change, so a reused renderer fires each tap
            // more than once.
            Control.LongClick += Control_LongClick;
            Control.Click += Control_Click;

        }

        private void Control_Click(object sender, EventArgs e)
        {
            // Element must be a CustomImage, or the cast throws.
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
