using PerfilApi.Domain.Model;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SeguroApp.Infrastructure.Converters
{
    /// <summary>
    /// The quote (binding to the Cotacao itself) to its cash price, e.g. "R$ 1.234,56" in pt-BR.
    /// </summary>
    public class PrecoAVistaConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Cotacao cotacao))
                return string.Empty;

            return string.Format(culture, "R$ {0:N2}", cotacao.ValorAhVistaConvertido);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
