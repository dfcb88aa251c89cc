using System;
using System.Globalization;
using Xamarin.Forms;

namespace ValtaRa.Converter
{
    /// <summary>
    /// The remaining-places count and its caption are shown only while places remain.
    /// </summary>
    public class WorkshopsVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (int)value > 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
