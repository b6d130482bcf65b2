/*
 * A one-way binding converter: anything other than a boxed true, including null or a non-boolean,
 * gives white, while true gives the shared AppSettings.GreenPrimaryColor.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SeguroApp.Infrastructure.Converters
{
    /// <summary>
    /// IsSelected to the item's background: green when selected, white otherwise.
    /// </summary>
    public class ItemSelectedColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool isSelected && isSelected ? AppSettings.GreenPrimaryColor : Color.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only used in one-way bindings; a two-way binding would hit this exception.
            throw new NotSupportedException();
        }
    }
}
