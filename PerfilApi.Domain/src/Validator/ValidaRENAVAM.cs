using System;
using System.Linq;

namespace PerfilApi.Domain.Validator
{
    public static class ValidaRENAVAM
    {
        /// <summary>
        /// Eleven digits (older nine-digit numbers are taken with two leading zeros) whose last digit
        /// is the check digit: the first ten, weighed 3,2,9,8,7,6,5,4,3,2, summed, times ten, modulo
        /// eleven, with 10 counting as 0.
        /// </summary>
        public static bool IsValid(String renavam)
        {
            if (String.IsNullOrEmpty(renavam) || !renavam.All(char.IsDigit) || (renavam.Length != 9 && renavam.Length != 11))
                return false;

            var digitos = renavam.PadLeft(11, '0').Select(c => c - '0').ToArray();
            var pesos = new[] { 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 };
            var soma = 0;
            for (var i = 0; i < 10; i++)
                soma += digitos[i] * pesos[i];
            var digito = soma * 10 % 11;
            return (digito == 10 ? 0 : digito) == digitos[10];
        }
    }
}
