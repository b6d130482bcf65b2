using System;
using System.Globalization;
using Xamarin.Forms;

namespace SeguroApp.Infrastructure.Converters
{
    /// <summary>
    /// Insurer name (Cotacao.Seguradora) to its logo, by the rule of the quote card
    /// (CotacaoView): the first key the upper-cased name contains wins, and any other name, or
    /// none, gets the "carro" image.
    /// </summary>
    public class SeguradoraToImageConveter : IValueConverter
    {
        private static readonly (string chave, string imagem)[] logos =
        {
            ("AZUL", "azulLogo"),
            ("ALIRO", "aliroLogo"),
            ("BRADESCO", "bradescoLogo"),
            ("HDI", "hdiLogo"),
            ("LIBERTY", "libertyLogo"),
            ("MSIG", "msigLogo"),
            ("PORTO", "portoSeguroLogo"),
            ("SOMPO", "sompoLogo"),
            ("SULA", "sulAmericaLogo"),
            ("SUHAI", "suhaiLogo"),
            ("ZURICH", "zurichLogo"),
            ("ITURAN", "ituranLogo")
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var seguradora = (value as string)?.ToUpper() ?? string.Empty;

            foreach (var (chave, imagem) in logos)
            {
                if (seguradora.Contains(chave))
                    return ImageSource.FromFile(imagem);
            }

            return ImageSource.FromFile("carro");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
