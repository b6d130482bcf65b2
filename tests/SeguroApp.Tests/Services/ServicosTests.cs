/*
 * Calls the app's service classes directly against the fixture's backend and local stores. The
 * tests check reads from cache against forced refreshes, null for records that do not exist, a
 * purchase upload with a document, retries on refused posts, and status messages from the hub.
 * State lives in the backend store and the app's stores, which the whole collection shares, so
 * each test uses a fresh Guid or its own new profile to avoid clashing with other tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PerfilApi;
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Entities.Enums;
using PerfilApi.Domain.Model.HttpResponses;
using SeguroApp.DataStore.Interfaces;
using SeguroApp.Services;
using SeguroApp.Services.Interfaces;
using SeguroApp.Tests.App;
using Xamarin.Forms;
using Xunit;
using Cotacao = PerfilApi.Domain.Model.Cotacao;

namespace SeguroApp.Tests.Services
{
    // The services as the running app registered them (App.RegisterDependencies), against its
    // backend and database: Forms and App.LiteDB are static, so these share the app's fixture.
    [Collection("App")]
    public class ServicosTests
    {
        readonly Servidor servidor;
        public ServicosTests(AppFixture fixture) { servidor = fixture.Servidor; }

        [Fact]
        public async Task Catalogo_VemDoCache_AteForceRefresh_QueTrocaSoAsLinhasDaConsulta()
        {
            // Two rows are seeded in the local store: one for the car query under test and one for
            // a different maker and vehicle type.
            var modelos = DependencyService.Get<IDataStore<Modelo>>();
            modelos.AddItem(new Modelo { Fabricante = "FIAT", TipoVeiculo = (int)TipoVeiculo.Carro, Descricao = "EM CACHE" });
            modelos.AddItem(new Modelo { Fabricante = "OUTRO", TipoVeiculo = (int)TipoVeiculo.Moto, Descricao = "OUTRA CONSULTA" });
            var servicos = new VeiculoServices();

            // Without refresh, the seeded row comes back from cache. With forceRefresh set to
            // true, the backend's two models replace only that query's rows: the seeded car row is
            // gone, while the other query's row stays.
            var doCache = await servicos.GetModelosPorFabricante(TipoVeiculo.Carro, "FIAT");
            var atualizados = await servicos.GetModelosPorFabricante(TipoVeiculo.Carro, "FIAT", true);

            Assert.Contains(doCache, m => m.Descricao == "EM CACHE");
            Assert.Equal(new[] { "ARGO", "STRADA" }, atualizados.Select(m => m.Descricao).OrderBy(d => d));
            Assert.DoesNotContain(modelos.GetItems(), m => m.Descricao == "EM CACHE");
            Assert.Contains(modelos.GetItems(), m => m.Descricao == "OUTRA CONSULTA");
        }

        [Fact]
        public async Task Cotacoes_FicamNoCotacaoDB_EONullQuandoOServidorNaoTem()
        {
            // A fresh key has nothing on the server or in the cache, so the first call returns
            // null.
            var chave = Guid.NewGuid();
            var servicos = new CotacaoServices();
            Assert.Null(await servicos.GetCotacoes(0, chave.ToString()));

            // One quote is placed on the server, downloaded, and then removed from the server. The
            // next plain call still returns it from local storage, while a forced refresh returns
            // null, matching the now empty server.
            lock (servidor.Memoria) servidor.Memoria.Cotacoes[chave] = new List<Cotacao> { new Cotacao { Id = chave + "-1", Chave = chave.ToString(), PerfilId = 7, DataExpiracao = DateTime.UtcNow.AddDays(1) } };
            var baixadas = await servicos.GetCotacoes(0, chave.ToString());
            lock (servidor.Memoria) servidor.Memoria.Cotacoes.Remove(chave);
            var doCache = await servicos.GetCotacoes(0, chave.ToString());

            Assert.Equal(7, Assert.Single(baixadas).PerfilId);
            Assert.Equal(chave + "-1", Assert.Single(doCache).Id);
            Assert.Null(await servicos.GetCotacoes(0, chave.ToString(), true));
        }

        [Fact]
        public async Task GetsDeRegistroUnico_DevolvemNull_QuandoNaoHa()
        {
            // Unknown ids and keys must give null from these single-record reads, not an
            // exception.
            var checkout = new CheckoutServices();
            Assert.Null(await checkout.GetDadosCompra(123456, Guid.NewGuid().ToString()));
            Assert.Null(await checkout.GetDadosApolice(123456, Guid.NewGuid().ToString()));
            Assert.Null(await new UsuarioServices().ValidarCodigoEmail("ninguem+teste@example.com", "12345"));
        }

        [Fact]
        public async Task DadosCompra_ComDocumento_ChegamAoServidor_EVoltamNaProposta()
        {
            // A profile is created on the server first, for a real Id and Chave to attach the
            // purchase to.
            var perfil = await new PerfilServices().PostPerfil(new Perfil { TipoVeiculo = TipoVeiculo.Carro });
            var documento = new byte[] { 1, 2, 3, 250 };
            var checkout = new CheckoutServices();

            await checkout.SalvarDadosCompra(new DadosCompra { PerfilId = perfil.Id, Chave = perfil.Chave, Seguradora = "Seguradora A" }, documento);
            var compra = await checkout.GetDadosCompra(perfil.Id, perfil.Chave.ToString());

            Assert.Equal("Seguradora A", compra.Seguradora);
            Assert.NotNull(compra.UrlProposta);
            // The document is downloaded from the returned URL and compared byte for byte with
            // what was uploaded.
            Assert.Equal(documento, await ServiceConnection.HttpClient.GetByteArrayAsync(compra.UrlDocumentoVeiculo));
        }

        // Four refused attempts (2 + 4 + 8 s of waits): each retry is reported by the ErrorService.
        [Fact]
        public async Task PostRecusado_LancaDepoisDasTentativas_EReportaCadaUma()
        {
            // Error reports are counted under the backend's lock, and a baseline is taken because
            // other tests may already have left some.
            int Erros() { lock (servidor.Memoria) return servidor.Memoria.Registros.Count(r => r.Tipo == "erro-android"); }
            var antes = Erros();

            // A new random key matches no proposal on the server, so the post is refused and,
            // after the retries, ends in ApplicationException.
            await Assert.ThrowsAsync<ApplicationException>(() =>
                new CheckoutServices().AssinarProposta(new AssinaturaProposta { Chave = Guid.NewGuid(), DataAceite = DateTime.UtcNow }));

            // At least three new reports, one for each retry; the check uses >= so extra reports
            // from elsewhere do not fail it.
            Assert.True(Erros() - antes >= 3);
        }

        [Fact]
        public async Task Hub_EntregaOsStatusDaCotacaoDoPerfil()
        {
            var perfil = await new PerfilServices().PostPerfil(new Perfil { TipoVeiculo = TipoVeiculo.Carro });
            var cotacoes = new CotacaoServices();
            // RunContinuationsAsynchronously keeps TrySetResult from running the awaiting test
            // code inline on the hub's callback.
            var primeira = new TaskCompletionSource<CotacaoStatusMessage>(TaskCreationOptions.RunContinuationsAsynchronously);

            // The connection and subscription are set up before the profile is sent, so its first
            // status is not missed. Messages for other keys are ignored.
            await cotacoes.Connect();
            using (cotacoes.NewMeussageReceived.Subscribe(m => { if (m.Chave == perfil.Chave) primeira.TrySetResult(m); }))
            {
                Assert.True(await new PerfilServices().EnviarCorretor(perfil));
                // The message must arrive within 15 s; Assert.Same confirms that the message task
                // finished first, not the timeout.
                Assert.Same(primeira.Task, await Task.WhenAny(primeira.Task, Task.Delay(15000)));
            }
            await cotacoes.Disconnect();

            // The first status reported for a profile sent to the broker is expected to be
            // Comecando.
            Assert.Equal(Status.Comecando, primeira.Task.Result.Status);
        }
    }
}
