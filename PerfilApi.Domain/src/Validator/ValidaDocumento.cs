using System;
using System.Linq;

namespace PerfilApi.Domain.Validator
{
    public static class ValidaDocumento
    {
        /// <summary>
        /// An identity document number (RG, RNE or professional card), whose layout varies by
        /// issuer: at least five letters or digits, with dots, hyphens, slashes or spaces between.
        /// </summary>
        public static bool IsValid(String documento)
        {
            return !String.IsNullOrEmpty(documento)
                && documento.All(c => char.IsLetterOrDigit(c) || ".-/ ".IndexOf(c) >= 0)
                && documento.Count(char.IsLetterOrDigit) >= 5;
        }
    }
}
