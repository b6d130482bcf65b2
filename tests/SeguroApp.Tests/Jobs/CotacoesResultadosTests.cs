/*
 * Exercises the quote list, the results screens and the ways results open. Each test seeds its own
 * profile through AppFixture.Semear with a distinct insured name. Cards are then found by that
 * name, so tests share the one app and list without touching each other's profiles. Link,
 * Resultados and EsperarPor chain phone commands and return the last screen, and Itens counts
 * result lines on it. Checks on the backend go through Memoria under its lock; tests also use that
 * lock to age quotes or change a status before reopening the list.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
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
    // test sends its own profile to the backend's API as the app does (AppFixture.Semear), and the
    // app takes the profile through its link.
    [Collection("App")]
    public class CotacoesResultadosTests
    {
        readonly AppFixture app;
        public CotacoesResultadosTests(AppFixture app) { this.app = app; }

        /// <summary>
        /// The backend's in-memory store, shared with the running backend, so every use here takes
        /// its lock.
        /// </summary>
        Memoria Memoria => app.Servidor.Memoria;

        /// <summary>
        /// Goes Home first, so the link starts from the same screen each time, and returns the
        /// screen the link leads to.
        /// </summary>
        string Link(PerfilChave p)
        {
            app.VoltarParaHome();
            return app.Phone.Do($"link https://app.example/cotacao/{p.Id}/{p.Chave}");
        }

        /// <summary>
        /// Seeds a quoted profile, brings it in by link and opens its results from its card;
        /// returns the results screen.
        /// </summary>
        string Resultados(string nome)
        {
            Link(app.Semear(nome));
            app.MinhasCotacoes();
            return app.NoCartao(nome, "VISUALIZAR RESULTADO");
        }

        /// <summary>
        /// Reads the current screen, then waits one second at a time, up to 20 times, until texto
        /// appears. It returns the last screen either way, so a timeout surfaces in the caller's
        /// assertion.
        /// </summary>
        string EsperarPor(string texto)
        {
            var tela = app.Phone.Do("show");
            for (var i = 0; i < 20 && !tela.Contains(texto); i++)
                tela = app.Phone.Do("wait 1");
            return tela;
        }

        /// <summary>
        /// Keeps numbered lines whose text starts with item: "12  item: ..." counts, "13  checkbox"
        /// does not. Results are counted this way.
        /// </summary>
        static string[] Itens(string tela) => tela.Split('\n').Where(l => Regex.IsMatch(l, @"^\d+\s+item")).ToArray();

        [Fact]
        public void LinkTrazOPerfil_EMinhasCotacoesMostraSeuStatus()
        {
            var tela = Link(app.Semear("Lia Link"));

            Assert.StartsWith("=== Cotacoes", tela);
            Assert.Contains("item: Cotação Pronta | Segurado: Lia Link", tela);

            tela = app.MinhasCotacoes();
            // The list card adds the seeded vehicle data and a VISUALIZAR action for a ready
            // quote.
            Assert.Contains("item: Cotação Pronta | Segurado: Lia Link Fabricante: FIAT Versão: DRIVE 1.0 FLEX 6V 5P | VISUALIZAR", tela);
        }

        [Fact]
        public void ContinuarPreenchimento_AbreOFormularioComOPerfilGuardado()
        {
            // Not quoted, so the card offers to continue filling in.
            Link(app.Semear("Bia Rascunho", cotada: false));
            Assert.Contains("item: Em preenchimento | Segurado: Bia Rascunho", app.MinhasCotacoes());

            Assert.StartsWith("=== FormularioAutoPage", app.NoCartao("Bia Rascunho", "CONTINUAR PREENCHIMENTO"));
            app.Phone.Do("select Somente eu que utilizo");
            app.Phone.Do("tap Continuar");
            // The plate shown is the one Semear posted, read back from the stored profile.
            Assert.Contains("entry [ABC-1234] \"ABC-1D23\"", app.Phone.Do("select SIM"));
        }

        [Fact]
        public void ClonarCotacao_AbreOFormularioPreenchido_EAoTerminarHaDoisCartoes()
        {
            Link(app.Semear("Clara Clone"));
            app.MinhasCotacoes();
            // CLONAR asks first; SIM opens the form prefilled from the selected profile.
            Assert.Contains("Deseja criar uma nova cotação com base no perfil selecionado?", app.NoCartao("Clara Clone", "CLONAR COTAÇÃO"));
            Assert.StartsWith("=== FormularioAutoPage", app.Phone.Do("answer SIM"));

            string tela = null;
            foreach (var comando in new[] { "select Somente eu que utilizo", "tap Continuar", "select NÃO", "select FIAT", "select ARGO", "select DRIVE",
                "select \"2022\"", "select \"2022\"", "select Flex", "type \"00000-000\" 01310-100", "tap Continuar", "tap Continuar" })
                tela = app.Phone.Do(comando);
            // The name entry already holds the cloned profile's name.
            Assert.Contains("entry [Nome] \"Clara Clone\"", tela);
            foreach (var comando in new[] { "tap Continuar", "tap Continuar",
                "select Feminino", "tap Continuar", "tap Continuar", "select Solteiro(a)", "type 6 Eng", "select Engenheiro(a)", "type \"E-mail\" clara@example.com",
                "tap Continuar", "type \"(00)00000-0000\" 11987654321", "tap Continuar", "tap Continuar", "tap Continuar", "select Seguro novo", "select Apartamento", "select Sim, com portão automático",
                "select 1 veículo", "select Entre 15 e 50", "type [0] 0", "tap Continuar", "select WhatsApp", "toggle checkbox", "tap Continuar" })
                tela = app.Phone.Do(comando);
            // The last Continuar sends the new profile; its results can take seconds, so the test
            // waits for them.
            Assert.Contains("Sua cotação está pronta!", EsperarPor("VER RESULTADOS"));

            tela = app.MinhasCotacoes();
            // Two ready cards with the same name, the original and the clone; the pipe is escaped
            // for the regex.
            Assert.Equal(2, Regex.Matches(tela, @"item: Cotação Pronta \| Segurado: Clara Clone").Count);
        }

        [Fact]
        public void ExcluirCotacao_TiraOCartao()
        {
            Link(app.Semear("Duda Exclui", cotada: false));
            app.MinhasCotacoes();

            // The close image on the card asks before deleting.
            Assert.Contains("Deseja excluir sua cotação?", app.NoCartao("Duda Exclui", "image close"));
            // Checked on the screen right after SIM and again after reopening the list.
            Assert.DoesNotContain("Duda Exclui", app.Phone.Do("answer SIM"));
            Assert.DoesNotContain("Duda Exclui", app.MinhasCotacoes());
        }

        [Fact]
        public void RecalcularCotacaoExpirada_MostraOsNovosResultados()
        {
            var p = app.Semear("Rui Recalcula");
            Link(p);
            app.MinhasCotacoes();
            // The seeded quotes include reduced-deductible ones, seen here before recalculating.
            Assert.Contains("Franquia reduzida", app.NoCartao("Rui Recalcula", "VISUALIZAR RESULTADO"));
            // A validity one day in the past makes the card show Expirado and offer RECALCULAR.
            lock (Memoria) Memoria.Perfis[p.Id].DataValidadeCalculo = DateTime.UtcNow.AddDays(-1);

            Assert.Contains("item: Expirado | Segurado: Rui Recalcula", app.MinhasCotacoes());
            Assert.Contains("Deseja recalcular sua cotação?", app.NoCartao("Rui Recalcula", "RECALCULAR"));
            app.Phone.Do("answer SIM");
            Assert.Contains("Sua cotação está pronta!", EsperarPor("VER RESULTADOS"));
            var tela = app.Phone.Do("tap VER RESULTADOS");

            // The recalculated quotes replace the ones seen before (none of them is a
            // reduced-deductible standard quote any more).
            lock (Memoria) Assert.All(Memoria.Cotacoes[p.Chave], c => Assert.Equal(TipoCotacao.CotacaoPadraoRecalculo, c.TipoCotacao));
            Assert.Contains("Encontramos as 10 cotações para seu perfil.", tela);
            Assert.DoesNotContain("Franquia reduzida", tela);

            // A request awaiting confirmation is followed, not recalculated, once its quote has expired.
            lock (Memoria) { Memoria.Perfis[p.Id].Status = Status.AguardandoConfirmacao; Memoria.Perfis[p.Id].DataValidadeCalculo = DateTime.UtcNow.AddDays(-1); }
            // With status AguardandoConfirmacao, the expired card offers ACOMPANHAR SOLICITAÇÃO
            // instead and opens the follow-up.
            app.MinhasCotacoes();
            Assert.StartsWith("=== AcompanhamentoSeguroPage", app.NoCartao("Rui Recalcula", "ACOMPANHAR SOLICITAÇÃO"));
        }

        [Fact]
        public void Resultados_EmReais_BuscaComparaEFiltra()
        {
            var tela = Resultados("Gil Resultados");

            Assert.StartsWith("=== ResultadoCotacao", tela);
            Assert.Contains("Encontramos as 10 cotações para seu perfil.", tela);
            // A seeded profile yields 10 results, one item line each.
            Assert.Equal(10, Itens(tela).Length);
            // A price is a line of its own, with a dot for thousands and two decimals, e.g. "R$
            // 1.234,56".
            Assert.Matches(@"\n\d+\s+R\$ \d\.\d{3},\d{2}\n", tela);
            Assert.Matches(@"\dX de \d+,\d{2} Sem Juros", tela);

            // The lowercase search term matches the insurer's uppercase name, leaving 2 results.
            tela = app.Phone.Do("type \"Buscar seguradora\" hdi");
            Assert.Equal(2, Itens(tela).Length);
            Assert.All(Itens(tela), l => Assert.Contains("HDI Seguros", l));
            // Typing with no text clears the search for the steps below.
            app.Phone.Do("type \"Buscar seguradora\"");

            // tela still holds the search screen, where no box is ticked and Comparar is disabled.
            Assert.Contains("button \"Comparar\" (disabled)", tela);
            // Ticks the first two boxes; with two chosen, the button line ends without
            // "(disabled)".
            var caixas = app.Phone.Lines.Where(l => l.Text.StartsWith("checkbox")).Take(2).Select(l => l.Number).ToList();
            app.Phone.Do("toggle " + caixas[0]);
            tela = app.Phone.Do("toggle " + caixas[1]);
            Assert.Contains("button \"Comparar\"\n", tela);

            app.Phone.Do("tap Filtrar");
            // The filter's checkbox sits on the line just above its "Franquia reduzida" label.
            app.Phone.Do("toggle " + (app.Phone.Find("Franquia reduzida") - 1));
            tela = app.Phone.Do("tap " + app.Phone.Find("button \"FILTRAR\""));
            // Filtering keeps 5 of the 10, each showing Reduzida.
            Assert.Equal(5, Itens(tela).Length);
            Assert.All(Itens(tela), l => Assert.Contains("Reduzida", l));
        }

        [Fact]
        public void DetalheDaCotacao_EAjudaDaCobertura()
        {
            Resultados("Ivo Detalhe");

            // The first tappable grid is the first result's card.
            var tela = app.Phone.Do("tap " + app.Phone.Lines.First(l => l.Text.StartsWith("grid (tap)")).Number);
            Assert.StartsWith("=== ResultadoCotacaoDetailPage", tela);
            Assert.Contains("Danos Materiais: R$ 50.000,00", tela);

            // The help control is on the line after the coverage text.
            tela = app.Phone.Do("tap " + (app.Phone.Find("Cobertura: 100% FIPE") + 1));
            Assert.StartsWith("=== HelpCoberturaModalPage", tela);
            Assert.Contains("tabela fipe", tela);
            Assert.StartsWith("=== ResultadoCotacaoDetailPage", app.Phone.Do("back"));
            Assert.StartsWith("=== ResultadoCotacao \"Resultados\"", app.Phone.Do("tap image button close"));
        }

        [Fact]
        public void CustomizarCobertura_RecotaEMostraAsCustomizadas()
        {
            Resultados("Caio Customiza");
            app.Phone.Do("tap " + app.Phone.Lines.First(l => l.Text.StartsWith("grid (tap)")).Number);

            // Shared by both tries. The last step, "select 7 dias", is sent apart because it
            // starts the save.
            var passos = new[] { "type 7 10", "tap Continuar", "select Guincho 200 km", "select NÃO", "select Vidros, faróis e lanternas" };

            // With the backend out of reach the save fails, once the online check has waited out its
            // retries, and the screen does not say the quote was received.
            Assert.StartsWith("=== CustomizarCoberturaPage", app.Phone.Do("tap CUSTOMIZAR"));
            foreach (var comando in passos)
                app.Phone.Do(comando);
            // wait 16 gives the online check time to use up its retries before the screen is read.
            var tela = app.SemServidor("select 7 dias", "wait 16");
            Assert.Contains("Salvando sua customização.", tela);
            Assert.DoesNotContain("Recebemos sua cotação", tela);
            // Leaves the waiting screen so CUSTOMIZAR can be tapped again.
            app.Phone.Do("tap AVISE-ME QUANDO ESTIVER PRONTO");

            Assert.StartsWith("=== CustomizarCoberturaPage", app.Phone.Do("tap CUSTOMIZAR"));
            // The same steps plus the save step, now with the backend reachable.
            foreach (var comando in passos.Append("select 7 dias"))
                app.Phone.Do(comando);
            EsperarPor("VER RESULTADOS");
            tela = app.Phone.Do("tap VER RESULTADOS");

            Assert.StartsWith("=== ResultadoCotacao \"Resultados\"", tela);
            Assert.Contains("Encontramos as 5 cotações para seu perfil.", tela);
            Assert.All(Itens(tela), l => Assert.Contains("| Customizada |", l));
            Assert.Contains("Assistência: Guincho 200 km Carro Reserva: 7 dias Vidros: Vidros, faróis e lanternas", tela);
            // Resultados keeps no profile Id, so the profile is found by insured name; Single
            // fails if the name matches none or several.
            lock (Memoria) Assert.Equal(100000, Memoria.Perfis.Values.Single(x => x.Segurado?.Nome == "Caio Customiza").CoberturaCustomizada.DanosMateriais);
        }

        [Fact]
        public void OfertaRelampago_CompraPeloDetalhe_EExpiradaLevaAoConsultor()
        {
            var p = app.Semear("Flora Flash");
            // One offer expires in 5 minutes; the other expired a minute ago.
            app.Post<object>("OfertaRelampago", new OfertaRelampago { Chave = p.Chave, SeguradoraEnum = SeguradoraEnum.Azul, DataExpiracaoOferta = DateTime.UtcNow.AddMinutes(5) });
            app.Post<object>("OfertaRelampago", new OfertaRelampago { Chave = p.Chave, SeguradoraEnum = SeguradoraEnum.Porto, DataExpiracaoOferta = DateTime.UtcNow.AddMinutes(-1) });
            Link(p);
            app.MinhasCotacoes();

            var tela = app.NoCartao("Flora Flash", "VISUALIZAR RESULTADO");
            // The 10 standard quotes plus the two offers make 12.
            Assert.Contains("Encontramos as 12 cotações para seu perfil.", tela);
            Assert.Contains("item: Oferta relâmpago! Expira em", tela);
            Assert.Contains("item: Oferta relâmpago expirada", tela);
            // The countdown follows the clock: five seconds later it shows five seconds less.
            int Restam(string t) { var m = Regex.Match(t, @"Expira em \| 0 \| d \| 0 \| h \| (\d+) \| min \| (\d+) \| s"); return int.Parse(m.Groups[1].Value) * 60 + int.Parse(m.Groups[2].Value); }
            // Restam turns the countdown's minutes and seconds into seconds, e.g. 4 min 58 s is
            // 298. The 4 to 6 second range allows for the time each command takes.
            var restavam = Restam(app.Phone.Do("wait 1"));
            Assert.InRange(restavam - Restam(app.Phone.Do("wait 5")), 4, 6);

            // The expired offer's FALAR COM CONSULTOR opens an outside URL whose texto parameter
            // carries the expired-offer message, URL-encoded.
            Assert.Contains("opened outside the app: https://functions.example/api/GetWhatsApp?code=YOUR_FUNCTION_KEY&texto=Ol%C3%A1,%20%0AMinha%20oferta%20Buscador%20expirou",
                app.Phone.Do("tap " + app.Phone.Find("FALAR COM CONSULTOR")));
            Assert.StartsWith("=== ResultadoCotacaoDetailPage (modal)", app.Phone.Do("tap image ic_arrow_right (tap)"));
            // Buying from the detail leads to SeguroACaminhoPage; back returns to the detail, and
            // close returns to the results.
            Assert.StartsWith("=== SeguroACaminhoPage", app.Phone.Do("tap COMPRAR"));
            Assert.StartsWith("=== ResultadoCotacaoDetailPage (modal)", app.Phone.Do("back"));
            Assert.StartsWith("=== ResultadoCotacao \"Resultados\"", app.Phone.Do("tap image button close"));
        }

        [Theory]
        [InlineData("")]
        [InlineData("opened")]
        public void PushDeResultadoPronto_AbreOsResultados(string modo)
        {
            // The mode is part of the name, so each case seeds and finds its own profile.
            var p = app.Semear("Nina Push " + modo);
            app.VoltarParaHome();

            // With modo empty the push carries only the key; both forms must open the results.
            var tela = app.Phone.Do($"push {p.Chave} {modo}");

            Assert.StartsWith("=== ResultadoCotacao", tela);
            Assert.Contains("Encontramos as 10 cotações para seu perfil.", tela);
        }

        [Fact]
        public void ResultadoPendente_AbreQuandoAHomeAparece()
        {
            var p = app.Semear("Olga Pendente");
            app.MinhasCotacoes();
            // Runs on the app's side through Phone.Run and stores the key under
            // ChaveResultadoPronto in the app's key-value store.
            app.Phone.Run(() => DependencyService.Get<IChaveValorDB>().AddItem(new ChaveValor { Key = "ChaveResultadoPronto", KeyId = "ChaveResultadoPronto", Value = p.Chave.ToString() }));

            // Going back shows Home, which picks up the stored key and opens its results.
            var tela = app.Phone.Do("back");

            Assert.StartsWith("=== ResultadoCotacao", tela);
            Assert.Contains("Encontramos as 10 cotações para seu perfil.", tela);
            // Starts at -1 so a lambda that never ran fails the check; 0 means the entry was
            // removed once the results opened.
            var pendentes = -1;
            app.Phone.Run(() => pendentes = DependencyService.Get<IChaveValorDB>().GetByKeyId("ChaveResultadoPronto").Count());
            Assert.Equal(0, pendentes);
        }
    }
}
