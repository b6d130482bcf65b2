// Stand-in for the broker's backend that the app calls (the perfil, veiculoapi, admin-api, metricas
// and fale-conosco hosts): one ASP.NET Core server on 127.0.0.1 that routes by
// path only, keeps in memory what it is sent and answers from it. The vehicle catalog, option lists,
// insurers, banks and coupons come from dados.json. Quotes are computed by Cotador and their
// progress is pushed on the SignalR hub at /api ("newMessage"). Sign-in codes are written to the
// console instead of being sent by e-mail or SMS.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using PerfilApi.Domain.DTO;
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Entities.Enums;
using Cotacao = PerfilApi.Domain.Model.Cotacao;
using CotacaoStatusMessage = PerfilApi.Domain.Model.HttpResponses.CotacaoStatusMessage;
using FaleConosco = PerfilApi.Domain.Model.FaleConosco;
using PerfilChave = PerfilApi.Domain.Model.PerfilChave;

namespace PerfilApi
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Server.Criar(args, null).Run();
        }
    }

    /// <summary>
    /// A running server: its bound base address (e.g. "http://127.0.0.1:41234") and what it holds.
    /// </summary>
    public sealed class Servidor : IDisposable
    {
        readonly WebApplication app;
        internal Servidor(WebApplication app) { this.app = app; }

        public string BaseAddress => app.Urls.First();
        public Memoria Memoria => app.Services.GetRequiredService<Memoria>();

        public void Dispose()
        {
            app.StopAsync().GetAwaiter().GetResult();
            app.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }
    }

    public static class Server
    {
        /// <summary>Pause between two pushed quote steps.</summary>
        const int PausaEntreEtapas = 300;

        static readonly JsonSerializerSettings Json = new JsonSerializerSettings { ContractResolver = new SomenteGravaveis() };

        /// <summary>
        /// Starts the server in this process, e.g. on "http://127.0.0.1:0" for a free port.
        /// </summary>
        public static Servidor Start(string url)
        {
            var app = Criar(new string[0], url);
            app.StartAsync().GetAwaiter().GetResult();
            return new Servidor(app);
        }

        /// <summary>
        /// The address is url, else --urls or ASPNETCORE_URLS, else http://127.0.0.1:5080.
        /// </summary>
        public static WebApplication Criar(string[] args, string url)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var urls = url ?? builder.Configuration["urls"];
            builder.WebHost.UseUrls(string.IsNullOrEmpty(urls) ? "http://127.0.0.1:5080" : urls);
            var m = new Memoria(JsonConvert.DeserializeObject<Dados>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "dados.json"))));
            builder.Services.AddSingleton(m);
            builder.Services.AddSignalR().AddJsonProtocol(o => o.PayloadSerializerOptions.PropertyNamingPolicy = null);
            var app = builder.Build();
            var hub = app.Services.GetRequiredService<IHubContext<CotacaoHub>>();
            app.MapHub<CotacaoHub>("/api");

            // Profile and its parts.
            app.MapPost("/api/Perfil", async (HttpRequest r) =>
            {
                var perfil = await Ler<Perfil>(r);
                lock (m)
                {
                    perfil.AtualizaChaves(++m.UltimoId, Guid.NewGuid());
                    perfil.DataModificacao = DateTime.UtcNow;
                    m.Perfis[perfil.Id] = perfil;
                }
                return Resposta(new PerfilChave { Id = perfil.Id, Chave = perfil.Chave });
            });
            Parte<VeiculoSegurado>(app, m, "/api/VeiculoSegurado", x => (x.PerfilId, x.Chave), (p, x) => p.VeiculoSegurado = x);
            Parte<Segurado>(app, m, "/api/Segurado", x => (x.PerfilId, x.Chave), (p, x) => p.Segurado = x);
            Parte<Segurado>(app, m, "/api/PostFormasContato", x => (x.PerfilId, x.Chave), (p, x) => p.Segurado = x);
            Parte<CondutorPrincipal>(app, m, "/api/CondutorPrincipal", x => (x.PerfilId, x.Chave), (p, x) => p.CondutorPrincipal = x);
            Parte<Seguro>(app, m, "/api/Seguro", x => (x.PerfilId, x.Chave), (p, x) => p.Seguro = x);
            Parte<SeguroRenovacao>(app, m, "/api/SeguroRenovacao", x => (x.PerfilId, x.Chave), (p, x) => p.SeguroRenovacao = x);
            Parte<Caminhao>(app, m, "/api/Caminhao", x => (x.PerfilId, x.Chave), (p, x) => p.Caminhao = x);
            Parte<PerfilCupomDesconto>(app, m, "/api/PostPerfilCupomDesconto", x => (x.PerfilId, x.Chave), (p, x) => p.CupomDesconto = x);
            Parte<Cobertura>(app, m, "/api/PostCalculoCustomizado", x => (x.PerfilId, x.Chave), (p, x) =>
            {
                p.CoberturaCustomizada = x;
                Iniciar(m, hub, p, TipoCotacao.CotacaoCustomizada, EtapasCustomizada);
            });

            app.MapGet("/api/GetPerfil", (HttpRequest r) =>
            {
                lock (m) return Resposta(m.Perfil(Long(r, "id"), GuidDe(r, "chave")));
            });
            app.MapGet("/api/GetStatusPerfil", (HttpRequest r) =>
            {
                lock (m)
                {
                    var p = m.Perfil(Long(r, "id"), GuidDe(r, "chave"));
                    return Resposta(p == null ? null : new PerfilStatusDTO
                    {
                        Id = p.Id,
                        Status = p.Status,
                        PossuiCotacoes = p.PossuiCotacoes,
                        CotacaoExpirada = p.PossuiCotacoes && p.DataValidadeCalculo < DateTime.UtcNow,
                        DataModificacao = p.DataModificacao,
                        DataInicioVigencia = p.DataInicioVigencia
                    });
                }
            });
            app.MapGet("/api/GetPerfilByUsuarioId", (HttpRequest r) =>
            {
                lock (m) return Resposta(m.Perfis.Values.Where(p => p.UserId == Long(r, "user-id")).Select(p => new PerfilChave { Id = p.Id, Chave = p.Chave }).ToList());
            });
            app.MapGet("/api/GetUltimosPerfis", () =>
            {
                lock (m) return Resposta(m.Perfis.Values.OrderByDescending(p => p.DataModificacao).Take(10).Select(p => new PerfilChave { Id = p.Id, Chave = p.Chave }).ToList());
            });

            // Quotes (the custom calculation is posted above, with the profile's parts).
            app.MapPost("/api/EnviarCorretor", async (HttpRequest r) =>
            {
                var chave = await Ler<PerfilChave>(r);
                lock (m)
                {
                    var p = chave == null ? null : m.Perfil(chave.Id, chave.Chave);
                    if (p == null) return Results.NotFound();
                    Iniciar(m, hub, p, TipoCotacao.CotacaoPadrao, EtapasFormulario);
                }
                return Results.Ok();
            });
            // The app sends its whole local profile; it replaces the stored one under the same Id.
            app.MapPost("/api/PostRecalculo", async (HttpRequest r) =>
            {
                var perfil = await Ler<Perfil>(r);
                lock (m)
                {
                    if (m.Perfis.TryGetValue(perfil.Id, out var atual) && atual.Chave != perfil.Chave) return Results.NotFound();
                    perfil.AtualizaChaves(perfil.Id, perfil.Chave);
                    m.Perfis[perfil.Id] = perfil;
                    m.UltimoId = Math.Max(m.UltimoId, perfil.Id);
                    Iniciar(m, hub, perfil, TipoCotacao.CotacaoPadraoRecalculo, EtapasRecalculo);
                }
                return Results.Ok();
            });
            app.MapGet("/api/GetResultadoCotacao", (HttpRequest r) =>
            {
                lock (m)
                {
                    var chave = GuidDe(r, "chave");
                    if (!m.Cotacoes.TryGetValue(chave, out var cotacoes)) return Results.NotFound();
                    // A flash offer's DataExpiracao is its deadline; it expires with the key's quotes.
                    var validade = m.Perfil(chave)?.DataValidadeCalculo;
                    foreach (var c in cotacoes) c.CotacaoExpirada = (c.TipoCotacao == TipoCotacao.OfertaRelampago ? validade ?? c.DataExpiracao : c.DataExpiracao) < DateTime.UtcNow;
                    return Resposta(cotacoes);
                }
            });
            // The broker's side (the app never calls it): a flash offer from one insurer for a key
            // with quotes is priced and added to its results, in place of that insurer's last offer.
            app.MapPost("/api/OfertaRelampago", async (HttpRequest r) =>
            {
                var oferta = await Ler<OfertaRelampago>(r);
                lock (m)
                {
                    var p = m.Perfil(oferta.Chave);
                    if (p == null || !m.Cotacoes.TryGetValue(oferta.Chave, out var cotacoes)) return Results.NotFound();
                    var novas = Cotador.Calcular(p, m.Dados, TipoCotacao.OfertaRelampago, oferta);
                    cotacoes.RemoveAll(c => novas.Any(n => n.Id == c.Id));
                    cotacoes.AddRange(novas);
                    return Resposta(novas);
                }
            });

            // Options and vehicle catalog.
            app.MapGet("/api/GetConfiguracoes", (HttpRequest r) =>
            {
                string key = r.Query["key"];
                return Resposta(m.Dados.Configuracoes.TryGetValue(key ?? "", out var lista)
                    ? lista.Select(o => new Domain.Model.ChaveValor { Key = o[0], Value = o[1], KeyId = key }).ToList()
                    : new List<Domain.Model.ChaveValor>());
            });
            app.MapGet("/api/Fabricantes", (HttpRequest r) =>
                Resposta(m.Dados.Fabricantes.Where(f => (int)f.TipoVeiculo == Long(r, "tipo-veiculo")).OrderBy(f => f.Ordem).ToList()));
            app.MapGet("/api/Modelos", (HttpRequest r) =>
                Resposta(m.Dados.Veiculos.Where(v => Igual(v.Fabricante, r.Query["fabricante-key"]) && v.TipoVeiculo == Long(r, "tipo-veiculo"))
                    .GroupBy(v => v.Modelo).Select(g => g.First())
                    .Select(v => new Modelo { Code = v.CodigoModelo, CodigoFabricante = m.Dados.Fabricante(v)?.Code, Fabricante = v.Fabricante, TipoVeiculo = v.TipoVeiculo, Descricao = v.Modelo })
                    .ToList()));
            app.MapGet("/api/Veiculos", (HttpRequest r) =>
                Resposta(m.Dados.Veiculos.Where(v => Igual(v.Fabricante, r.Query["fabricante-key"]) && v.TipoVeiculo == Long(r, "tipo-veiculo") && Igual(v.Modelo, r.Query["modelo"]))
                    .Select(v => m.Dados.Veiculo(v)).ToList()));
            app.MapGet("/api/GetVeiculoById", (HttpRequest r) =>
                Resposta(m.Dados.Veiculos.Where(v => Igual(v.Fabricante, r.Query["fabricante-key"]) && v.CodigoFipe == r.Query["codigo-fipe"])
                    .Select(v => m.Dados.Veiculo(v)).ToList()));
            app.MapGet("/api/GetDetalheFipe", (HttpRequest r) =>
                Resposta(m.Dados.Veiculos.Where(v => v.CodigoFipe == r.Query["codigoFipe"])
                    .SelectMany(v => v.Anos.Select(a => new VeiculoAno
                    {
                        AnoModelo = a.Ano,
                        CodigoFipe = v.CodigoFipe,
                        Combustivel = a.Combustivel,
                        Valor = Cotador.Reais(a.Valor),
                        RowKey = $"{a.Ano} {a.Combustivel}"
                    })).ToList()));

            // Purchase, proposal and policy, renewal, banks and coupons, and the files they refer
            // to.
            app.MapPost("/api/PostDadosCompra", async (HttpRequest r) =>
            {
                var (compra, arquivo) = await LerComArquivo<DadosCompra>(r);
                lock (m)
                {
                    var p = m.Perfil(compra.PerfilId, compra.Chave);
                    if (p == null) return Results.NotFound();
                    if (arquivo != null)
                        compra.UrlDocumentoVeiculo = m.Guardar(r, $"documento-veiculo-{p.Id}", arquivo, "application/octet-stream");
                    if (compra.DataCompra == default) compra.DataCompra = DateTime.UtcNow;
                    compra.DataAtualizacao = DateTime.UtcNow;
                    compra.NumeroProposta = $"{compra.DataCompra:yyyy}{p.Id:D6}";
                    compra.UrlProposta = m.Guardar(r, $"proposta-{p.Id}.txt", Encoding.UTF8.GetBytes(Proposta(p, compra)), "text/plain; charset=utf-8");
                    m.Compras[p.Id] = p.DadosCompra = compra;
                    // The proposal is sent to the insurer at once: the follow-up screen then offers it to sign.
                    p.Status = Status.PROPOSTA_ENVIADA;
                    p.DataModificacao = DateTime.UtcNow;
                }
                return Results.Ok();
            });
            app.MapGet("/api/GetProposta", (HttpRequest r) =>
            {
                lock (m) return Resposta(m.Perfil(Long(r, "perfilId"), GuidDe(r, "chave")) is Perfil p && m.Compras.TryGetValue(p.Id, out var c) ? c : null);
            });
            app.MapGet("/api/GetApolice", (HttpRequest r) =>
            {
                lock (m) return Resposta(m.Perfil(Long(r, "perfilId"), GuidDe(r, "chave")) is Perfil p && m.Apolices.TryGetValue(p.Id, out var a) ? a : null);
            });
            // Signing issues the policy: its number, validity and a document served by this server.
            app.MapPost("/api/PostAssinaturaProposta", async (HttpRequest r) =>
            {
                var assinatura = await Ler<AssinaturaProposta>(r);
                lock (m)
                {
                    var p = m.Perfil(assinatura.Chave);
                    if (p == null || !m.Compras.TryGetValue(p.Id, out var compra)) return Results.NotFound();
                    assinatura.Sequencia = m.Assinaturas.Count(a => a.Chave == p.Chave) + 1;
                    m.Assinaturas.Add(assinatura);
                    var inicio = p.DataInicioVigencia ?? compra.DataCompra.Date;
                    var apolice = new AgendamentoRenovacao
                    {
                        PerfilId = p.Id,
                        Chave = p.Chave,
                        Apolice = "AP" + compra.NumeroProposta,
                        DataFimVigencia = inicio.AddYears(1),
                        MesAnoReferencia = inicio.AddYears(1).ToString("MM/yyyy"),
                        CpfCnpj = p.Segurado?.CpfCnpj,
                        NomeSegurado = p.Segurado?.Nome ?? compra.Nome,
                        CodigoCI = p.SeguroRenovacao?.CodigoCI
                    };
                    apolice.UrlApolice = m.Guardar(r, $"apolice-{p.Id}.txt", Encoding.UTF8.GetBytes(
                        $"APÓLICE DE SEGURO Nº {apolice.Apolice}\nProposta: {compra.NumeroProposta}, assinada em {assinatura.DataAceite:dd/MM/yyyy HH:mm} (UTC)\n" +
                        $"Segurado: {apolice.NomeSegurado} - CPF/CNPJ {apolice.CpfCnpj}\nSeguradora: {compra.Seguradora}\n" +
                        $"Vigência: {inicio:dd/MM/yyyy} a {apolice.DataFimVigencia:dd/MM/yyyy}\nPrêmio: {compra.Preco}\n"), "text/plain; charset=utf-8");
                    m.Apolices[p.Id] = p.AgendamentoRenovacao = apolice;
                    p.Status = Status.APOLICE_EMITIDA;
                    p.DataModificacao = DateTime.UtcNow;
                }
                return Results.Ok();
            });
            app.MapPost("/api/PostRecusaProposta", async (HttpRequest r) =>
            {
                var recusa = await Ler<AssinaturaProposta>(r);
                lock (m)
                {
                    var p = m.Perfil(recusa.Chave);
                    if (p == null || !m.Compras.ContainsKey(p.Id)) return Results.NotFound();
                    recusa.Sequencia = m.Assinaturas.Count(a => a.Chave == p.Chave) + 1;
                    m.Assinaturas.Add(recusa);
                    p.Status = Status.NaoVendido;
                    p.DataModificacao = DateTime.UtcNow;
                }
                return Results.Ok();
            });
            // The current policy for a renewal: it fills the profile's renewal data and marks the
            // current insurer's quotes as having it.
            app.MapPost("/api/PostDadosRenovacao", async (HttpRequest r) =>
            {
                var (renovacao, arquivo) = await LerComArquivo<DadosRenovacao>(r);
                lock (m)
                {
                    var p = m.Perfil(renovacao.PerfilId, renovacao.Chave);
                    if (p == null) return Results.NotFound();
                    if (arquivo != null)
                        renovacao.UrlApoliceVeiculo = m.Guardar(r, $"apolice-atual-{p.Id}", arquivo, "application/octet-stream");
                    m.Renovacoes[p.Id] = renovacao;
                    if (p.SeguroRenovacao != null)
                    {
                        p.SeguroRenovacao.Apolice = renovacao.NumeroApolice ?? p.SeguroRenovacao.Apolice;
                        p.SeguroRenovacao.CodigoCI = renovacao.CodigoCI ?? p.SeguroRenovacao.CodigoCI;
                    }
                    if (m.Cotacoes.TryGetValue(p.Chave, out var cotacoes))
                        foreach (var c in cotacoes.Where(c => c.EnviarApoliceSeguradoraAtual)) c.ApoliceEnviada = true;
                }
                return Results.Ok();
            });
            app.MapGet("/arquivos/{nome}", (string nome) =>
            {
                lock (m) return m.Arquivos.TryGetValue(nome, out var a) ? Results.Bytes(a.Conteudo, a.Tipo) : Results.NotFound();
            });
            app.MapGet("/api/GetBancosSeguradora", (HttpRequest r) =>
                Resposta(m.Dados.BancosSeguradora.Where(b => Igual(b.Seguradora, r.Query["codigoBanco"])).ToList()));
            // A coupon is in use once a profile has been linked to it.
            app.MapGet("/api/GetCupom", (HttpRequest r) =>
            {
                lock (m) return Resposta(m.Dados.Cupons.Where(c => Igual(c.Codigo, r.Query["codigo"])).Select(c => new CupomDesconto
                {
                    Codigo = c.Codigo,
                    Parceiro = c.Parceiro,
                    DataCriacao = c.DataCriacao,
                    DataValidade = c.DataValidade,
                    Ativo = c.Ativo && c.DataValidade > DateTime.UtcNow,
                    DataUso = m.Perfis.Values.Where(p => Igual(p.CupomDesconto?.Codigo, c.Codigo)).Select(p => (DateTime?)p.CupomDesconto.DataVinculo).Min()
                }).ToList());
            });

            // Users and sign-in codes.
            app.MapPost("/api/PostUsuario", async (HttpRequest r) =>
            {
                var u = await Ler<Usuario>(r);
                lock (m) return Resposta(Copia(m.Usuario(u)));
            });
            app.MapPost("/api/PostUsuarioCodigoEmail", async (HttpRequest r) =>
            {
                var u = await Ler<Usuario>(r);
                lock (m)
                {
                    var usuario = m.Usuario(u);
                    usuario.CodigoEmail = Random.Shared.Next(10000, 100000);
                    usuario.DataExpiracaoCodigoEmail = DateTime.UtcNow.AddMinutes(15);
                    Console.WriteLine($"Código de acesso por e-mail para {usuario.Email}: {usuario.CodigoEmail}");
                }
                return Results.Ok();
            });
            app.MapPost("/api/PostUsuarioCodigoTelefone", async (HttpRequest r) =>
            {
                var u = await Ler<Usuario>(r);
                lock (m)
                {
                    var usuario = m.Usuario(u);
                    usuario.CodigoTelefone = Random.Shared.Next(10000, 100000);
                    usuario.DataExpiracaoCodigoTelefone = DateTime.UtcNow.AddMinutes(15);
                    Console.WriteLine($"Código de acesso por SMS para {usuario.Telefone}: {usuario.CodigoTelefone}");
                }
                return Results.Ok();
            });
            // A code is good once, until it expires.
            app.MapGet("/api/GetUsuarioCodigoEmail", (HttpRequest r) =>
            {
                lock (m)
                {
                    var u = m.Usuarios.FirstOrDefault(x => Igual(x.Email, r.Query["email"]) && x.CodigoEmail?.ToString() == r.Query["codigo"] && x.DataExpiracaoCodigoEmail > DateTime.UtcNow);
                    if (u != null) u.CodigoEmail = null;
                    return Resposta(Copia(u));
                }
            });
            app.MapGet("/api/GetUsuarioCodigoTelefone", (HttpRequest r) =>
            {
                lock (m)
                {
                    var u = m.Usuarios.FirstOrDefault(x => x.Telefone == r.Query["telefone"] && x.CodigoTelefone?.ToString() == r.Query["codigo"] && x.DataExpiracaoCodigoTelefone > DateTime.UtcNow);
                    if (u != null) u.CodigoTelefone = null;
                    return Resposta(Copia(u));
                }
            });
            Parte<Perfil>(app, m, "/api/PostUsuarioPerfil", x => (x.Id, x.Chave), (p, x) => p.UserId = x.UserId);

            // What is only recorded.
            app.MapPost("/api/PostTagWorkItem", (HttpRequest r) => m.Registrar("tag", $"Id={r.Query["Id"]} chave={r.Query["chave"]} tag={r.Query["tag"]}"));
            app.MapPost("/api/PostComentarioWorkItem", (HttpRequest r) => m.Registrar("comentario", $"Id={r.Query["Id"]} chave={r.Query["chave"]} comentario={r.Query["comentario"]}"));
            app.MapPost("/api/PostConversao", async (HttpRequest r) => m.Registrar("conversao", await Texto(r)));
            app.MapPost("/api/CriaAtendimentoUsuario", async (HttpRequest r) => m.Registrar("atendimento", await Texto(r), true));
            app.MapPost("/api/PostErrorAndroid", async (HttpRequest r) => m.Registrar("erro-android", await Texto(r), true));
            app.MapPost("/api/PostErrorIOS", async (HttpRequest r) => m.Registrar("erro-ios", await Texto(r), true));
            app.MapPost("/fale-conosco", async (HttpRequest r) =>
            {
                var mensagem = await Ler<FaleConosco>(r);
                lock (m) mensagem.Id = m.Registros.Count(x => x.Tipo == "fale-conosco") + 1;
                if (mensagem.DataPreenchimento == default) mensagem.DataPreenchimento = DateTime.UtcNow;
                return m.Registrar("fale-conosco", JsonConvert.SerializeObject(mensagem, Json), true);
            });
            return app;
        }

        static readonly (Status, string)[] EtapasFormulario =
        {
            (Status.Comecando, "Recebemos seu perfil, começando a cotação."),
            (Status.ComecandoCotacoes, "Enviando seu perfil para as seguradoras."),
            (Status.ProcessandoCotacoes, "Calculando nas seguradoras."),
            (Status.ProcessandoCotacoesEmp, "Calculando nas seguradoras parceiras."),
            (Status.FinalizandoCotacoes, "Organizando os resultados."),
            (Status.FinalizandoCotacoesEmp, "Conferindo os resultados."),
            (Status.Finalizada, "Sua cotação está pronta!")
        };

        static readonly (Status, string)[] EtapasRecalculo =
        {
            (Status.Criando, "Criando sua nova cotação."),
            (Status.SolicitarViaSusep, "Consultando seu histórico de seguros."),
            (Status.Cotando, "Cotando nas seguradoras."),
            (Status.CriandoRelatorios, "Criando os relatórios."),
            (Status.RecuperandoResultados, "Recuperando os resultados."),
            (Status.Finalizando, "Finalizando."),
            (Status.Finalizado, "Sua cotação está pronta!")
        };

        static readonly (Status, string)[] EtapasCustomizada =
        {
            (Status.PopulandoCotacaoCustomizada, "Preparando sua cobertura."),
            (Status.SalvandoCotacaoCustomizada, "Salvando sua cobertura."),
            (Status.ConsultandoCotacaoCustomizada, "Consultando as seguradoras."),
            (Status.ObtendoExcelCustomizada, "Obtendo os valores."),
            (Status.CotacaoClienteCompleta, "Cotação calculada."),
            (Status.DownloadCotacaoCompleta, "Resultados recebidos."),
            (Status.Processado, "Sua cotação está pronta!")
        };

        /// <summary>
        /// Marks the profile as quoting and runs the steps in the background (called under the lock).
        /// </summary>
        static void Iniciar(Memoria m, IHubContext<CotacaoHub> hub, Perfil p, TipoCotacao tipo, (Status, string)[] etapas)
        {
            p.Status = Status.InProgress;
            p.DataModificacao = DateTime.UtcNow;
            var (id, chave) = (p.Id, p.Chave);
            _ = Task.Run(() => Cotar(m, hub, id, chave, tipo, etapas));
        }

        /// <summary>
        /// The app joins the hub only after its request is answered, so the steps wait (up to 10 s)
        /// for a connected client. The quotes are computed before the last step is pushed, so the
        /// app finds them when that step ends its wait; a failure pushes Erro with the reason.
        /// </summary>
        static async Task Cotar(Memoria m, IHubContext<CotacaoHub> hub, long id, Guid chave, TipoCotacao tipo, (Status, string)[] etapas)
        {
            try
            {
                for (int espera = 0; Volatile.Read(ref m.Conectados) == 0 && espera < 100; espera++)
                    await Task.Delay(100);
                await Task.Delay(PausaEntreEtapas);
                for (int i = 0; i < etapas.Length; i++)
                {
                    if (i == etapas.Length - 1)
                    {
                        try
                        {
                            lock (m)
                            {
                                var p = m.Perfis[id];
                                m.Cotacoes[chave] = Cotador.Calcular(p, m.Dados, tipo);
                                p.Status = Status.CotacaoPronta;
                                p.PossuiCotacoes = true;
                                p.CotacaoExpirada = false;
                                p.DataValidadeCalculo = m.Cotacoes[chave].First().DataExpiracao;
                                p.DataModificacao = DateTime.UtcNow;
                            }
                        }
                        catch (Exception e)
                        {
                            lock (m) m.Perfis[id].Status = Status.Erro;
                            Console.WriteLine($"Cotação {chave} falhou: {e.Message}");
                            await hub.Clients.All.SendAsync("newMessage", new CotacaoStatusMessage { Chave = chave, Status = Status.Erro, StatusMessage = "Não foi possível calcular sua cotação: " + e.Message });
                            return;
                        }
                    }
                    await hub.Clients.All.SendAsync("newMessage", new CotacaoStatusMessage { Chave = chave, Status = etapas[i].Item1, StatusMessage = etapas[i].Item2 });
                    await Task.Delay(PausaEntreEtapas);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine($"Cotação {chave} interrompida: {e.Message}");
            }
        }

        static string Proposta(Perfil p, DadosCompra c)
        {
            return $"PROPOSTA DE SEGURO Nº {c.NumeroProposta}\n" +
                   $"Data: {c.DataCompra:dd/MM/yyyy}\nSeguradora: {c.Seguradora}\n" +
                   $"Proponente: {c.Nome ?? p.Segurado?.Nome} - CPF/CNPJ {p.Segurado?.CpfCnpj} - {c.TipoDocumento} {c.Documento} {c.OrgaoExpedidor}\n" +
                   $"Veículo: {p.VeiculoSegurado?.Veiculo?.Descricao} {p.VeiculoSegurado?.AnoFabricacao}/{p.VeiculoSegurado?.AnoModelo} - placa {c.Placa ?? p.VeiculoSegurado?.Placa} - chassi {c.Chassi ?? p.VeiculoSegurado?.Chassi} - renavam {c.Renavam}\n" +
                   $"Cobertura: {c.Cobertura}; franquia {c.Franquia}; assistência {c.Assistencia}; carro reserva {c.CarroReserva}; vidros {c.Vidros}\n" +
                   $"Danos materiais {c.DanosMateriais}; danos corporais {c.DanosCorporais}; danos morais {c.DanosMorais}\n" +
                   $"Prêmio: {c.Preco}; pagamento: {c.FormaPagamento} em {c.Parcela}x\n" +
                   $"Endereço de cobrança: CEP {c.CEP}, nº {c.NumeroEndereco}\n";
        }

        /// <summary>
        /// A part of a profile: attached to the profile its PerfilId and Chave name, 404 when there is none.
        /// </summary>
        static void Parte<T>(WebApplication app, Memoria m, string rota, Func<T, (long, Guid)> chave, Action<Perfil, T> anexar)
        {
            app.MapPost(rota, async (HttpRequest r) =>
            {
                var parte = await Ler<T>(r);
                lock (m)
                {
                    var (id, guid) = chave(parte);
                    var p = m.Perfil(id, guid);
                    if (p == null) return Results.NotFound();
                    anexar(p, parte);
                    p.DataModificacao = DateTime.UtcNow;
                }
                return Results.Ok();
            });
        }

        static async Task<string> Texto(HttpRequest r)
        {
            using (var leitor = new StreamReader(r.Body)) return await leitor.ReadToEndAsync();
        }

        static async Task<T> Ler<T>(HttpRequest r) => JsonConvert.DeserializeObject<T>(await Texto(r), Json);

        /// <summary>
        /// A record with an optional file: multipart with the part "dados" (its JSON) and the file
        /// part "arquivo", or the record's JSON alone.
        /// </summary>
        static async Task<(T, byte[])> LerComArquivo<T>(HttpRequest r)
        {
            if (!r.HasFormContentType) return (await Ler<T>(r), null);
            var form = await r.ReadFormAsync();
            byte[] arquivo = null;
            if (form.Files["arquivo"] is IFormFile f)
            {
                using (var ms = new MemoryStream())
                {
                    await f.CopyToAsync(ms);
                    arquivo = ms.ToArray();
                }
            }
            return (JsonConvert.DeserializeObject<T>(form["dados"], Json), arquivo);
        }

        /// <summary>The object as JSON, or 404 when there is none.</summary>
        static IResult Resposta(object o) => o == null ? Results.NotFound() : Results.Content(JsonConvert.SerializeObject(o, Json), "application/json");

        static long Long(HttpRequest r, string nome) => long.TryParse(r.Query[nome], out long n) ? n : 0;

        static Guid GuidDe(HttpRequest r, string nome) => Guid.TryParse(r.Query[nome], out Guid g) ? g : Guid.Empty;

        static bool Igual(string a, string b) => a != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        /// <summary>The user as answered to the app: without its pending codes.</summary>
        static Usuario Copia(Usuario u) => u == null ? null : new Usuario { Id = u.Id, Nome = u.Nome, Email = u.Email, Telefone = u.Telefone };

        /// <summary>
        /// Computed, read-only members (Perfil.EhRenovacao and the like) are not written: the app
        /// cannot read them back, and some throw on a partly filled profile.
        /// </summary>
        class SomenteGravaveis : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var propriedade = base.CreateProperty(member, memberSerialization);
                if (!propriedade.Writable) propriedade.ShouldSerialize = _ => false;
                return propriedade;
            }
        }
    }

    /// <summary>
    /// The live quote channel; it only counts who is connected, so a quote waits for its listener.
    /// </summary>
    public class CotacaoHub : Hub
    {
        readonly Memoria m;
        public CotacaoHub(Memoria m) { this.m = m; }

        public override Task OnConnectedAsync()
        {
            Interlocked.Increment(ref m.Conectados);
            return base.OnConnectedAsync();
        }

        public override Task OnDisconnectedAsync(Exception exception)
        {
            Interlocked.Decrement(ref m.Conectados);
            return base.OnDisconnectedAsync(exception);
        }
    }

    /// <summary>
    /// Everything the server was sent. Lock on it to read or change.
    /// </summary>
    public class Memoria
    {
        public Memoria(Dados dados) { Dados = dados; }

        public readonly Dados Dados;
        public readonly Dictionary<long, Perfil> Perfis = new Dictionary<long, Perfil>();
        public readonly Dictionary<Guid, List<Cotacao>> Cotacoes = new Dictionary<Guid, List<Cotacao>>();
        public readonly Dictionary<long, DadosCompra> Compras = new Dictionary<long, DadosCompra>();
        public readonly Dictionary<long, AgendamentoRenovacao> Apolices = new Dictionary<long, AgendamentoRenovacao>();
        public readonly Dictionary<long, DadosRenovacao> Renovacoes = new Dictionary<long, DadosRenovacao>();
        public readonly List<AssinaturaProposta> Assinaturas = new List<AssinaturaProposta>();
        public readonly List<Usuario> Usuarios = new List<Usuario>();
        public readonly Dictionary<string, (byte[] Conteudo, string Tipo)> Arquivos = new Dictionary<string, (byte[], string)>();
        public readonly List<Registro> Registros = new List<Registro>();
        public long UltimoId;
        public int Conectados;

        public Perfil Perfil(long id, Guid chave) => Perfis.TryGetValue(id, out var p) && p.Chave == chave ? p : null;

        public Perfil Perfil(Guid chave) => Perfis.Values.FirstOrDefault(p => p.Chave == chave);

        /// <summary>
        /// The stored user with the sent Id, e-mail or phone, updated with what was sent; a new one otherwise.
        /// </summary>
        public Usuario Usuario(Usuario u)
        {
            var usuario = Usuarios.FirstOrDefault(x => (u.Id != 0 && x.Id == u.Id)
                || (!string.IsNullOrEmpty(u.Email) && string.Equals(x.Email, u.Email, StringComparison.OrdinalIgnoreCase))
                || (!string.IsNullOrEmpty(u.Telefone) && x.Telefone == u.Telefone));
            if (usuario == null)
            {
                usuario = new Usuario { Id = Usuarios.Count + 1 };
                Usuarios.Add(usuario);
            }
            usuario.Nome = u.Nome ?? usuario.Nome;
            usuario.Email = u.Email ?? usuario.Email;
            usuario.Telefone = u.Telefone ?? usuario.Telefone;
            return usuario;
        }

        /// <summary>Keeps a file and returns the URL on this server that serves it.</summary>
        public string Guardar(HttpRequest r, string nome, byte[] conteudo, string tipo)
        {
            Arquivos[nome] = (conteudo, tipo);
            return $"{r.Scheme}://{r.Host}/arquivos/{nome}";
        }

        public IResult Registrar(string tipo, string dados, bool mostrar = false)
        {
            lock (this) Registros.Add(new Registro { Tipo = tipo, Dados = dados, Data = DateTime.UtcNow });
            if (mostrar) Console.WriteLine($"[{tipo}] {dados}");
            return Results.Ok();
        }
    }

    public class Registro
    {
        public string Tipo { get; set; }
        public string Dados { get; set; }
        public DateTime Data { get; set; }
    }

    /// <summary>The contents of dados.json.</summary>
    public class Dados
    {
        public List<Fabricante> Fabricantes { get; set; }
        public List<VeiculoDados> Veiculos { get; set; }
        public Dictionary<string, decimal> TaxaPorTipoVeiculo { get; set; }
        /// <summary>How long a calculated quote stays valid, in days (a fraction for a short run).</summary>
        public double ValidadeCotacaoDias { get; set; }
        public List<SeguradoraDados> Seguradoras { get; set; }
        public Dictionary<string, string> FormasPagamento { get; set; }
        public List<BancoSeguradora> BancosSeguradora { get; set; }
        public List<CupomDesconto> Cupons { get; set; }
        /// <summary>Option lists by key, each option a [Key, Value] pair.</summary>
        public Dictionary<string, List<string[]>> Configuracoes { get; set; }

        /// <summary>The text of an option, or its key when the list lacks it.</summary>
        public string Opcao(string lista, string key) =>
            Configuracoes.TryGetValue(lista, out var opcoes) ? opcoes.FirstOrDefault(o => o[0] == key)?[1] ?? key : key;

        public Fabricante Fabricante(VeiculoDados v) =>
            Fabricantes.FirstOrDefault(f => f.Nome == v.Fabricante && (int)f.TipoVeiculo == v.TipoVeiculo);

        public Veiculo Veiculo(VeiculoDados v) => new Veiculo
        {
            TipoVeiculo = v.TipoVeiculo,
            Fabricante = Fabricante(v),
            CodigoFipe = v.CodigoFipe,
            CodigoModelo = v.CodigoModelo,
            Modelo = v.Modelo,
            Versao = v.Versao
        };
    }

    public class VeiculoDados
    {
        public int TipoVeiculo { get; set; }
        public string Fabricante { get; set; }
        public string CodigoModelo { get; set; }
        public string Modelo { get; set; }
        public string Versao { get; set; }
        public string CodigoFipe { get; set; }
        public List<AnoDados> Anos { get; set; }
    }

    public class AnoDados
    {
        public int Ano { get; set; }
        public string Combustivel { get; set; }
        public decimal Valor { get; set; }
    }

    public class SeguradoraDados
    {
        public string Id { get; set; }
        public string Nome { get; set; }
        public string Logo { get; set; }
        public string RelacaoBanco { get; set; }
        public decimal Fator { get; set; }
        public int ParcelasSemJuros { get; set; }
        public List<int> FormasPagamento { get; set; }
    }
}
