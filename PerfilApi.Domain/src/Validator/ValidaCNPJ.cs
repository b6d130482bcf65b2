using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace PerfilApi.Domain.Validator
{
    public static class ValidaCNPJ
    {
        private static readonly int[] Pesos = { 6, 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 };

        /// <summary>
        /// Fourteen digits, masked "00.000.000/0000-00" or not, with both check digits right.
        /// Numbers of one repeated digit are refused.
        /// </summary>
        public static bool IsCnpj(String cnpj)
        {
            if (String.IsNullOrEmpty(cnpj) || !Regex.IsMatch(cnpj, @"^\d{2}\.?\d{3}\.?\d{3}/?\d{4}-?\d{2}$"))
                return false;

            var digitos = cnpj.Where(char.IsDigit).Select(c => c - '0').ToArray();
            if (digitos.Distinct().Count() == 1)
                return false;

            return DigitoVerificador(digitos, 12) == digitos[12] && DigitoVerificador(digitos, 13) == digitos[13];
        }

        // The first check digit weighs 12 digits by 5,4,3,2,9..2; the second weighs 13 by 6,5,4,3,2,9..2.
        private static int DigitoVerificador(int[] digitos, int quantidade)
        {
            var soma = 0;
            for (var i = 0; i < quantidade; i++)
                soma += digitos[i] * Pesos[i + 13 - quantidade];
            var resto = soma % 11;
            return resto < 2 ? 0 : 11 - resto;
        }
    }
}
