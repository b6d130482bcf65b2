using System;
using System.Linq;
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Entities.Enums;
using PerfilApi.Domain.Extensions;
using Xunit;

namespace SeguroApp.Tests.Domain
{
    // Clock's fields are shared statics the app reads too, so this runs with the app tests, not
    // beside them.
    [Collection("App")]
    public class ClockTests
    {
        [Theory]
        [InlineData("2024-06-03T11:00:00Z", true)]  // Monday 08:00 in Brasília
        [InlineData("2024-06-03T19:59:00Z", true)]  // Monday 16:59
        [InlineData("2024-06-03T10:59:00Z", false)] // Monday 07:59
        [InlineData("2024-06-03T20:00:00Z", false)] // Monday 17:00
        [InlineData("2024-06-08T14:00:00Z", false)] // Saturday 11:00
        public void EhHorarioComercial_DiasUteisDas8As17EmBrasilia(string utc, bool esperado)
        {
            var agora = DateTime.Parse(utc, null, System.Globalization.DateTimeStyles.AdjustToUniversal);
            Clock.UtcNow = () => agora;
            try
            {
                Assert.Equal(esperado, Clock.EhHorarioComercial());
            }
            finally
            {
                Clock.ResetClock();
            }
        }
    }

    public class DomainHelpersTests
    {
        // The form creates a profile as Iniciado, the last step sends it only while Rascunho, and
        // the quotes list offers to continue it as EmPreenchimento: one state.
        [Fact]
        public void Status_RascunhoIniciadoEEmPreenchimentoSaoUmSoEstado()
        {
            Assert.Equal(Status.EmPreenchimento, Status.Iniciado);
            Assert.Equal(Status.EmPreenchimento, Status.Rascunho);
        }

        // Values are persisted: apart from the names declared equal to an existing member, no two
        // states may share a number.
        [Fact]
        public void Status_EstadosNaoCompartilhamValor()
        {
            var aliases = new[] { "Iniciado", "Rascunho", "Aguardando", "InProgress", "CotacaoPronta", "PROPOSTA_ASSINADA", "PROPOSTA_ENVIADA", "APOLICE_EMITIDA" };
            var valores = Enum.GetNames(typeof(Status)).Except(aliases).Select(n => (int)Enum.Parse(typeof(Status), n)).ToList();
            Assert.Equal(valores.Count, valores.Distinct().Count());
        }

        [Theory]
        [InlineData(TipoConversa.DadosCartaoCredito, "Dados do cartão de crédito")]
        [InlineData((TipoConversa)99, "99")]
        public void TipoConversa_GetDisplayName(TipoConversa tipo, string esperado)
        {
            Assert.Equal(esperado, tipo.GetDisplayName());
        }

        [Theory]
        [InlineData("Cartão de Crédito", "Cartão de Crédito")]
        [InlineData("DÉBITO AUTOMÁTICO", "Débito em Conta")]
        [InlineData("boleto bancário", "Boleto")]
        [InlineData(null, "Não Identificado")]
        public void DadosCompra_FormaPagamentoIgnoraAcentos(string formaPagamento, string esperado)
        {
            Assert.Equal(esperado, new DadosCompra { FormaPagamento = formaPagamento }.GetFormaPagamento());
        }

        [Theory]
        [InlineData("Porto Seguro 12345", "C:/CytafenSeguros/PDF/Calculo/Auto/1234_5.pdf")]
        [InlineData("HDI 987", "C:/CytafenSeguros/PDF/Calculo/Auto/hdi_987.pdf")]
        [InlineData("Itaú 42", "C:/CytafenSeguros/PDF/Calculo/Auto/4_2.pdf")]
        [InlineData("Outra", "INDEFINIDO")]
        public void Cotacao_LocalPathComOsDigitosDaSeguradora(string seguradora, string esperado)
        {
            Assert.Equal(esperado, new Cotacao { Seguradora = seguradora }.LocalPathCotacao);
        }
    }
}
