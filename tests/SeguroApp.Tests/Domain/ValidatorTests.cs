/*
 * Pins the accepted formats of the static validators, one theory per validator, each passing a
 * string and checking the returned bool. Most rows pair a valid input with near misses: a changed
 * check digit, a missing or wrong separator, a wrong length or a bad character. The date tests
 * build their inputs from DateTime.Today, so their expected results hold on any day the suite
 * runs.
 */
using System;
using PerfilApi.Domain.Validator;
using Xunit;

namespace SeguroApp.Tests.Domain
{
    // The validators as the app's steps call them: with the text as typed, masked where the entry
    // has a mask, and null when nothing was typed yet.
    public class ValidatorTests
    {
        /// <summary>
        /// A CPF passes masked or bare. Changing the last check digit fails, a number of one
        /// repeated digit is rejected, and null yields false instead of throwing.
        /// </summary>
        [Theory]
        [InlineData("529.982.247-25", true)]
        [InlineData("52998224725", true)]
        [InlineData("529.982.247-24", false)]
        [InlineData("111.111.111-11", false)]
        [InlineData(null, false)]
        public void Cpf_ConfereDigitosVerificadores(string cpf, bool esperado)
        {
            Assert.Equal(esperado, ValidaCPF.IsCpf(cpf));
        }

        /// <summary>
        /// A CNPJ follows the same pattern, with all zeros rejected. A valid CPF is rejected too,
        /// so the two validators cannot stand in for each other.
        /// </summary>
        [Theory]
        [InlineData("11.222.333/0001-81", true)]
        [InlineData("11222333000181", true)]
        [InlineData("11.222.333/0001-80", false)]
        [InlineData("00.000.000/0000-00", false)]
        [InlineData("529.982.247-25", false)]
        public void Cnpj_ConfereDigitosVerificadores(string cnpj, bool esperado)
        {
            Assert.Equal(esperado, ValidaCNPJ.IsCnpj(cnpj));
        }

        /// <summary>
        /// The full eleven-digit RENAVAM passes, and so does the same number without its two
        /// leading zeros. A changed check digit or a letter in place of a digit fails.
        /// </summary>
        [Theory]
        [InlineData("00639723357", true)]
        [InlineData("639723357", true)]
        [InlineData("00639723358", false)]
        [InlineData("0063972335A", false)]
        public void Renavam_ConfereDigitoVerificador(string renavam, bool esperado)
        {
            Assert.Equal(esperado, ValidaRENAVAM.IsValid(renavam));
        }

        /// <summary>
        /// Spaces are allowed as digit groups, but dashes are not. Changing the last digit breaks
        /// the Luhn check, and a twelve-digit number is rejected.
        /// </summary>
        [Theory]
        [InlineData("4111 1111 1111 1111", true)]
        [InlineData("5555555555554444", true)]
        [InlineData("4111 1111 1111 1112", false)]
        [InlineData("4111-1111-1111-1111", false)]
        [InlineData("411111111111", false)]
        public void NumeroCartao_ConfereLuhn(string numero, bool esperado)
        {
            Assert.Equal(esperado, ValidaNumeroCartao.IsValid(numero));
        }

        /// <summary>
        /// A mobile needs a DDD that does not start with 0 and nine digits starting with 9. An
        /// eight-digit landline number and a nine-digit number starting with 8 are both rejected,
        /// masked or not.
        /// </summary>
        [Theory]
        [InlineData("(11) 98765-4321", true)]
        [InlineData("11987654321", true)]
        [InlineData("(11) 3876-5432", false)]
        [InlineData("(01) 98765-4321", false)]
        [InlineData("(11) 88765-4321", false)]
        [InlineData(null, false)]
        public void Celular_ExigeDddENoveDigitosComecandoCom9(string celular, bool esperado)
        {
            Assert.Equal(esperado, ValidaCelular.IsCellNumberValid(celular));
        }

        /// <summary>
        /// A CEP passes with or without the dash, but seven digits fail.
        /// </summary>
        [Theory]
        [InlineData("01310-100", true)]
        [InlineData("01310100", true)]
        [InlineData("01310-10", false)]
        [InlineData(null, false)]
        public void Cep_OitoDigitos(string cep, bool esperado)
        {
            Assert.Equal(esperado, ValidaCEP.IsValid(cep));
        }

        /// <summary>
        /// Only day/month/year order is accepted, and the calendar is checked: 29 February passes
        /// in a leap year and fails in the year after. ISO order is rejected.
        /// </summary>
        [Theory]
        [InlineData("29/02/2024", true)]
        [InlineData("29/02/2023", false)]
        [InlineData("2024-02-29", false)]
        public void Data_DiaMesAno(string data, bool esperado)
        {
            Assert.Equal(esperado, ValidaData.IsDate(data));
        }

        [Fact]
        public void DataFutura_SoDepoisDeHoje()
        {
            // The check is strictly after today, so tomorrow passes and today fails.
            Assert.True(ValidaData.IsFutureDate(DateTime.Today.AddDays(1).ToString("dd/MM/yyyy")));
            Assert.False(ValidaData.IsFutureDate(DateTime.Today.ToString("dd/MM/yyyy")));
        }

        [Theory]
        [InlineData(-30, true)]
        [InlineData(0, true)]
        [InlineData(1, false)]
        [InlineData(-121, false)]
        public void DataNascimento_NaoFuturaNemMaisDe120Anos(int anos, bool esperado)
        {
            // The value 1 stands for tomorrow. The other values shift today by whole years: 30
            // years ago and today pass, and 121 years ago falls past the 120-year limit.
            var data = anos == 1 ? DateTime.Today.AddDays(1) : DateTime.Today.AddYears(anos);
            Assert.Equal(esperado, ValidaDataNascimento.IsBornDate(data.ToString("dd/MM/yyyy")));
        }

        [Theory]
        [InlineData("fulano@exemplo.com.br", true)]
        [InlineData("fulano@exemplo", false)]
        [InlineData("fulano exemplo@exemplo.com", false)]
        public void Email(string email, bool esperado)
        {
            // An address without a dot after the domain name fails, and so does one with a space
            // in the local part.
            Assert.Equal(esperado, ValidaEmail.IsValidEmail(email));
        }

        [Theory]
        [InlineData("José da Silva", true)]
        [InlineData("Ana D'Ávila", true)]
        [InlineData("Jo5é", false)]
        [InlineData("   ", false)]
        public void Nome_SoLetras(string nome, bool esperado)
        {
            // Accented letters, spaces and an apostrophe are allowed. A digit fails, and a
            // whitespace-only string fails.
            Assert.Equal(esperado, ValidaNome.IsValid(nome));
        }

        [Theory]
        [InlineData("9BWZZZ377VT004251", true)]
        [InlineData("9bwzzz377vt004251", true)]
        [InlineData("9BWZZZ377VT00425I", false)]
        public void Chassi_DezessetesCaracteresSemIOQ(string chassi, bool esperado)
        {
            Assert.Equal(esperado, ValidaChassi.IsValid(chassi));
        }

        [Theory]
        [InlineData("ABC-1234", true)]
        [InlineData("ABC1234", false)]
        public void Placa_OitoCaracteres(string placa, bool esperado)
        {
            // Only the dashed form is accepted, the same rule that ToVeiculo applies to the plate.
            Assert.Equal(esperado, ValidaPlaca.IsValid(placa));
        }

        [Theory]
        [InlineData("1234", true)]
        [InlineData("1234-X", true)]
        [InlineData("123", false)]
        public void Agencia(string agencia, bool esperado)
        {
            // A branch is four digits, optionally followed by a dash and one more character; three
            // digits fail.
            Assert.Equal(esperado, ValidaAgencia.IsValid(agencia));
        }

        [Theory]
        [InlineData("12345-6", true)]
        [InlineData("123456", true)]
        [InlineData("1-2", false)]
        public void ContaCorrente(string conta, bool esperado)
        {
            // An account passes with or without the dash before its last digit, but one digit on
            // each side is too short.
            Assert.Equal(esperado, ValidaContaCorrente.IsValid(conta));
        }

        [Theory]
        [InlineData("12.345.678-9", true)]
        [InlineData("1234", false)]
        [InlineData("12345#", false)]
        public void Documento(string documento, bool esperado)
        {
            // A masked document passes, four digits are too short, and a symbol such as # is
            // rejected.
            Assert.Equal(esperado, ValidaDocumento.IsValid(documento));
        }

        [Theory]
        [InlineData("120", true)]
        [InlineData("120A", true)]
        [InlineData("S/N", true)]
        [InlineData("abc", false)]
        public void NumeroEnderecoCobranca(string numero, bool esperado)
        {
            // Digits, digits followed by a letter, and "S/N" all pass, but letters alone fail.
            Assert.Equal(esperado, ValidaNumeroEnderecoCobranca.IsValid(numero));
        }

        [Theory]
        [InlineData("SSP/SP", true)]
        [InlineData("DETRAN", true)]
        [InlineData("SSP1", false)]
        public void OrgaoExpedidor(string orgao, bool esperado)
        {
            // Letters with an optional slash pass, but a digit fails.
            Assert.Equal(esperado, ValidaOrgaoExpedidor.IsValid(orgao));
        }
    }
}
