using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json;
using PerfilApi;
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Entities.Enums;
using SeguroApp.Droid;
using SeguroApp.Device;
using Xamarin.Forms;
using Xunit;
using PerfilChave = PerfilApi.Domain.Model.PerfilChave;

namespace SeguroApp.Tests.App
{
    /// <summary>
    /// The app opened once on the phone, as run.sh opens it: the backend stand-in in this process,
    /// SEGUROAPP_API_URL pointing at it and HOME at a new folder with Documents (where the app keeps
    /// its database). Forms state is static, so there is one app for all the app tests.
    /// </summary>
    public class AppFixture : IDisposable
    {
        public Servidor Servidor { get; }
        public Phone Phone { get; }
        /// <summary>What the phone showed when the app opened.</summary>
        public string Abertura { get; }

        public AppFixture()
        {
            var home = Directory.CreateTempSubdirectory("seguroapp-app").FullName;
            Environment.SetEnvironmentVariable("HOME", home);
            Servidor = Server.Start("http://127.0.0.1:0");
            Environment.SetEnvironmentVariable("SEGUROAPP_API_URL", Servidor.BaseAddress);
            Phone = Phone.Start(out var abertura);
            Abertura = abertura;
        }

        /// <summary>
        /// Closes what a test left open (modal pages, pushed pages) and returns the screen, Home.
        /// </summary>
        public string VoltarParaHome()
        {
            return Phone.Run(() =>
            {
                var navegacao = Application.Current.MainPage.Navigation;
                while (navegacao.ModalStack.Count > 0)
                    navegacao.PopModalAsync(false);
                navegacao.PopToRootAsync(false);
            });
        }

        /// <summary>Posts o as JSON to the backend's /api/rota, as the app does, and reads the answer.</summary>
        public T Post<T>(string rota, object o)
        {
            using (var http = new HttpClient { BaseAddress = new Uri(Servidor.BaseAddress) })
            {
                var r = http.PostAsync("/api/" + rota, new StringContent(JsonConvert.SerializeObject(o), Encoding.UTF8, "application/json")).Result;
                r.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<T>(r.Content.ReadAsStringAsync().Result);
            }
        }

        /// <summary>
        /// Sends a car profile for the insured nome to the backend's API as the app does; when
        /// cotada, its quotes are computed by the backend's engine into its memory, ready.
        /// </summary>
        public PerfilChave Semear(string nome, bool cotada = true)
        {
            var memoria = Servidor.Memoria;
            var p = Post<PerfilChave>("Perfil", new { Status = Status.Iniciado, TipoVeiculo = TipoVeiculo.Carro });
            Post<object>("VeiculoSegurado", new { PerfilId = p.Id, p.Chave, Placa = "ABC-1D23", AnoModelo = 2022, AnoFabricacao = 2022, CodigoFipe = "001490-0",
                Veiculo = new { CodigoFipe = "001490-0", Modelo = "ARGO", Versao = "DRIVE 1.0 FLEX 6V 5P", TipoVeiculo = TipoVeiculo.Carro, Fabricante = new { Nome = "FIAT" } } });
            Post<object>("Segurado", new { PerfilId = p.Id, p.Chave, Nome = nome, CpfCnpj = "529.982.247-25", CepResidencia = "01310-100", Celular = "(11) 98765-4321",
                DataNascimento = new DateTime(1985, 3, 10), IdadePrimeiraHabilitacao = 18 });
            Post<object>("Seguro", new { PerfilId = p.Id, p.Chave, TipoSeguro = new { Key = "0", Value = "Seguro novo" } });
            if (cotada)
            {
                lock (memoria)
                {
                    var perfil = memoria.Perfis[p.Id];
                    memoria.Cotacoes[p.Chave] = Cotador.Calcular(perfil, memoria.Dados, TipoCotacao.CotacaoPadrao);
                    perfil.Status = Status.CotacaoPronta;
                    perfil.PossuiCotacoes = true;
                    perfil.DataValidadeCalculo = memoria.Cotacoes[p.Chave][0].DataExpiracao;
                }
            }
            return p;
        }

        /// <summary>Opens "Minhas cotações" from Home.</summary>
        public string MinhasCotacoes()
        {
            VoltarParaHome();
            return Phone.Do("tap Minhas cotações");
        }

        /// <summary>Taps the first line showing texto inside the card of the insured nome.</summary>
        public string NoCartao(string nome, string texto)
        {
            var cartao = Phone.Find("Segurado: " + nome);
            return Phone.Do("tap " + Phone.Lines.Skip(cartao).First(l => l.Text.Contains(texto)).Number);
        }

        /// <summary>Runs the phone commands with the backend out of reach, as when the network is down; returns the last screen.</summary>
        public string SemServidor(params string[] comandos)
        {
            var url = Environment.GetEnvironmentVariable("SEGUROAPP_API_URL");
            Environment.SetEnvironmentVariable("SEGUROAPP_API_URL", "http://127.0.0.1:1");
            try
            {
                var tela = "";
                foreach (var comando in comandos)
                    tela = Phone.Do(comando);
                return tela;
            }
            finally { Environment.SetEnvironmentVariable("SEGUROAPP_API_URL", url); }
        }

        public void Dispose() => Servidor.Dispose();
    }

    static class CabecaAndroid
    {
        /// <summary>
        /// DependencyService scans the loaded assemblies once, when Forms first starts. Another
        /// fixture may start Forms before the app is opened, so the Android head (whose services,
        /// e.g. ITrackingUser, are [assembly: Dependency]) is loaded with the tests.
        /// </summary>
        [ModuleInitializer]
        internal static void Carregar() => RuntimeHelpers.RunClassConstructor(typeof(MainActivity).TypeHandle);
    }

    [CollectionDefinition("App", DisableParallelization = true)]
    public class AppCollection : ICollectionFixture<AppFixture> { }
}
