using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using PerfilApi;
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Entities.Enums;
using SeguroApp.DataStore.Interfaces;
using SeguroApp.Tests.App;
using Xamarin.Forms;
using Xunit;
using ChaveValor = PerfilApi.Domain.Model.ChaveValor;
using PerfilChave = PerfilApi.Domain.Model.PerfilChave;

namespace SeguroApp.Tests.Jobs
{
    // My quotes (cards, continue, delete, recalculate), the results (list, search, filter, compare,
    // details, custom coverage) and the ways the results open (push, pending result, link). Each
    // test sends its own profile to the backend's API as the app does; its quotes are computed by
    // the backend's engine into its memory, and the app takes the profile through its link.
    [Collection("App")]
    public class CotacoesResultadosTests
    {
        readonly AppFixture app;
        public CotacoesResultadosTests(AppFixture app) { this.app = app; }

        Memoria Memoria => app.Servidor.Memoria;

        PerfilChave Semear(string nome, bool cotada = true)
        {
            using (var http = new HttpClient { BaseAddress = new Uri(app.Servidor.BaseAddress) })
            {
                string Post(string rota, object o)
                {
                    var r = http.PostAsync("/api/" + rota, new StringContent(JsonConvert.SerializeObject(o), Encoding.UTF8, "application/json")).Result;
                    r.EnsureSuccessStatusCode();
                    return r.Content.ReadAsStringAsync().Result;
                }
                var p = JsonConvert.DeserializeObject<PerfilChave>(Post("Perfil", new { Status = Status.Iniciado, TipoVeiculo = 1 }));
                Post("VeiculoSegurado", new { PerfilId = p.Id, p.Chave, Placa = "ABC-1D23", AnoModelo = 2022, AnoFabricacao = 2022, CodigoFipe = "001490-0",
                    Veiculo = new { CodigoFipe = "001490-0", Modelo = "ARGO", Versao = "DRIVE 1.0 FLEX 6V 5P", TipoVeiculo = 1, Fabricante = new { Nome = "FIAT" } } });
                Post("Segurado", new { PerfilId = p.Id, p.Chave, Nome = nome, CpfCnpj = "529.982.247-25", CepResidencia = "01310-100", Celular = "(11) 98765-4321",
                    DataNascimento = new DateTime(1985, 3, 10), IdadePrimeiraHabilitacao = 18 });
                Post("Seguro", new { PerfilId = p.Id, p.Chave, TipoSeguro = new { Key = "0", Value = "Seguro novo" } });
                if (cotada)
                {
                    lock (Memoria)
                    {
                        var perfil = Memoria.Perfis[p.Id];
                        Memoria.Cotacoes[p.Chave] = Cotador.Calcular(perfil, Memoria.Dados, TipoCotacao.CotacaoPadrao);
                        perfil.Status = Status.CotacaoPronta;
                        perfil.PossuiCotacoes = true;
                        perfil.DataValidadeCalculo = Memoria.Cotacoes[p.Chave][0].DataExpiracao;
                    }
                }
                return p;
            }
        }

        string Link(PerfilChave p)
        {
            app.VoltarParaHome();
            return app.Phone.Do($"link https://app.example/cotacao/{p.Id}/{p.Chave}");
        }

        string MinhasCotacoes()
        {
            app.VoltarParaHome();
            return app.Phone.Do("tap Minhas cotações");
        }

        /// <summary>Taps the first line showing texto inside the card of the insured nome.</summary>
        string NoCartao(string nome, string texto)
        {
            var cartao = app.Phone.Find("Segurado: " + nome);
            return app.Phone.Do("tap " + app.Phone.Lines.Skip(cartao).First(l => l.Text.Contains(texto)).Number);
        }

        string Resultados(string nome)
        {
            Link(Semear(nome));
            MinhasCotacoes();
            return NoCartao(nome, "VISUALIZAR RESULTADO");
        }

        string EsperarPor(string texto)
        {
            var tela = app.Phone.Do("show");
            for (var i = 0; i < 20 && !tela.Contains(texto); i++)
                tela = app.Phone.Do("wait 1");
            return tela;
        }

        static string[] Itens(string tela) => tela.Split('\n').Where(l => Regex.IsMatch(l, @"^\d+\s+item")).ToArray();

        [Fact]
        public void B3_LinkTrazOPerfil_EJ2_MinhasCotacoesMostraSeuStatus()
        {
            var tela = Link(Semear("Lia Link"));

            Assert.StartsWith("=== Cotacoes", tela);
            Assert.Contains("item: Cotação Pronta | Segurado: Lia Link", tela);

            tela = MinhasCotacoes();
            Assert.Contains("item: Cotação Pronta | Segurado: Lia Link Fabricante: FIAT Versão: DRIVE 1.0 FLEX 6V 5P | VISUALIZAR", tela);
        }

        [Fact]
        public void J3_ContinuarPreenchimento_AbreOFormularioComOPerfilGuardado()
        {
            Link(Semear("Bia Rascunho", cotada: false));
            Assert.Contains("item: Em preenchimento | Segurado: Bia Rascunho", MinhasCotacoes());

            Assert.StartsWith("=== FormularioAutoPage", NoCartao("Bia Rascunho", "CONTINUAR PREENCHIMENTO"));
            app.Phone.Do("select Somente eu que utilizo");
            app.Phone.Do("tap Continuar");
            Assert.Contains("entry [ABC-1234] \"ABC-1D23\"", app.Phone.Do("select SIM"));
        }

        [Fact]
        public void J4_ExcluirCotacao_TiraOCartao()
        {
            Link(Semear("Duda Exclui", cotada: false));
            MinhasCotacoes();

            Assert.Contains("Deseja excluir sua cotação?", NoCartao("Duda Exclui", "image close"));
            Assert.DoesNotContain("Duda Exclui", app.Phone.Do("answer SIM"));
            Assert.DoesNotContain("Duda Exclui", MinhasCotacoes());
        }

        [Fact]
        public void J5_RecalcularCotacaoExpirada_MostraOsNovosResultados()
        {
            var p = Semear("Rui Recalcula");
            Link(p);
            MinhasCotacoes();
            Assert.Contains("Franquia reduzida", NoCartao("Rui Recalcula", "VISUALIZAR RESULTADO"));
            lock (Memoria) Memoria.Perfis[p.Id].DataValidadeCalculo = DateTime.UtcNow.AddDays(-1);

            Assert.Contains("item: Expirado | Segurado: Rui Recalcula", MinhasCotacoes());
            Assert.Contains("Deseja recalcular sua cotação?", NoCartao("Rui Recalcula", "RECALCULAR"));
            app.Phone.Do("answer SIM");
            Assert.Contains("Sua cotação está pronta!", EsperarPor("VER RESULTADOS"));
            var tela = app.Phone.Do("tap VER RESULTADOS");

            // The recalculated quotes replace the ones seen before (none of them is a
            // reduced-deductible standard quote any more).
            lock (Memoria) Assert.All(Memoria.Cotacoes[p.Chave], c => Assert.Equal(TipoCotacao.CotacaoPadraoRecalculo, c.TipoCotacao));
            Assert.Contains("Encontramos as 10 cotações para seu perfil.", tela);
            Assert.DoesNotContain("Franquia reduzida", tela);
        }

        [Fact]
        public void J6_Resultados_EmReais_BuscaComparaEFiltra()
        {
            var tela = Resultados("Gil Resultados");

            Assert.StartsWith("=== ResultadoCotacao", tela);
            Assert.Contains("Encontramos as 10 cotações para seu perfil.", tela);
            Assert.Equal(10, Itens(tela).Length);
            Assert.Matches(@"\n\d+\s+R\$ \d\.\d{3},\d{2}\n", tela);
            Assert.Matches(@"\dX de \d+,\d{2} Sem Juros", tela);

            tela = app.Phone.Do("type \"Buscar seguradora\" hdi");
            Assert.Equal(2, Itens(tela).Length);
            Assert.All(Itens(tela), l => Assert.Contains("HDI Seguros", l));
            app.Phone.Do("type \"Buscar seguradora\"");

            Assert.Contains("button \"Comparar\" (disabled)", tela);
            var caixas = app.Phone.Lines.Where(l => l.Text.StartsWith("checkbox")).Take(2).Select(l => l.Number).ToList();
            app.Phone.Do("toggle " + caixas[0]);
            tela = app.Phone.Do("toggle " + caixas[1]);
            Assert.Contains("button \"Comparar\"\n", tela);

            app.Phone.Do("tap Filtrar");
            app.Phone.Do("toggle " + (app.Phone.Find("Franquia reduzida") - 1));
            tela = app.Phone.Do("tap " + app.Phone.Find("button \"FILTRAR\""));
            Assert.Equal(5, Itens(tela).Length);
            Assert.All(Itens(tela), l => Assert.Contains("Reduzida", l));
        }

        [Fact]
        public void J7_DetalheDaCotacao_EAjudaDaCobertura()
        {
            Resultados("Ivo Detalhe");

            var tela = app.Phone.Do("tap " + app.Phone.Lines.First(l => l.Text.StartsWith("grid (tap)")).Number);
            Assert.StartsWith("=== ResultadoCotacaoDetailPage", tela);
            Assert.Contains("Danos Materiais: R$ 50.000,00", tela);

            tela = app.Phone.Do("tap " + (app.Phone.Find("Cobertura: 100% FIPE") + 1));
            Assert.StartsWith("=== HelpCoberturaModalPage", tela);
            Assert.Contains("tabela fipe", tela);
            Assert.StartsWith("=== ResultadoCotacaoDetailPage", app.Phone.Do("back"));
        }

        [Fact]
        public void J8_CustomizarCobertura_RecotaEMostraAsCustomizadas()
        {
            Resultados("Caio Customiza");

            Assert.StartsWith("=== CustomizarCoberturaPage", app.Phone.Do("tap Customizar"));
            app.Phone.Do("type 7 10");
            foreach (var comando in new[] { "tap Continuar", "select Guincho 200 km", "select NÃO", "select Vidros, faróis e lanternas", "select 7 dias" })
                app.Phone.Do(comando);
            EsperarPor("VER RESULTADOS");
            var tela = app.Phone.Do("tap VER RESULTADOS");

            Assert.StartsWith("=== ResultadoCotacao", tela);
            Assert.Contains("Encontramos as 5 cotações para seu perfil.", tela);
            Assert.All(Itens(tela), l => Assert.Contains("| Customizada |", l));
            Assert.Contains("Assistência: Guincho 200 km Carro Reserva: 7 dias Vidros: Vidros, faróis e lanternas", tela);
            lock (Memoria) Assert.Equal(100000, Memoria.Perfis.Values.Single(x => x.Segurado?.Nome == "Caio Customiza").CoberturaCustomizada.DanosMateriais);
        }

        [Theory]
        [InlineData("")]
        [InlineData("opened")]
        public void B1_PushDeResultadoPronto_AbreOsResultados(string modo)
        {
            var p = Semear("Nina Push " + modo);
            app.VoltarParaHome();

            var tela = app.Phone.Do($"push {p.Chave} {modo}");

            Assert.StartsWith("=== ResultadoCotacao", tela);
            Assert.Contains("Encontramos as 10 cotações para seu perfil.", tela);
        }

        [Fact]
        public void B2_ResultadoPendente_AbreQuandoAHomeAparece()
        {
            var p = Semear("Olga Pendente");
            MinhasCotacoes();
            app.Phone.Run(() => DependencyService.Get<IChaveValorDB>().AddItem(new ChaveValor { Key = "ChaveResultadoPronto", KeyId = "ChaveResultadoPronto", Value = p.Chave.ToString() }));

            var tela = app.Phone.Do("back");

            Assert.StartsWith("=== ResultadoCotacao", tela);
            Assert.Contains("Encontramos as 10 cotações para seu perfil.", tela);
            var pendentes = -1;
            app.Phone.Run(() => pendentes = DependencyService.Get<IChaveValorDB>().GetByKeyId("ChaveResultadoPronto").Count());
            Assert.Equal(0, pendentes);
        }
    }
}
