using PerfilApi.Domain.Model;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SeguroApp.Infrastructure.Converters
{
    /// <summary>
    /// The quote (binding to the Cotacao itself) to its longest Porto card plan. As in the checkout,
    /// every Porto card installment is interest-free.
    /// </summary>
    public class PrecoParceladoSemJurosCartaoPorto : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Cotacao cotacao))
                return string.Empty;

            return Parcelamento.SemJuros(cotacao.ParcelasCartaoPorto, cotacao.ParcelasCartaoPorto?.Count ?? 0, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
