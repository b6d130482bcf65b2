/*
 * Drives the running app through a text phone. Each command (tap, select, type, toggle, wait)
 * returns the rendered screen, and the Do helper fails the test as soon as a screen shows a crash.
 * What the app sent is checked in the backend's in-memory store, which is read under its lock
 * because the backend runs on other threads. All tests share one AppFixture through the "App"
 * collection, so each flow starts by returning to Home, and the option-list test restores both the
 * backend list and the phone's stored copy in a finally block.
 */
using System.Linq;
using PerfilApi;
using PerfilApi.Domain.Entities;
using SeguroApp.DataStore.Interfaces;
using SeguroApp.Tests.App;
using Xamarin.Forms;
using Xunit;

namespace SeguroApp.Tests.Jobs
{
    // The quote form from Home: the steps, the sending to the broker, the live progress and the
    // results; the option lists the steps load from the backend and keep.
    [Collection("App")]
    public class CotacaoFormTests
    {
        readonly AppFixture app;
        public CotacaoFormTests(AppFixture app) { this.app = app; }

        /// <summary>
        /// The backend's store is shared with its request threads, so every read here takes
        /// lock(Memoria).
        /// </summary>
        Memoria Memoria => app.Servidor.Memoria;

        /// <summary>
        /// Runs the commands in order and returns only the last screen. Checking each screen for
        /// CRASHED makes the test fail at the step that crashed, not at a later assertion.
        /// </summary>
        string Do(params string[] comandos)
        {
            var tela = "";
            foreach (var comando in comandos)
            {
                tela = app.Phone.Do(comando);
                Assert.DoesNotContain("CRASHED", tela);
            }
            return tela;
        }

        /// <summary>From Home, a car without plate, up to the fuel step (the first list from GetConfiguracoes).</summary>
        string AteCombustivel()
        {
            // Returning to Home first makes this sequence work no matter where the previous test
            // left the app.
            app.VoltarParaHome();
            return Do("tap Seguro Auto", "select Somente eu que utilizo", "tap Continuar", "select NÃO",
                "select FIAT", "select ARGO", "select DRIVE", "select \"2022\"", "select \"2022\"");
        }

        [Fact]
        public void CotacaoCarro_DaHomeAosResultados()
        {
            AteCombustivel();
            // Each type command finds its field by the placeholder text, such as the CEP mask or
            // "dd/mm/aaaa".
            Do("select Flex", "type \"00000-000\" 01310-100", "tap Continuar", "tap Continuar",
                "type \"Nome\" Maria Formulario", "tap Continuar", "type \"CPF/CNPJ\" 52998224725", "tap Continuar",
                "select Feminino", "type \"dd/mm/aaaa\" 15/03/1985", "tap Continuar", "type \"00000-000\" 01310-100", "tap Continuar",
                "select Solteiro(a)", "type 6 Eng", "select Engenheiro(a)", "type \"E-mail\" maria@example.com", "tap Continuar",
                "type \"(00)00000-0000\" 11987654321", "tap Continuar", "tap Continuar", "tap Continuar",
                "select Seguro novo", "select Apartamento", "select Sim, com portão automático", "select 1 veículo",
                "select Entre 15 e 50", "tap Continuar", "select WhatsApp", "toggle checkbox");
            // The last Continuar sends the profile, and the quote arrives asynchronously. The loop
            // waits up to 20 times half a second, about 10 s, for the ready message.
            var tela = Do("tap Continuar");
            for (var i = 0; i < 20 && !tela.Contains("Sua cotação está pronta!"); i++)
                tela = Do("wait 0.5");

            Assert.Contains("Sua cotação está pronta!", tela);
            Assert.Contains("button \"VER RESULTADOS\"", tela);
            lock (Memoria)
            {
                // The profile is matched by the insured's name because other tests add profiles
                // too; Single also fails if the same name was stored twice.
                var perfil = Memoria.Perfis.Values.Single(p => p.Segurado?.Nome == "Maria Formulario");
                Assert.Equal(Status.CotacaoPronta, perfil.Status);
                Assert.Equal("ARGO", perfil.VeiculoSegurado.Veiculo.Modelo);
                Assert.Equal("Apartamento", perfil.Seguro.TipoResidencia.Value);
                Assert.Equal("0", perfil.Seguro.IsencaoFiscal?.Key);
                Assert.NotEmpty(Memoria.Cotacoes[perfil.Chave]);
            }

            tela = Do("tap VER RESULTADOS");
            // Text before the first "===" is skipped, so the check is that the first section shown
            // is the results page.
            Assert.StartsWith("=== ResultadoCotacao", tela.Substring(tela.IndexOf("===")));
            Assert.Contains("Azul Seguros", tela);
            Assert.Contains("button \"COMPRAR\"", tela);

            // Kept on the phone: the quote is in "Minhas cotações", ready.
            app.VoltarParaHome();
            tela = Do("tap Minhas cotações");
            // Find returns the index of the card's line. It must be above 0 because the status is
            // read from the line above it, and the screen is passed as the failure message.
            var cartao = app.Phone.Find("Segurado: Maria Formulario");
            Assert.True(cartao > 0, tela);
            Assert.Contains("Cotação Pronta", app.Phone.Lines[cartao - 1].Text);
        }

        [Fact]
        public void CotacaoEmpresa_PedeONomeDoCondutorPrincipal()
        {
            AteCombustivel();
            // The toggle switch marks the insured as a company, which is why a CNPJ is typed into
            // the CPF/CNPJ field.
            Do("select Flex", "type \"00000-000\" 01310-100", "tap Continuar", "tap Continuar",
                "type \"Nome\" Empresa Formulario Ltda", "tap Continuar", "toggle switch", "type \"CPF/CNPJ\" 11222333000181", "tap Continuar",
                "type \"dd/mm/aaaa\" 10/01/2000", "tap Continuar", "type \"00000-000\" 01310-100", "tap Continuar",
                "type 6 Eng", "select Engenheiro(a)", "type \"E-mail\" empresa@example.com", "tap Continuar",
                "type \"(00)00000-0000\" 11987654321", "tap Continuar", "tap Continuar");

            // Choosing Sócio(a) as the relation makes the form ask for the main driver's name;
            // that driver's details then lead to the screen for a completed insured.
            Assert.Contains("Qual o Nome do condutor principal?", Do("select Sócio(a)"));
            var tela = Do("type \"Nome\" Joao Condutor", "tap Continuar", "type \"000.000.000-00\" 52998224725", "tap Continuar",
                "select Masculino", "type \"dd/mm/aaaa\" 20/05/1980", "tap Continuar", "select Casado(a)", "tap Continuar");

            Assert.Contains("Você preencheu os dados do segurado!", tela);
            lock (Memoria)
                Assert.Equal("Joao Condutor", Memoria.Perfis.Values.Single(p => p.Segurado?.Nome == "Empresa Formulario Ltda").CondutorPrincipal.Nome);
        }

        [Fact]
        public void ListaDeOpcoes_VemDoServidor_EFicaGuardada()
        {
            // The original list is saved so the finally block can put it back. Deleting the
            // phone's stored copy forces the next form to fetch the list from the backend; Run
            // executes the deletion in the app's context.
            var original = Memoria.Dados.Configuracoes["Combustivel"];
            app.Phone.Run(() => DependencyService.Get<IChaveValorDB>().DeleteByKeyId("Combustivel"));
            try
            {
                // One extra option is appended, so its label shows whether the form used this
                // fetched list.
                Memoria.Dados.Configuracoes["Combustivel"] = original.Append(new[] { "9", "Hidrogênio" }).ToList();
                Assert.Contains("item: Hidrogênio", AteCombustivel());

                // The backend drops it; the next form still shows the kept list.
                Memoria.Dados.Configuracoes["Combustivel"] = original;
                // The backend no longer has the option, but the phone reuses its stored list, so
                // the option still appears.
                Assert.Contains("item: Hidrogênio", AteCombustivel());
            }
            finally
            {
                // Both the backend list and the phone's copy are restored, so later tests again
                // see the original options.
                Memoria.Dados.Configuracoes["Combustivel"] = original;
                app.Phone.Run(() => DependencyService.Get<IChaveValorDB>().DeleteByKeyId("Combustivel"));
                app.VoltarParaHome();
            }
        }
    }
}
