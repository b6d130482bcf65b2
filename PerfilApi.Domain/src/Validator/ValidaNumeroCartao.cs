using System;
using System.Linq;

namespace PerfilApi.Domain.Validator
{
    public static class ValidaNumeroCartao
    {
        /// <summary>
        /// A card number of 13 to 19 digits, spaces allowed between groups, whose Luhn check sum
        /// ends in 0.
        /// </summary>
        public static bool IsValid(String numeroCartao)
        {
            if (String.IsNullOrEmpty(numeroCartao) || !numeroCartao.All(c => char.IsDigit(c) || c == ' '))
                return false;

            var digitos = numeroCartao.Where(char.IsDigit).Select(c => c - '0').Reverse().ToArray();
            if (digitos.Length < 13 || digitos.Length > 19)
                return false;

            // From the right, every second digit is doubled, and 9 is taken off a result over 9.
            var soma = 0;
            for (var i = 0; i < digitos.Length; i++)
            {
                var d = i % 2 == 1 ? digitos[i] * 2 : digitos[i];
                soma += d > 9 ? d - 9 : d;
            }
            return soma % 10 == 0;
        }
    }
}
