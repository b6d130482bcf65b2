using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SeguroApp.Infrastructure.Converters
{
    /// <summary>
    /// The installment rule the checkout uses (CheckoutPageViewModel.GetParcelas): of a payment
    /// method's installments, the first NumeroParcelaSemJuros ones are interest-free.
    /// </summary>
    internal static class Parcelamento
    {
        /// <summary>
        /// The last interest-free installment among the first semJuros ones, written as the
        /// checkout writes it, with two decimals, e.g. "10X de 123,45 Sem Juros" in pt-BR. Empty when
        /// there is none.
        /// </summary>
        internal static string SemJuros(IDictionary<int, decimal> parcelas, int semJuros, CultureInfo culture)
        {
            var parcelasSemJuros = parcelas?.Take(semJuros).ToList();

            if (parcelasSemJuros == null || parcelasSemJuros.Count == 0)
                return string.Empty;

            var parcela = parcelasSemJuros.Last();
            return string.Format(culture, "{0}X de {1:N2} Sem Juros", parcela.Key, parcela.Value);
        }
    }
}
