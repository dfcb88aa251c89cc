/*
 * Extends the Xamarin.Forms Picker with one bindable TypeView value, TypePicker, which starts as
 * TypeView.Create and binds two-way.
 */
using Xamarin.Forms;

namespace ValtaRa.Views.Renders
{
    public class CPicker : Picker
    {
        /// <summary>
        /// Two-way by default, so a value set on the control flows back to a bound source without
        /// naming a mode.
        /// </summary>
        public static readonly BindableProperty TypePickerProperty = BindableProperty.Create(
            propertyName: "TypePicker",
            defaultBindingMode: BindingMode.TwoWay,
            defaultValue: TypeView.Create,
            returnType: typeof(TypeView),
            declaringType: typeof(CPicker)
        );

        public TypeView TypePicker
        {
            get { return (TypeView)GetValue(TypePickerProperty); }
            set { SetValue(TypePickerProperty, value); }
        }



    }
}
