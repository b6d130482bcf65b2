using PerfilApi.Domain.Model;
using SeguroApp.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;

namespace SeguroApp.Infrastructure.Converters
{
    /// <summary>
    /// The quote (binding to the Cotacao itself) to one line per payment it offers: the cash price,
    /// then each method of FormasPagamentoPadrao by its name with its longest interest-free plan,
    /// e.g. "Cartão de Crédito: 10X de 123,45 Sem Juros". A method without installments is left
    /// out. Boleto and Porto card installments are all interest-free, as in the checkout.
    /// </summary>
    public class DetalhePagamentoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Cotacao cotacao))
                return string.Empty;

            var linhas = new List<string> { "À vista: " + new PrecoAVistaConverter().Convert(cotacao, targetType, parameter, culture) };

            foreach (var forma in cotacao.FormasPagamentoPadrao ?? new Dictionary<int, string>())
            {
                string parcelado;
                switch ((FormaPagamentoEnum)forma.Key)
                {
                    case FormaPagamentoEnum.Credito:
                        parcelado = Parcelamento.SemJuros(cotacao.ParcelasCartaoDeCredito, cotacao.NumeroParcelaSemJurosCartaoDeCredito, culture);
                        break;
                    case FormaPagamentoEnum.Boleto:
                        parcelado = Parcelamento.SemJuros(cotacao.ParcelasBoleto, cotacao.ParcelasBoleto?.Count ?? 0, culture);
                        break;
                    case FormaPagamentoEnum.Debito:
                        parcelado = Parcelamento.SemJuros(cotacao.ParcelasDebito, cotacao.NumeroParcelaSemJurosDebitoEmConta, culture);
                        break;
                    case FormaPagamentoEnum.PortoBank:
                        parcelado = Parcelamento.SemJuros(cotacao.ParcelasCartaoPorto, cotacao.ParcelasCartaoPorto?.Count ?? 0, culture);
                        break;
                    default:
                        parcelado = string.Empty;
                        break;
                }

                if (parcelado != string.Empty)
                    linhas.Add(forma.Value + ": " + parcelado);
            }

            return string.Join(Environment.NewLine, linhas);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
