using PerfilApi.Domain.Entities.Enums;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SeguroApp.Infrastructure.Converters
{
    /// <summary>
    /// Cotacao.TipoCotacao to true for a customized quote, whether the customer or the broker
    /// customized it.
    /// </summary>
    public class CotacaoCustomizadaConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is TipoCotacao tipo
                && (tipo == TipoCotacao.CotacaoCustomizada || tipo == TipoCotacao.CotacaoCustomizadaCorretor);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
