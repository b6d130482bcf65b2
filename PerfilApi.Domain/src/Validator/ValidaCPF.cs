using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace PerfilApi.Domain.Validator
{
    public static class ValidaCPF
    {
        /// <summary>
        /// Eleven digits, masked "000.000.000-00" or not, with both check digits right. Numbers of
        /// one repeated digit pass the check digits but are not valid CPFs.
        /// </summary>
        public static bool IsCpf(String cpf)
        {
            if (String.IsNullOrEmpty(cpf) || !Regex.IsMatch(cpf, @"^\d{3}\.?\d{3}\.?\d{3}-?\d{2}$"))
                return false;

            var digitos = cpf.Where(char.IsDigit).Select(c => c - '0').ToArray();
            if (digitos.Distinct().Count() == 1)
                return false;

            return DigitoVerificador(digitos, 9) == digitos[9] && DigitoVerificador(digitos, 10) == digitos[10];
        }

        private static int DigitoVerificador(int[] digitos, int quantidade)
        {
            var soma = 0;
            for (var i = 0; i < quantidade; i++)
                soma += digitos[i] * (quantidade + 1 - i);
            var resto = soma % 11;
            return resto < 2 ? 0 : 11 - resto;
        }
    }
}
