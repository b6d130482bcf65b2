using System;
using System.Text.RegularExpressions;

namespace PerfilApi.Domain.Validator
{
    public static class ValidaChassi
    {
        /// <summary>
        /// A 17-character chassis number (VIN) of letters and digits, without I, O or Q; lower
        /// case is accepted.
        /// </summary>
        public static bool IsValid(String chassi)
        {
            return !String.IsNullOrEmpty(chassi) && Regex.IsMatch(chassi.ToUpperInvariant(), @"^[A-HJ-NPR-Z0-9]{17}$");
        }
    }
}
