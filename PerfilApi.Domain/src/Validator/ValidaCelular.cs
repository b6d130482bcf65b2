using System;
using System.Linq;

namespace PerfilApi.Domain.Validator
{
    public static class ValidaCelular
    {
        /// <summary>
        /// A Brazilian mobile, masked "(11) 98765-4321" or not: a two-digit area code with no zero,
        /// then nine digits starting with 9.
        /// </summary>
        public static bool IsCellNumberValid(String celular)
        {
            if (String.IsNullOrEmpty(celular))
                return false;

            var digitos = new String(celular.Where(char.IsDigit).ToArray());
            return digitos.Length == 11 && digitos[0] != '0' && digitos[1] != '0' && digitos[2] == '9';
        }
    }
}
