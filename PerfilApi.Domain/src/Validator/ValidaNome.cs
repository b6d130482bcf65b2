using System;
using System.Text.RegularExpressions;

namespace PerfilApi.Domain.Validator
{
    public static class ValidaNome
    {
        /// <summary>
        /// At least two letters; only letters (accented too), spaces, apostrophes, dots and hyphens.
        /// </summary>
        public static bool IsValid(String nome)
        {
            return !String.IsNullOrWhiteSpace(nome) && Regex.IsMatch(nome.Trim(), @"^\p{L}[\p{L}\p{M} '.-]*\p{L}\.?$");
        }
    }
}
