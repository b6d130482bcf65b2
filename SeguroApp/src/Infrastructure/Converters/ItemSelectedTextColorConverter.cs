using System;
using System.Globalization;
using Xamarin.Forms;

namespace SeguroApp.Infrastructure.Converters
{
    /// <summary>
    /// IsSelected to the item's text colour, the reverse of ItemSelectedColorConverter: white on
    /// the green of a selected item, green otherwise.
    /// </summary>
    public class ItemSelectedTextColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool isSelected && isSelected ? Color.White : AppSettings.GreenPrimaryColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
