using System;
using System.Text.RegularExpressions;

namespace PerfilApi.Domain.Validator
{
    public static class ValidaAgencia
    {
        /// <summary>
        /// A four-digit bank branch, optionally followed by its check digit (a digit or X), as
        /// "1234", "1234-5" or "12345".
        /// </summary>
        public static bool IsValid(String agencia)
        {
            return !String.IsNullOrEmpty(agencia) && Regex.IsMatch(agencia, @"^\d{4}(-?[\dXx])?$");
        }
    }
}
