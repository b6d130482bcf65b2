using PerfilApi.Domain.Model;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SeguroApp.Infrastructure.Converters
{
    /// <summary>
    /// The quote (binding to the Cotacao itself) to its longest interest-free credit card plan, e.g.
    /// "10X de 123,45 Sem Juros"; empty when there is none.
    /// </summary>
    public class PrecoParceladoSemJurosCartaoDeCredito : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Cotacao cotacao))
                return string.Empty;

            return Parcelamento.SemJuros(cotacao.ParcelasCartaoDeCredito, cotacao.NumeroParcelaSemJurosCartaoDeCredito, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
