/*
 * Replaces a Forms label's native view with a centred, white-text TextView on a drawable
 * background that shows the element's TextRadial value. The view is built when an element is
 * attached and rebuilt each time TextRadial changes. Both paths go through UpdateElement, which
 * does nothing unless it is given a CircleLabelView.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using ValtaRa.Droid;
using ValtaRa.Views.Renders;
using MyCompanion.Droid;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Resource = ValtaRa.Droid.Resource;

[assembly: ExportRenderer(typeof(CircleLabelView), typeof(MyCompanion.Droid.ControlsRenderer.CircleLabelViewRenderer))]
namespace MyCompanion.Droid.ControlsRenderer
{
    public class CircleLabelViewRenderer : LabelRenderer
    {
        public CircleLabelViewRenderer(Context context) : base(context)
        {
        }


        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            // A new TextView replaces the native control on every update, so any state on the old
            // view is lost.
            UpdateElement(e.NewElement);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Only changes to TextRadial rebuild the view; other property changes do not.
            if (e.PropertyName == "TextRadial")
                UpdateElement(sender);
        }

        /// <summary>
        /// e may be a new element or the sender of a property change; null or any other type leaves
        /// the current native control in place.
        /// </summary>
        private void UpdateElement(object e)
        {
            if (e is CircleLabelView )
            {
                var circleLabel = (CircleLabelView)e;
                TextView  textview = new Android.Widget.TextView( base.Context);
                
                textview.Text = circleLabel.TextRadial;
                textview.Gravity = GravityFlags.Center;
                textview.SetBackgroundResource(Resource.Drawable.shape);
                textview.SetTextColor(Android.Graphics.Color.White);
                
                // After this call, Control refers to the new TextView, so any text or colour the
                // base renderer set on its own control is not what appears.
                SetNativeControl(textview);
            }
        }
    }
}
