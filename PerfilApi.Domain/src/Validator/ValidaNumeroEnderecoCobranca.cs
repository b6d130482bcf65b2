using System;
using System.Text.RegularExpressions;

namespace PerfilApi.Domain.Validator
{
    public static class ValidaNumeroEnderecoCobranca
    {
        /// <summary>
        /// A street number of up to six digits with an optional letter ("120", "120A"), or "S/N"
        /// for an address without a number.
        /// </summary>
        public static bool IsValid(String numero)
        {
            return !String.IsNullOrEmpty(numero) && Regex.IsMatch(numero.Trim(), @"^(\d{1,6}[A-Za-z]?|[Ss]/?[Nn])$");
        }
    }
}
