/*
 * Checks on the shared app that Home lists the three insurance products and that opening the app
 * did not crash.
 */
using Xunit;

namespace SeguroApp.Tests.App
{
    [Collection("App")]
    public class HomeTests
    {
        readonly AppFixture app;
        public HomeTests(AppFixture app) { this.app = app; }

        [Fact]
        public void App_AbreNaHome_ComOsProdutos()
        {
            // Returning Home first closes pages other tests left open.
            var tela = app.VoltarParaHome();

            Assert.StartsWith("=== Home", tela);
            Assert.Contains("frame (tap): Seguro Auto", tela);
            Assert.Contains("frame (tap): Seguro Moto", tela);
            Assert.Contains("frame (tap): Seguro Caminhão", tela);
            Assert.DoesNotContain("CRASHED", app.Abertura);
        }
    }
}
