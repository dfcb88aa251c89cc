using System;
using System.Globalization;
using Common.Helpers;
using Xamarin.Forms;

namespace ValtaRa.Converter
{
    /// <summary>
    /// Workshop display values. From SouldOut: "Color" gives the background (grey when sold out,
    /// else orange) and "text" the text colour (white on orange, grey on the sold-out
    /// background). From Remaining: "Remaining" gives the caption beside the count.
    /// </summary>
    public class WorkshopConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (parameter?.ToString())
            {
                case "Color":
                    return (bool)value ? Common.Constants.NavigationBarBackgroundColor : Common.Constants.OrangeColor;
                case "text":
                    return (bool)value ? Common.Constants.GreyColor : Common.Constants.WhiteColor;
                case "Remaining":
                    return (int)value > 0 ? TextHelper.RemainingPlaces : TextHelper.SoldOut;
                default:
                    return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
