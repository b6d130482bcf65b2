using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using PerfilApi.Domain.Entities.Enums;
using PerfilApi.Domain.Model;
using SeguroApp.Infrastructure;
using SeguroApp.Infrastructure.Converters;
using SeguroApp.Services;
using Xamarin.Forms;
using Xunit;

namespace SeguroApp.Tests.App
{
    // The rules of the converters the result and option lists bind to, and the address mapping that
    // points the app at this machine.
    public class ConverterTests
    {
        /// <summary>
        /// pt-BR makes money text use "R$", dot thousands and comma decimals, so 1000 becomes "R$
        /// 1.000,00" in the assertions below.
        /// </summary>
        private static readonly CultureInfo ptBR = new CultureInfo("pt-BR");

        /// <summary>
        /// The target type is typeof(object) and the parameter is null, so only the value and the
        /// culture decide each result.
        /// </summary>
        private static object Converter(IValueConverter converter, object value)
        {
            return converter.Convert(value, typeof(object), null, ptBR);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ItemSelecionado_InverteFundoETexto(bool isSelected)
        {
            var fundo = Converter(new ItemSelectedColorConverter(), isSelected);
            var texto = Converter(new ItemSelectedTextColorConverter(), isSelected);

            // The two converters mirror each other: selected gives a green background with white
            // text, and unselected gives the reverse.
            Assert.Equal(isSelected ? AppSettings.GreenPrimaryColor : Color.White, fundo);
            Assert.Equal(isSelected ? Color.White : AppSettings.GreenPrimaryColor, texto);
        }

        [Theory]
        [InlineData("Porto Seguro", "portoSeguroLogo")]
        [InlineData("Azul Seguros (Porto)", "azulLogo")]
        [InlineData("SulAmerica", "sulAmericaLogo")]
        [InlineData("Mapfre", "carro")]
        [InlineData(null, "carro")]
        public void Seguradora_PrimeiraChaveContidaNoNome(string seguradora, string imagem)
        {
            // "Azul Seguros (Porto)" contains both Porto and Azul, yet it expects azulLogo.
            // Unmatched names and null fall back to "carro".
            var source = (FileImageSource)Converter(new SeguradoraToImageConveter(), seguradora);

            Assert.Equal(imagem, source.File);
        }

        [Theory]
        [InlineData(TipoCotacao.CotacaoPadrao, false, false)]
        [InlineData(TipoCotacao.CotacaoPadraoFranquiaReduzida, true, false)]
        [InlineData(TipoCotacao.OfertaRelampagoFranquiaReduzida, true, false)]
        [InlineData(TipoCotacao.CotacaoCustomizada, false, true)]
        [InlineData(TipoCotacao.CotacaoCustomizadaCorretor, false, true)]
        public void TipoCotacao_FranquiaReduzidaECustomizada(TipoCotacao tipo, bool reduzida, bool customizada)
        {
            // Only the two reduced-deductible types are reduzida, and only the two custom types
            // are customizada. CotacaoPadrao is neither.
            Assert.Equal(reduzida, Converter(new FranquiaReduzidaConverter(), tipo));
            Assert.Equal(customizada, Converter(new CotacaoCustomizadaConverter(), tipo));
        }

        private static Cotacao CotacaoComParcelas()
        {
            // All three ways share one table. Credit card is interest-free up to 3 installments,
            // and debit up to 0.
            var parcelas = new Dictionary<int, decimal> { { 1, 1000m }, { 2, 500m }, { 3, 333.33m }, { 4, 260m } };
            return new Cotacao
            {
                ValorAhVistaConvertido = 1000m,
                FormasPagamentoPadrao = new Dictionary<int, string> { { 1, "Cartão de Crédito" }, { 2, "Boleto" }, { 3, "Débito em Conta" } },
                ParcelasCartaoDeCredito = parcelas,
                NumeroParcelaSemJurosCartaoDeCredito = 3,
                ParcelasDebito = parcelas,
                NumeroParcelaSemJurosDebitoEmConta = 0,
                ParcelasCartaoPorto = parcelas
            };
        }

        [Fact]
        public void Precos_UltimaParcelaSemJurosDentreAsPrimeiras()
        {
            var cotacao = CotacaoComParcelas();

            Assert.Equal("R$ 1.000,00", Converter(new PrecoAVistaConverter(), cotacao));
            // The credit card limit is 3, so the text picks installment 3 (333,33). Debit's 0
            // leaves an empty string, as does a null quote.
            Assert.Equal("3X de 333,33 Sem Juros", Converter(new PrecoParceladoSemJurosCartaoDeCredito(), cotacao));
            Assert.Equal("", Converter(new PrecoParceladoSemJurosDebito(), cotacao));
            // Every Porto card installment counts as interest-free, as in the checkout.
            Assert.Equal("4X de 260,00 Sem Juros", Converter(new PrecoParceladoSemJurosCartaoPorto(), cotacao));
            Assert.Equal("", Converter(new PrecoAVistaConverter(), null));
        }

        [Fact]
        public void DetalhePagamento_UmaLinhaPorFormaComParcelas()
        {
            // Boleto has no installments and debit none interest-free, so both are left out.
            var detalhe = Converter(new DetalhePagamentoConverter(), CotacaoComParcelas());

            // Each form becomes one line, and the lines are joined with Environment.NewLine.
            Assert.Equal("À vista: R$ 1.000,00" + Environment.NewLine + "Cartão de Crédito: 3X de 333,33 Sem Juros", detalhe);
        }
    }

    // The address mapping that points the app at this machine: the app fixture sets
    // SEGUROAPP_API_URL to the backend stand-in, which answers by path and query.
    [Collection("App")]
    public class ServiceConnectionTests
    {
        readonly AppFixture app;
        public ServiceConnectionTests(AppFixture app) { this.app = app; }

        [Fact]
        public async Task ServiceConnection_TrocaEnderecoMantemCaminhoEConsulta()
        {
            var destino = new Uri(app.Servidor.BaseAddress);
            Assert.Equal($"{destino.Scheme}://{destino.Authority}/api/hub?chave=a%20b",
                ServiceConnection.MapUrl("https://admin-api.example/api/hub?chave=a%20b"));

            var resposta = await ServiceConnection.HttpClient.GetStringAsync("https://perfil.example/api/GetConfiguracoes?code=X&key=TipoSeguro");

            Assert.Contains("Renovação", resposta);
            Assert.DoesNotContain("cotacao-online", resposta);
        }
    }
}
