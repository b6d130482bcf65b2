using System;
using System.Text.RegularExpressions;

namespace PerfilApi.Domain.Validator
{
    public static class ValidaContaCorrente
    {
        /// <summary>
        /// An account number of 3 to 12 digits followed by its check digit (a digit or X), with or
        /// without a hyphen: "12345-6" or "123456".
        /// </summary>
        public static bool IsValid(String contaCorrente)
        {
            return !String.IsNullOrEmpty(contaCorrente) && Regex.IsMatch(contaCorrente, @"^\d{3,12}-?[\dXx]$");
        }
    }
}
