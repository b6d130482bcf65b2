/*
 * Drives the app through buying, following and refusing a quote, then checks what the backend
 * stored. Perfil builds one renewal profile through the backend's API and caches it in a static
 * field, so every test in the class acts on the same profile and key. Comprar opens that profile's
 * results by push and starts the purchase. ComprarPorCartao and Fazer chain phone commands and
 * hand back a screen. After each flow the test reads the backend's Memoria under its lock, keyed
 * by the profile's Id or Chave.
 */
using System;
using System.Linq;
using System.Threading;
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Entities.Enums;
using SeguroApp.Tests.App;
using Xunit;
using PerfilChave = PerfilApi.Domain.Model.PerfilChave;

namespace SeguroApp.Tests.Jobs
{
    // Buying a quote online (checkout V2), following the purchase and sending the current policy
    // for a renewal. One renewal profile is quoted through the backend's API as the app sends it,
    // brought into the app by its link, and its results opened by the "result ready" push.
    [Collection("App")]
    public class CompraTests
    {
        readonly AppFixture app;
        public CompraTests(AppFixture app) { this.app = app; }

        /// <summary>
        /// Static so the profile outlives xUnit's new instance per test; it stays null until the
        /// first Perfil call completes.
        /// </summary>
        static PerfilChave perfil;

        /// <summary>
        /// Returns the cached profile or creates it by posting the profile, vehicle, insured,
        /// current-insurer and insurance steps in the order the app's form sends them, then
        /// EnviarCorretor starts the quote.
        /// </summary>
        PerfilChave Perfil()
        {
            if (perfil != null)
                return perfil;
            // The returned Id and Chave identify the profile in every later post and in the
            // backend's dictionaries.
            var p = app.Post<PerfilChave>("Perfil", new { Status = Status.Iniciado, TipoVeiculo = TipoVeiculo.Carro });
            var (id, chave) = (p.Id, p.Chave);
            app.Post<object>("VeiculoSegurado", new { PerfilId = id, Chave = chave, Placa = "ABC-1D23", AnoModelo = 2022, AnoFabricacao = 2022, CodigoFipe = "001490-0",
                Veiculo = new { CodigoFipe = "001490-0", Modelo = "ARGO", Versao = "DRIVE 1.0 FLEX 6V 5P", TipoVeiculo = TipoVeiculo.Carro, Fabricante = new { Nome = "FIAT" } } });
            app.Post<object>("Segurado", new { PerfilId = id, Chave = chave, Nome = "Maria Souza", CpfCnpj = "529.982.247-25", CepResidencia = "01310-100",
                DataNascimento = new DateTime(1985, 3, 10), IdadePrimeiraHabilitacao = 18,
                Email = "maria@example.com", Celular = "(11) 98888-7777", Genero = new { Key = "F" }, EstadoCivil = new { Key = "1" } });
            app.Post<object>("SeguroRenovacao", new { PerfilId = id, Chave = chave, SeguradoraId = new { Key = "1", Value = "Azul Seguros" } });
            app.Post<object>("Seguro", new { PerfilId = id, Chave = chave, TipoSeguro = new { Key = "1", Value = "Renovação" },
                GaragemResidencia = new { Key = "1" }, KmMensal = new { Key = "500" } });
            // After this the loop polls Cotado every 100 ms, up to 300 times (about 30 s). It
            // falls through without failing if no quote appears, so a missing quote only shows up
            // later, on the screens.
            app.Post<object>("EnviarCorretor", new { Id = id, Chave = chave });
            // The quote waits up to 10 s for a listener on the live channel.
            for (var i = 0; i < 300 && !Cotado(chave); i++)
                Thread.Sleep(100);
            // Home first, so the link is handled from a known screen; the link brings the
            // backend's profile into the app's own list, which the push and the cards below rely
            // on.
            app.VoltarParaHome();
            app.Phone.Do($"link https://app.example/perfil/{p.Id}/{p.Chave}");
            // The field is set only at the end, so a creation that throws leaves it null and the
            // next test tries again.
            return perfil = p;
        }

        /// <summary>
        /// True once the backend holds quotes for the key; read under the same lock Semear and
        /// these tests use for Memoria.
        /// </summary>
        bool Cotado(Guid chave)
        {
            lock (app.Servidor.Memoria) return app.Servidor.Memoria.Cotacoes.ContainsKey(chave);
        }

        /// <summary>Opens the results and taps Comprar on the insurer's card, past the onboarding.</summary>
        string Comprar(string seguradora)
        {
            var p = Perfil();
            app.VoltarParaHome();
            // A push carrying the profile's key opens its results, as a result-ready notification
            // does.
            app.Phone.Do($"push {p.Chave}");
            // Find gives the card's line, and the search starts there, so the tap hits that
            // insurer's COMPRAR rather than an earlier card's.
            var card = app.Phone.Find($"item: {seguradora} |");
            var tela = app.Phone.Do("tap " + app.Phone.Lines.Skip(card).First(l => l.Text.Contains("COMPRAR")).Number);
            // Onboarding pages are passed one PRÓXIMO at a time; the loop stops at the first
            // screen without that button.
            while (tela.Contains("PRÓXIMO"))
                tela = app.Phone.Do("tap PRÓXIMO");
            return tela;
        }

        /// <summary>
        /// Runs each command in turn and keeps only the last screen; with no commands it returns an
        /// empty string.
        /// </summary>
        string Fazer(params string[] comandos)
        {
            var tela = "";
            foreach (var comando in comandos)
                tela = app.Phone.Do(comando);
            return tela;
        }

        /// <summary>Buys the insurer's quote by card, leaving the documents for later; returns the instalments screen.</summary>
        string ComprarPorCartao(string seguradora)
        {
            // The screen Comprar returns is not needed here; the card data is typed, and the
            // screen after its Próximo is the one kept.
            Comprar(seguradora);
            var parcelas = Fazer("select Cartão de Crédito", "tap Continuar", "type \"Nome impresso no cartão\" MARIA SOUZA",
                "type \"Número do cartão\" 4111111111111111", "type \"Validade (MM/AA)\" 12/30", "tap Próximo");
            // Picks one instalment, fills the address number, skips both document uploads with
            // Enviar depois and confirms.
            Fazer("select 1X", "tap Próximo", "type \"Número\" 1500", "tap Próximo", "tap Enviar depois", "tap Enviar depois", "tap Confirmar compra");
            return parcelas;
        }

        [Fact]
        public void Comprar_PorDebitoEmConta_GuardaACompraEAbreOAcompanhamento()
        {
            // The payment choice keeps Continuar disabled until a method is selected.
            var tela = Comprar("HDI Seguros");
            Assert.StartsWith("=== FormaPagamentoPage", tela);
            Assert.Contains("button \"Continuar\" (disabled)", tela);

            tela = Fazer("select Débito em Conta", "tap Continuar");
            Assert.Contains("item: Bradesco", tela);
            // Bank, account, due day, instalments, address, ID document and vehicle data, in the
            // order the purchase pages ask for them.
            Fazer("select Itaú", "tap Próximo", "type \"Agência\" 1234", "type \"Conta corrente\" 56789", "type \"CPF do titular\" 52998224725",
                "tap Próximo", "select \"item: 10\"", "tap Próximo", "select 3X", "tap Próximo",
                "type \"CEP\" 01310100", "type \"Número\" 1500", "tap Próximo",
                "select R.G", "type \"Número do documento\" 123456789", "tap Próximo",
                "type \"Placa\" ABC1D23", "type \"Chassi\" 9BWZZZ377VT004251");
            tela = app.Phone.Do("tap Próximo");
            Assert.Contains("Forma de pagamento: Débito em Conta", tela);
            Assert.Contains("Banco: Itaú", tela);

            // A save that fails shows the error and confirms nothing.
            tela = app.SemServidor("tap Confirmar compra");
            Assert.Contains("Erro ao efetuar a compra", tela);
            Assert.DoesNotContain("Parabéns pela sua compra", tela);
            // Closes the error alert; the summary stays open, so the same Confirmar compra is
            // retried once the backend is back.
            app.Phone.Do("answer Ok");

            Assert.Contains("Parabéns pela sua compra", app.Phone.Do("tap Confirmar compra"));
            tela = app.Phone.Do("tap Acompanhar solicitação");

            Assert.Contains("Olá, Maria Souza", tela);
            Assert.Contains("Proposta enviada para a seguradora", tela);
            // The backend keeps one purchase per profile Id. The tuples pin what the screens sent:
            // 3 instalments from "select 3X", due day 10 from the list and "RG" from the R.G
            // choice.
            lock (app.Servidor.Memoria)
            {
                var compra = app.Servidor.Memoria.Compras[perfil.Id];
                Assert.Equal(("HDI Seguros", 3, "341", "1234", "56789", 10, 3), (compra.Seguradora, compra.FormaPagamentoId, compra.NomeBanco, compra.Agencia, compra.ContaCorrente, compra.DiaVencimento, compra.Parcela));
                Assert.Equal(("01310100", "1500", "RG", "123456789", "ABC1D23"), (compra.CEP, compra.NumeroEndereco, compra.TipoDocumento, compra.Documento, compra.Placa));
                Assert.NotNull(compra.UrlProposta);
            }
        }

        [Fact]
        public void Acompanhar_VerPropostaAssinarEVerApolice()
        {
            // Bought by card, leaving the documents for later.
            var tela = ComprarPorCartao("Sompo Seguros");
            Assert.StartsWith("=== ParcelasPage", tela);
            // Amounts use a dot for thousands and a comma with two decimals, e.g. "2X de
            // 1.234,56".
            Assert.Matches(@"item: 2X de [\d.]+,\d{2}( |\n)", tela);
            tela = app.Phone.Do("tap Acompanhar solicitação");
            Assert.Contains("Clique e Assine a proposta", tela);

            // Proposal and policy files are served by the backend under /arquivos, named by
            // profile Id, and open outside the app.
            Assert.Contains($"opened outside the app: {app.Servidor.BaseAddress}/arquivos/proposta-{perfil.Id}.txt", app.Phone.Do("tap Proposta"));
            // Signing shows a success alert; answering it leaves the follow-up in the signed state
            // with the policy link.
            Assert.Contains("alert \"Proposta assinada com sucesso\"", app.Phone.Do("tap Assinatura"));
            tela = app.Phone.Do("answer OK");
            Assert.Contains("Proposta assinada.", tela);
            Assert.Contains("Visualizar apólice emitida", tela);
            Assert.Contains($"opened outside the app: {app.Servidor.BaseAddress}/arquivos/apolice-{perfil.Id}.txt", app.Phone.Do("tap Apólice"));

            // The issued policy's card leads to the follow-up.
            Assert.Contains("item: Apólice Emitida | Segurado: Maria Souza", app.MinhasCotacoes());
            // Cards are found by insured name, so this is the shared profile's card.
            tela = app.NoCartao("Maria Souza", "ACOMPANHAR SOLICITAÇÃO");
            Assert.StartsWith("=== AcompanhamentoSeguroPage", tela);
            Assert.Contains("Visualizar apólice emitida", tela);

            // The shared profile is bought in several tests of this class, so only this test's
            // latest insurer and card number are expected under its Id.
            lock (app.Servidor.Memoria)
            {
                Assert.Equal("Sompo Seguros", app.Servidor.Memoria.Compras[perfil.Id].Seguradora);
                Assert.Equal("4111111111111111", app.Servidor.Memoria.Compras[perfil.Id].NumeroCartao);
                Assert.Contains(app.Servidor.Memoria.Assinaturas, a => a.Chave == perfil.Chave);
            }
        }

        [Fact]
        public void Renovacao_FotoDaApoliceAtualChegaAoServidor()
        {
            // Same shared profile; its results, opened by push, offer ENVIAR DADOS for the current
            // policy of a renewal.
            var p = Perfil();
            app.VoltarParaHome();
            app.Phone.Do($"push {p.Chave}");
            var tela = app.Phone.Do("tap ENVIAR DADOS");
            Assert.Contains("Como deseja enviar a Apólice do Seguro Atual?", tela);

            var foto = System.IO.Path.Combine(System.IO.Path.GetTempPath(), $"apolice-{p.Id}.jpg");
            System.IO.File.WriteAllBytes(foto, new byte[] { 0xFF, 0xD8, 1, 2, 3, 0xFF, 0xD9 });
            // The photo command gives the phone this file; choosing Tirar Foto then shows it for
            // review.
            app.Phone.Do("photo " + foto);
            tela = app.Phone.Do("select Tirar Foto");
            Assert.Contains("Confira a Apólice do Seguro Atual", tela);

            // An upload that fails is told, and the quote still asks for the data.
            Assert.Contains("Houve um erro ao enviar os dados da sua Apólice", app.SemServidor("tap frame (tap): Continuar"));
            // Closes the error. OK then leaves the review and returns to results that still offer
            // ENVIAR DADOS, so the whole send is repeated.
            app.Phone.Do("answer Ok");
            Assert.Contains("ENVIAR DADOS", app.Phone.Do("tap OK"));
            app.Phone.Do("tap ENVIAR DADOS");
            app.Phone.Do("photo " + foto);
            app.Phone.Do("select Tirar Foto");
            Assert.Contains("Recebemos os dados da sua Apólice", app.Phone.Do("tap frame (tap): Continuar"));
            tela = app.Phone.Do("tap OK");
            Assert.StartsWith("=== ResultadoCotacao", tela);
            Assert.Contains("DADOS ENVIADOS", tela);
            Assert.DoesNotContain("ENVIAR DADOS", tela);

            lock (app.Servidor.Memoria)
            {
                // The renewal is keyed by profile Id and carries the key. The upload is stored
                // under "apolice-atual-" plus the Id, holding exactly the bytes written above.
                var renovacao = app.Servidor.Memoria.Renovacoes[p.Id];
                Assert.Equal(p.Chave, renovacao.Chave);
                Assert.Equal(new byte[] { 0xFF, 0xD8, 1, 2, 3, 0xFF, 0xD9 }, app.Servidor.Memoria.Arquivos[$"apolice-atual-{p.Id}"].Conteudo);
            }
        }

        [Fact]
        public void AnalisarProposta_RecusarComMotivo_ChegaAoServidor()
        {
            // After a card purchase, the card in the list offers ANALISAR PROPOSTA.
            ComprarPorCartao("Liberty Seguros");

            app.MinhasCotacoes();
            Assert.StartsWith("=== AssinarPropostaPage (modal)", app.NoCartao("Maria Souza", "ANALISAR PROPOSTA"));
            var tela = app.Phone.Do("tap Continuar");
            // AppFixture set HOME to a fresh folder, so the viewer's file parameter must point
            // into its Documents/pdfjs, URL-encoded with a trailing slash.
            var pdfs = System.IO.Path.Combine(Environment.GetEnvironmentVariable("HOME"), "Documents", "pdfjs");
            Assert.Contains("(its renderer loaded file:///android_asset/pdfjs/web/viewer.html?file=" + System.Net.WebUtility.UrlEncode(pdfs + "/"), tela);

            Assert.Contains("Qual o Motivo da recusa?", app.Phone.Do("tap RECUSAR PROPOSTA"));
            app.Phone.Do("select Desistiu do seguro");
            Assert.Contains("Sua proposta foi recusada!!", app.Phone.Do("tap Continuar"));

            lock (app.Servidor.Memoria)
            {
                // Last, because earlier tests in the class may already have recorded a signature
                // under the same key.
                var recusa = app.Servidor.Memoria.Assinaturas.Last(a => a.Chave == perfil.Chave);
                Assert.Equal("Desistiu do seguro", recusa.Motivo);
                Assert.NotNull(recusa.DataRecusa);
                // Refusing also moves the backend's profile to NaoVendido.
                Assert.Equal(Status.NaoVendido, app.Servidor.Memoria.Perfis[perfil.Id].Status);
            }
        }
    }
}
