using PerfilApi.Domain.Entities.Enums;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SeguroApp.Infrastructure.Converters
{
    /// <summary>
    /// Cotacao.TipoCotacao to true for the reduced-deductible variants (standard, additional
    /// vehicle and flash offer), e.g. to show the "Reduzida" badge.
    /// </summary>
    public class FranquiaReduzidaConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is TipoCotacao tipo
                && (tipo == TipoCotacao.CotacaoPadraoFranquiaReduzida
                    || tipo == TipoCotacao.CotacaoVeiculoAdicionalReduzida
                    || tipo == TipoCotacao.OfertaRelampagoFranquiaReduzida);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
