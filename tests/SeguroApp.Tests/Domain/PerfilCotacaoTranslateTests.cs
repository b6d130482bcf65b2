/*
 * Tests the static mapping from a Perfil to the quote-side objects: commission rates, the policy
 * term, the monthly-mileage keys, the insured's phone and licence date, the plate, the deductible
 * type and the questionnaire defaults. Each test builds a Perfil with only the fields under study,
 * calls one PerfilCotacaoTranslate method and checks the resulting fields. The tests share no
 * state, so they can run in any order.
 */
using System;
using PerfilApi.Domain.Cotador.Translates;
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Entities.Enums;
using ChaveValor = PerfilApi.Domain.Model.ChaveValor;
using Xunit;

namespace SeguroApp.Tests.Domain
{
    public class PerfilCotacaoTranslateTests
    {
        /// <summary>
        /// Base commissions by vehicle are car 18, motorbike 25 and truck 20; with relampago, car
        /// drops to 16 and truck to 18, and Bike gives 20. A coverage commission changes the result
        /// only when it is higher: 22 over a car's 18 gives 22, while 12 keeps 18.
        /// </summary>
        [Theory]
        [InlineData(TipoVeiculo.Carro, false, 0, 18)]
        [InlineData(TipoVeiculo.Moto, false, 0, 25)]
        [InlineData(TipoVeiculo.Caminhao, false, 0, 20)]
        [InlineData(TipoVeiculo.Bike, true, 0, 20)]
        [InlineData(TipoVeiculo.Carro, true, 0, 16)]
        [InlineData(TipoVeiculo.Caminhao, true, 0, 18)]
        [InlineData(TipoVeiculo.Carro, false, 22, 22)]
        [InlineData(TipoVeiculo.Carro, false, 12, 18)]
        public void ToSeguro_ComissaoPorVeiculoOfertaECobertura(TipoVeiculo tipo, bool relampago, int comissaoCobertura, int esperado)
        {
            // Zero stands for no coverage, so ToSeguro receives null and must fall back to the
            // rate for the vehicle and offer.
            var cobertura = comissaoCobertura == 0 ? null : new Cobertura { Comissao = comissaoCobertura };
            var seguro = PerfilCotacaoTranslate.ToSeguro(new Perfil { TipoVeiculo = tipo }, cobertura, relampago);
            Assert.Equal(esperado, seguro.Comissao);
        }

        [Fact]
        public void ToSeguro_VigenciaDeUmAnoAPartirDoInicioOuDeHoje()
        {
            // With a start date, the term must end exactly AddYears(1) later. Without one, the
            // start falls on today, compared through .Date so the time of day does not matter.
            var inicio = new DateTime(2030, 3, 1);
            var comInicio = PerfilCotacaoTranslate.ToSeguro(new Perfil { DataInicioVigencia = inicio });
            Assert.Equal(inicio, comInicio.VigenciaInicial);
            Assert.Equal(inicio.AddYears(1), comInicio.VigenciaFinal);

            var semInicio = PerfilCotacaoTranslate.ToSeguro(new Perfil());
            Assert.Equal(DateTime.Today, semInicio.VigenciaInicial.Date);
            // A blank profile is expected to carry claims and bonus as the string "0", not null.
            Assert.Equal("0", semInicio.Sinistros);
            Assert.Equal("0", semInicio.Bonus);
        }

        /// <summary>
        /// The quote type picks the rule. The standard and flash-offer types give the same vehicle
        /// rates as ToSeguro: a motorbike gets 25, a car 18, a truck on a flash offer 18, and a car
        /// on a reduced-deductible flash offer 16. The broker-custom type returns the item's own
        /// Comissao instead.
        /// </summary>
        [Theory]
        [InlineData(TipoCotacao.CotacaoPadrao, TipoVeiculo.Moto, 25)]
        [InlineData(TipoCotacao.CotacaoPadraoRecalculo, TipoVeiculo.Carro, 18)]
        [InlineData(TipoCotacao.OfertaRelampago, TipoVeiculo.Caminhao, 18)]
        [InlineData(TipoCotacao.OfertaRelampagoFranquiaReduzida, TipoVeiculo.Carro, 16)]
        [InlineData(TipoCotacao.CotacaoCustomizadaCorretor, TipoVeiculo.Moto, 7)]
        public void DefinirComissao_PorTipoDeCotacao(TipoCotacao tipoCotacao, TipoVeiculo tipoVeiculo, int esperado)
        {
            // Multicalculo stores Tipo as an int, so the enum is cast. Comissao 7 matches no
            // vehicle rate, so only the broker-custom row can yield it.
            var item = new Multicalculo { Tipo = (int)tipoCotacao, Comissao = 7 };
            Assert.Equal(esperado, PerfilCotacaoTranslate.DefinirComissao(new Perfil { TipoVeiculo = tipoVeiculo }, item));
        }

        [Theory]
        [InlineData("menos-de-15", "100", 100)]
        [InlineData("entre-15-e-50", "250", 250)]
        [InlineData("mais-de-50", "1000", 1000)]
        public void QuilometragemMensal_IdaEVolta(string chave, string km, int kmMensal)
        {
            // Each row is a round trip: the key gives the km string, and that number as an int
            // gives the same key back, for example "entre-15-e-50" to "250" and 250 to
            // "entre-15-e-50".
            Assert.Equal(km, PerfilCotacaoTranslate.GetQuilometragemMensal(chave));
            Assert.Equal(chave, PerfilCotacaoTranslate.ToKmMensalChaveValor(kmMensal));
        }

        [Fact]
        public void ToSegurado_SeparaDddDoCelularMascarado()
        {
            // The phone arrives masked. The expected DDD is the two digits inside the parentheses,
            // and the number is the remaining nine digits without space or dash.
            var perfil = new Perfil
            {
                Segurado = new Segurado { Celular = "(21) 99876-5432", DataNascimento = new DateTime(1990, 5, 10), IdadePrimeiraHabilitacao = 18 },
                CondutorPrincipal = new CondutorPrincipal()
            };

            // Guid.Empty is passed because nothing asserted here depends on the key.
            var segurado = PerfilCotacaoTranslate.ToSegurado(perfil, Guid.Empty);

            Assert.Equal("21", segurado.TelefoneCelular.Ddd);
            Assert.Equal("998765432", segurado.TelefoneCelular.Numero);
            // An empty CondutorPrincipal is expected to give the relation code "0".
            Assert.Equal("0", segurado.RelacaoSeguradoCondutor);
            // The licence date is the birth date plus IdadePrimeiraHabilitacao years: 1990 plus 18
            // gives 2008, with the same day and month.
            Assert.Equal(new DateTime(2008, 5, 10), segurado.DataHabilitacao);
        }

        /// <summary>
        /// Only the masked eight-character plate passes through. The seven-character form without
        /// the dash comes out as an empty string, in line with ValidaPlaca in ValidatorTests.
        /// </summary>
        [Theory]
        [InlineData("ABC-1234", "ABC-1234")]
        [InlineData("ABC1234", "")]
        public void ToVeiculo_PlacaSoQuandoValida(string placa, string esperado)
        {
            var perfil = new Perfil { VeiculoSegurado = new VeiculoSegurado { Placa = placa } };
            Assert.Equal(esperado, PerfilCotacaoTranslate.ToVeiculo(perfil, null).Placa);
        }

        [Theory]
        [InlineData("sim", "1", "sim")]
        [InlineData("nao", "0", "nao")]
        public void Cobertura_FranquiaDoClienteViraUmOuZero_DoCorretorPassaComoVeio(string franquia, string cliente, string corretor)
        {
            // One coverage feeds both mappings. The customer mapping turns the key "sim" or "nao"
            // into "1" or "0", while the broker mapping keeps the key text as is.
            var cobertura = new Cobertura { TipoFranquia = new ChaveValor { Key = franquia } };
            Assert.Equal(cliente, PerfilCotacaoTranslate.ToCoberturaCustom(cobertura).TipoFranquia);
            Assert.Equal(corretor, PerfilCotacaoTranslate.ToCoberturaCustomCorretor(cobertura).TipoFranquia);
        }

        [Theory]
        [InlineData(TipoVeiculo.Moto, "sim")]
        [InlineData(TipoVeiculo.Carro, null)]
        public void ToQuestionario_PadroesEClubeSoParaMoto(TipoVeiculo tipo, string associado)
        {
            // The distance key "0" must come out as "1", and Profissao and UsoVeiculo get fixed
            // values that the input does not set. Associado copies the moto-club key for Moto
            // only; it stays null for Carro even though the key is filled.
            var perfil = new Perfil
            {
                TipoVeiculo = tipo,
                Seguro = new Seguro
                {
                    DistanciaAteTrabalho = new ChaveValor { Key = "0" },
                    AssociadoMotoClube = new ChaveValor { Key = "sim" }
                }
            };

            var questionario = PerfilCotacaoTranslate.ToQuestionario(perfil);

            Assert.Equal("1", questionario.DistanciaResidenciaTrabalho);
            Assert.Equal("368", questionario.Profissao);
            Assert.Equal("0", questionario.UsoVeiculo);
            Assert.Equal(associado, questionario.Associado);
        }
    }
}
