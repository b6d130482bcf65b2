/*
 * xUnit tests in the shared "App" collection drive a headless phone through text commands and
 * check both the rendered screen and what a fake server, local data stores and analytics lists
 * recorded. Phone.Do applies one command and returns the screen text that follows, so assertions
 * read that text. The server's in-memory store and the event lists are read under a lock on the
 * same object. Each test starts from Home because the fixture and its records persist across
 * tests. A device change such as turning the internet off is undone in a finally block.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using PerfilApi.Domain.Model;
using SeguroApp.DataStore.Interfaces;
using SeguroApp.Models;
using SeguroApp.Services;
using SeguroApp.Services.Interfaces;
using SeguroApp.Tests.App;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace SeguroApp.Tests.Jobs
{
    // The menu, the help tiles and what runs behind every screen: WhatsApp, support request, web
    // pages, error log, analytics and the connectivity guard.
    [Collection("App")]
    public class MenuAtendimentoTests
    {
        /// <summary>
        /// One fixture instance serves every test in the collection, so records from earlier tests
        /// remain and assertions must pick out their own entries.
        /// </summary>
        readonly AppFixture app;
        public MenuAtendimentoTests(AppFixture app) { this.app = app; }

        /// <summary>
        /// Returns true when any server record has the given type and its payload satisfies the
        /// predicate; the lock keeps the record list from changing while it is scanned.
        /// </summary>
        bool Registrado(string tipo, Func<string, bool> dados)
        {
            // What the app posts without awaiting it has landed too: the phone waits out its requests.
            lock (app.Servidor.Memoria)
                return app.Servidor.Memoria.Registros.Any(r => r.Tipo == tipo && dados(r.Dados));
        }

        [Fact]
        public void ConsultorOnline_AbreOWhatsAppComAMensagem()
        {
            app.VoltarParaHome();

            // The link opens outside the app, so the returned screen is still Home.
            var tela = app.Phone.Do("tap Consultor On-line");

            // The greeting travels percent-encoded in the texto query parameter.
            Assert.Contains("opened outside the app: https://cotacao-api.example/api/GetWhatsApp?code=FUNCTION_KEY_PLACEHOLDER&texto=Ol%C3%A1,%20%0AGostaria%20de%20conversar%20com%20um%20corretor%20on-line.", tela);
            Assert.Contains("=== Home", tela);
        }

        [Fact]
        public void Atendimento_OsPassosEnviamOPedidoAoServidor()
        {
            app.VoltarParaHome();
            // Walks the support wizard in order: choose the type, then fill description, name, CPF
            // or CNPJ and phone, with Próximo between steps.
            foreach (var comando in new[] { "tap image menu", "tap item: Atendimento", "tap Outras opções", "tap Próximo",
                "type \"Descrição\" O app fecha ao abrir cotações", "tap Próximo", "type \"Nome\" Maria Silva", "tap Próximo",
                "type \"CPF ou CNPJ\" 12345678909", "tap Próximo", "type \"Telefone\" 11999998888" })
                app.Phone.Do(comando);

            // A send that fails keeps the last step open and says nothing of success.
            var falhou = app.SemServidor("tap Enviar");
            Assert.StartsWith("=== TelefoneAtendimento", falhou);
            Assert.DoesNotContain("Atendimento Aberto com Sucesso", falhou);

            // With the server reachable again, the same tap succeeds; answering Ok dismisses the
            // success alert.
            var enviado = app.Phone.Do("tap Enviar");
            app.Phone.Do("answer Ok");

            Atendimento atendimento;
            // Last picks the newest atendimento record, which belongs to this send even when
            // earlier tests left others.
            lock (app.Servidor.Memoria)
                atendimento = JsonConvert.DeserializeObject<Atendimento>(app.Servidor.Memoria.Registros.Last(r => r.Tipo == "atendimento").Dados);
            // Choosing "Outras opções" is expected to arrive on the server as the key "Outros".
            Assert.Equal(("Outros", "O app fecha ao abrir cotações", "Maria Silva", "12345678909", "11999998888"),
                (atendimento.TipoAtendimento.Key, atendimento.Descricao, atendimento.Nome, atendimento.CpfCnpj, atendimento.Celular));
            Assert.StartsWith("=== MenuHamburguerPage", enviado);
            Assert.Contains("Atendimento Aberto com Sucesso", enviado);
        }

        [Theory]
        [InlineData("Fale Conosco", "https://forms.office.com/Pages/ResponsePage.aspx?id=FORM_ID_PLACEHOLDER")]
        [InlineData("Termos de Uso", "https://portal.example/Home/TermosDeUso")]
        [InlineData("Política de Privacidade", "https://portal.example/Home/PoliticaPrivacidade")]
        public void Menu_AbreAPaginaWeb_QueCarregaEFechaNoVoltar(string item, string url)
        {
            app.VoltarParaHome();
            app.Phone.Do("tap image menu");

            var pagina = app.Phone.Do("tap item: " + item);
            // The back button closes the modal web page and returns to the still-open menu.
            var voltou = app.Phone.Do("tap image button back_button");

            // The page must show the expected URL with no loading animation left, meaning it had
            // finished loading.
            Assert.StartsWith("=== WebViewPage (modal)", pagina);
            Assert.Contains("web view " + url, pagina);
            Assert.DoesNotContain("animation loading.json", pagina);
            Assert.StartsWith("=== MenuHamburguerPage", voltou);
        }

        [Fact]
        public void Menu_MostraOsItens_AbreCotacoes_EHomeOFecha_EResultadosAbremSobreAHome()
        {
            app.VoltarParaHome();

            var menu = app.Phone.Do("tap image menu");
            var cotacoes = app.Phone.Do("tap item: Cotações");
            // Back closes the Cotações modal and leaves the menu open, so Home can be tapped from
            // it.
            app.Phone.Do("back");
            var home = app.Phone.Do("tap item: Home");

            foreach (var item in new[] { "Home", "Fale Conosco", "Termos de Uso", "Atendimento", "Política de Privacidade", "Cotações" })
                Assert.Contains("item: " + item, menu);
            Assert.StartsWith("=== Cotacoes (modal)", cotacoes);
            Assert.StartsWith("=== Home", home);

            // A quote's results, from the menu's Cotações, and a result push land above Home, the menu closed.
            var p = app.Semear("Rita Menu");
            // Moving the calculation validity to yesterday makes the quote expired, so its card
            // offers RECALCULAR.
            lock (app.Servidor.Memoria) app.Servidor.Memoria.Perfis[p.Id].DataValidadeCalculo = DateTime.UtcNow.AddDays(-1);
            app.VoltarParaHome();
            // The deep link carries the profile id and key and puts this quote on the phone.
            app.Phone.Do($"link https://app.example/cotacao/{p.Id}/{p.Chave}");
            app.VoltarParaHome();
            app.Phone.Do("tap image menu");
            app.Phone.Do("tap item: Cotações");
            app.NoCartao("Rita Menu", "RECALCULAR");
            var tela = app.Phone.Do("answer SIM");
            // Polls up to 20 times, one second each, until the recalculation offers results; if it
            // never does, the tap below fails.
            for (var i = 0; i < 20 && !tela.Contains("VER RESULTADOS"); i++)
                tela = app.Phone.Do("wait 1");

            Assert.StartsWith("=== ResultadoCotacao \"Resultados\" [<- back] ===", app.Phone.Do("tap VER RESULTADOS"));

            app.VoltarParaHome();
            app.Phone.Do("tap image menu");
            // A push with the quote key opens the results even while the menu is open.
            Assert.StartsWith("=== ResultadoCotacao \"Resultados\" [<- back] ===", app.Phone.Do($"push {p.Chave}"));
        }

        [Fact]
        public void Erro_FicaNoLogLocal_EVaiAoEndpointDeErros()
        {
            app.VoltarParaHome();
            // A fresh GUID makes the local log entry and the server record identifiable as this
            // test's.
            var marca = Guid.NewGuid().ToString();

            app.Phone.Run(() => DependencyService.Get<IErrorService>().TrackError(new InvalidOperationException(marca), "Não houve crash para o cliente"));

            // The local log stores the context text, a colon and the exception message, e.g. "Não
            // houve crash para o cliente: <guid>".
            Assert.Contains(DependencyService.Get<IDataStore<LogErro>>().GetItems(), l => l.Erro == "Não houve crash para o cliente: " + marca);
            Assert.True(Registrado("erro-android", dados => dados.Contains(marca)));
        }

        [Fact]
        public async Task Analytics_EventosNoAppCenterFirebaseEUXCam_ETagEConversaoNoServidor()
        {
            app.VoltarParaHome();
            int eventos, firebase, uxcam;
            // Counts are taken first so that the later Skip(count) checks only events added by
            // this test.
            lock (Analytics.Events) eventos = Analytics.Events.Count;
            lock (HeadlessDevice.AnalyticsEvents) firebase = HeadlessDevice.AnalyticsEvents.Count;
            lock (HeadlessDevice.UXCamEvents) uxcam = HeadlessDevice.UXCamEvents.Count;
            var chave = Guid.NewGuid();

            app.Phone.Do("tap image menu");
            app.Phone.Do("tap item: Home");
            var analytics = new AnalyticsService(); // what App registers as IAnalyticsService
            await analytics.SendTag("Clicou em Filtrar", 7, chave);
            await analytics.TrackMetricaConversao(new MetricaConversao("Clicou em Filtrar", chave, DateTime.Now));

            lock (Analytics.Events)
                Assert.Contains(Analytics.Events.Skip(eventos), e => e.Name == "Android Clicou no Menu Hamburguer" && e.Properties["Tela"] == "Home");
            lock (HeadlessDevice.UXCamEvents)
                Assert.Contains("Clicou no Menu Hamburguer", HeadlessDevice.UXCamEvents.Skip(uxcam));
            lock (HeadlessDevice.AnalyticsEvents)
                Assert.Contains(HeadlessDevice.AnalyticsEvents.Skip(firebase), e => e.Name == "entrou_na_home");
            // The tag record has an exact format: id, key and tag name in that order.
            Assert.True(Registrado("tag", dados => dados == $"Id=7 chave={chave} tag=Clicou em Filtrar"));
            Assert.True(Registrado("conversao", dados => dados.Contains(chave.ToString())));
        }

        [Fact]
        public void SemInternet_OFormularioPedeConexao_ECancelarVoltaParaHome()
        {
            app.VoltarParaHome();
            int perfis;
            // The profile count is captured so the test can prove that nothing reached the server
            // while offline.
            lock (app.Servidor.Memoria) perfis = app.Servidor.Memoria.Perfis.Count;
            try
            {
                app.Phone.Do("internet off");
                var formulario = app.Phone.Do("tap Seguro Auto");
                // Retrying while still offline brings the inactive-internet alert back instead of
                // opening the form.
                var denovo = app.Phone.Do("answer Tentar Novamente");
                var home = app.Phone.Do("answer Cancelar");

                Assert.Contains("Sem Internet", formulario);
                Assert.Contains("alert \"Atenção\": Sua internet parece inativa", denovo);
                Assert.StartsWith("=== Home", home);
                lock (app.Servidor.Memoria) Assert.Equal(perfis, app.Servidor.Memoria.Perfis.Count);
            }
            finally
            {
                // Restoring the connection in finally keeps later tests from running offline even
                // when an assertion fails.
                app.Phone.Do("internet on");
            }
        }
    }
}
