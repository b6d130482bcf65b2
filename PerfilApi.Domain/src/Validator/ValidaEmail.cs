using System;
using System.Text.RegularExpressions;

namespace PerfilApi.Domain.Validator
{
    public static class ValidaEmail
    {
        /// <summary>
        /// Text before and after a single "@", with a dot in the domain and no spaces.
        /// </summary>
        public static bool IsValidEmail(String email)
        {
            return !String.IsNullOrEmpty(email) && Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s.]+$");
        }
    }
}
