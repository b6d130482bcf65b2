using System;
using System.Text.RegularExpressions;

namespace PerfilApi.Domain.Validator
{
    public static class ValidaOrgaoExpedidor
    {
        /// <summary>
        /// The issuing body's acronym, letters only, optionally with its state: "SSP", "SSP/SP",
        /// "SSP-SP" or "DETRAN RJ".
        /// </summary>
        public static bool IsValid(String orgaoExpedidor)
        {
            return !String.IsNullOrEmpty(orgaoExpedidor) && Regex.IsMatch(orgaoExpedidor.Trim(), @"^[A-Za-z]{2,10}([ /-][A-Za-z]{2})?$");
        }
    }
}
