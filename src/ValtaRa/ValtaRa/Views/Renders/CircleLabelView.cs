using Xamarin.Forms;

namespace ValtaRa.Views.Renders
{
    /// <summary>
    /// A label that the platform draws as TextRadial inside an orange circle.
    /// </summary>
    public class CircleLabelView : Label
    {
        public static readonly BindableProperty TextRadialProperty = BindableProperty.Create(
            propertyName: "TextRadial",
            returnType: typeof(string),
            declaringType: typeof(CircleLabelView),
            defaultValue: string.Empty
        );

        public string TextRadial
        {
            get { return (string)GetValue(TextRadialProperty); }
            set { SetValue(TextRadialProperty, value); }
        }
    }
}
