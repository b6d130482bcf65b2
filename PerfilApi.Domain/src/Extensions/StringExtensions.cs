using System.Globalization;
using System.Linq;
using System.Text;

// In namespace System so that every caller, here and in the app, finds these through its
// existing "using System;".
namespace System
{
    public static class StringExtensions
    {
        /// <summary>
        /// Keeps only the digits: "Porto 12345" gives "12345".
        /// </summary>
        public static string RemoveLetters(this string texto)
        {
            return new string(texto.Where(char.IsDigit).ToArray());
        }

        /// <summary>
        /// Drops accents and cedillas: "Crédito São João" gives "Credito Sao Joao".
        /// </summary>
        public static string RemoveDiacritics(this string texto)
        {
            var semAcento = texto.Normalize(NormalizationForm.FormD)
                .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark);
            return new string(semAcento.ToArray()).Normalize(NormalizationForm.FormC);
        }

        /// <summary>
        /// Area code of a phone number, masked or not: "(11) 98765-4321" gives "11".
        /// </summary>
        public static string FindDDD(this string celular)
        {
            var digitos = celular.RemoveLetters();
            return digitos.Length < 2 ? digitos : digitos.Substring(0, 2);
        }

        /// <summary>
        /// The number after the area code: "(11) 98765-4321" gives "987654321".
        /// </summary>
        public static string FindNumberWithoutDDD(this string celular)
        {
            var digitos = celular.RemoveLetters();
            return digitos.Length < 2 ? string.Empty : digitos.Substring(2);
        }
    }
}
