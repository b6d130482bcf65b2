/*
 * Checks only the shape of a CEP with one regex; nothing confirms that the code exists.
 */
using System;
using System.Text.RegularExpressions;

namespace PerfilApi.Domain.Validator
{
    public static class ValidaCEP
    {
        /// <summary>
        /// Eight digits, masked "00000-000" or not.
        /// </summary>
        public static bool IsValid(String cep)
        {
            // A hyphen anywhere but after the fifth digit, a dot or a space makes the match fail.
            return !String.IsNullOrEmpty(cep) && Regex.IsMatch(cep, @"^\d{5}-?\d{3}$");
        }
    }
}
