// Stand-in for the broker's quotation engine (part of the backend stand-in, stubs/PerfilApi): it
// prices a stored profile per insurer with a plain premium rule. The profile is read through 001's
// PerfilCotacaoTranslate (vehicle, insured/driver, insurance, questionnaire, custom cover), the
// vehicle value comes from the FIPE table in dados.json, and each insurer's factor, instalments and
// payment methods from the same file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PerfilApi.Domain.Cotador.Translates;
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Entities.Enums;
using CoberturaCotador = PerfilApi.Domain.Cotador.Seguro.Cobertura;
using Cotacao = PerfilApi.Domain.Model.Cotacao;

namespace PerfilApi
{
    public static class Cotador
    {
        /// <summary>
        /// One quote per insurer and cover: the default cover and the reduced-franchise default, or
        /// the profile's custom cover. A flash offer is that insurer's default cover at the flash
        /// commission, valid until the offer's deadline. Throws when the vehicle has no FIPE value or
        /// no driver is known.
        /// </summary>
        public static List<Cotacao> Calcular(Perfil perfil, Dados dados, TipoCotacao tipo, OfertaRelampago oferta = null)
        {
            var veiculo = PerfilCotacaoTranslate.ToVeiculo(perfil, perfil.VeiculoSegurado?.Veiculo);
            var codigoFipe = veiculo.CodigoFipe ?? perfil.VeiculoSegurado?.CodigoFipe;
            var anos = dados.Veiculos.FirstOrDefault(v => v.CodigoFipe == codigoFipe)?.Anos;
            var ano = anos?.OrderBy(a => Math.Abs(a.Ano - (perfil.VeiculoSegurado?.AnoModelo ?? 0))).FirstOrDefault();
            if (ano == null)
                throw new InvalidOperationException($"Veículo sem valor na tabela FIPE ({codigoFipe}).");

            if (perfil.CondutorPrincipal == null && perfil.Segurado == null)
                throw new InvalidOperationException("Perfil sem segurado nem condutor principal.");
            // The main driver's dates when there is one, otherwise the insured's.
            DateTime nascimento, dataHabilitacao;
            if (perfil.CondutorPrincipal != null)
            {
                var condutor = PerfilCotacaoTranslate.ToCondutorPrincipal(perfil);
                nascimento = condutor.DataNascimento;
                dataHabilitacao = condutor.DataHabilitacao;
            }
            else
            {
                var segurado = PerfilCotacaoTranslate.ToSegurado(perfil, perfil.Chave);
                nascimento = segurado.DataNascimento;
                dataHabilitacao = segurado.DataHabilitacao;
            }
            var seguro = PerfilCotacaoTranslate.ToSeguro(perfil, perfil.CoberturaCustomizada, oferta != null);
            var questionario = PerfilCotacaoTranslate.ToQuestionario(perfil);

            var coberturas = new List<(CoberturaCotador Cobertura, TipoCotacao Tipo)>();
            if (tipo == TipoCotacao.CotacaoCustomizada && perfil.CoberturaCustomizada != null)
                coberturas.Add((PerfilCotacaoTranslate.ToCoberturaCustom(perfil.CoberturaCustomizada), TipoCotacao.CotacaoCustomizada));
            else if (oferta != null)
                coberturas.Add((new CoberturaCotador().GetCoberturaDefault(), TipoCotacao.OfertaRelampago));
            else
            {
                coberturas.Add((new CoberturaCotador().GetCoberturaDefault(), tipo));
                coberturas.Add((new CoberturaCotador().GetCoberturaDefaultReduzida(), tipo == TipoCotacao.CotacaoPadraoRecalculo ? tipo : TipoCotacao.CotacaoPadraoFranquiaReduzida));
            }

            // The premium before insurer factor and commission: a rate of the vehicle value for the
            // vehicle type, then the risk factors read from the translated profile.
            decimal valorVeiculo = ano.Valor;
            decimal taxa = dados.TaxaPorTipoVeiculo.TryGetValue(((int)perfil.TipoVeiculo).ToString(), out var t) ? t : 0.04m;
            var vigencia = seguro.VigenciaInicial;
            int idade = Anos(nascimento, vigencia);
            int habilitacao = Anos(dataHabilitacao, vigencia);
            decimal fatorRisco = 1m;
            fatorRisco *= idade < 25 ? 1.35m : idade < 30 ? 1.15m : idade >= 60 ? 1.10m : 1m;
            fatorRisco *= habilitacao < 2 ? 1.20m : 1m;
            int.TryParse(seguro.Bonus, out int bonus);
            fatorRisco *= 1m - 0.04m * Math.Min(bonus, 10);
            int.TryParse(seguro.Sinistros, out int sinistros);
            fatorRisco *= 1m + 0.15m * sinistros;
            fatorRisco *= questionario.GaragemResidencia == "0" ? 1.10m : 1m;
            fatorRisco *= questionario.UsoVeiculo == "2" || questionario.UsoVeiculo == "3" ? 1.40m : 1m;
            fatorRisco *= questionario.QuilometragemMensal == "100" ? 0.95m : questionario.QuilometragemMensal == "1000" ? 1.08m : 1m;
            fatorRisco *= veiculo.Rastreador == "1" ? 0.92m : 1m;
            fatorRisco *= veiculo.Antifurto == "1" ? 0.96m : 1m;
            fatorRisco *= veiculo.KitGas == "1" ? 1.05m : 1m;

            var dataExpiracao = oferta?.DataExpiracaoOferta ?? DateTime.UtcNow.AddDays(dados.ValidadeCotacaoDias);
            var cotacoes = new List<Cotacao>();
            foreach (var seguradora in dados.Seguradoras.Where(s => oferta == null || s.Id == ((int)oferta.SeguradoraEnum).ToString()))
            {
                foreach (var (cobertura, tipoCotacao) in coberturas)
                {
                    bool reduzida = cobertura.TipoFranquia == "1";
                    decimal premio = valorVeiculo * taxa * fatorRisco * (cobertura.FatorAjuste / 100m);
                    premio += Math.Max(0, cobertura.DanosMateriais - 50000) / 10000m * 12m
                            + Math.Max(0, cobertura.DanosCorporais - 50000) / 10000m * 10m
                            + cobertura.DanosMorais / 10000m * 8m
                            + cobertura.MorteInvalidez / 10000m * 6m;
                    premio += Chave(cobertura.CarroReserva) * 120m + Chave(cobertura.Vidros) * 90m + Chave(cobertura.Assistencia) * 25m;
                    premio *= reduzida ? 1.12m : 1m;
                    premio *= seguradora.Fator * (1m + seguro.Comissao / 100m) * 1.0738m;
                    premio = Math.Round(premio, 2);
                    decimal franquia = Math.Round(valorVeiculo * (reduzida ? 0.025m : 0.05m) * seguradora.Fator, 2);

                    var parcelas = Parcelas(premio, 10, seguradora.ParcelasSemJuros);
                    bool renovacaoNaSeguradora = perfil.Seguro?.TipoSeguro?.Key == "1" && perfil.SeguroRenovacao?.SeguradoraId?.Key == seguradora.Id;
                    cotacoes.Add(new Cotacao
                    {
                        Id = $"{perfil.Chave}-{seguradora.Id}-{(int)tipoCotacao}-{cobertura.TipoFranquia}",
                        Chave = perfil.Chave.ToString(),
                        PerfilId = perfil.Id,
                        Seguradora = seguradora.Nome,
                        NomeSeguradora = seguradora.Nome,
                        IdSeguradora = seguradora.Id,
                        LogoSeguradora = seguradora.Logo,
                        NomeSeguradoraRelacaoBanco = seguradora.RelacaoBanco,
                        Preco = $"1x {Reais(premio)} {seguradora.ParcelasSemJuros}x {Reais(parcelas[seguradora.ParcelasSemJuros])}",
                        ValorAVista = Reais(premio),
                        ValorAhVistaConvertido = premio,
                        Franquia = reduzida ? $"{Reais(franquia)} Reduzida" : Reais(franquia),
                        FranquiaReduzida = reduzida,
                        Cobertura = $"{cobertura.FatorAjuste}% FIPE ({Reais(valorVeiculo)})",
                        DanosMateriais = Reais(cobertura.DanosMateriais),
                        DanosCorporais = Reais(cobertura.DanosCorporais),
                        DanosMorais = Reais(cobertura.DanosMorais),
                        MorteInvalidez = Reais(cobertura.MorteInvalidez),
                        Vidros = dados.Opcao("Vidros", cobertura.Vidros),
                        CarroReserva = dados.Opcao("CarroReserva", cobertura.CarroReserva),
                        EhCarroReserva = Chave(cobertura.CarroReserva) > 0,
                        Assistencia = dados.Opcao("Assistencia", cobertura.Assistencia),
                        TipoPlano = reduzida ? TipoPlano.Completo : TipoPlano.Intermediario,
                        TipoCotacao = tipoCotacao,
                        DataExpiracao = dataExpiracao,
                        FormasPagamentoPadrao = seguradora.FormasPagamento.ToDictionary(f => f, f => dados.FormasPagamento[f.ToString()]),
                        ParcelasCartaoDeCredito = seguradora.FormasPagamento.Contains(1) ? parcelas : null,
                        ParcelasBoleto = seguradora.FormasPagamento.Contains(2) ? Parcelas(premio, 4, 4) : null,
                        ParcelasDebito = seguradora.FormasPagamento.Contains(3) ? parcelas : null,
                        ParcelasCartaoPorto = seguradora.FormasPagamento.Contains(4) ? Parcelas(premio, 10, 10) : null,
                        NumeroParcelaSemJurosCartaoDeCredito = seguradora.ParcelasSemJuros,
                        NumeroParcelaSemJurosDebitoEmConta = seguradora.ParcelasSemJuros,
                        NumeroParcelaSemJurosBoleto = 4,
                        NumeroParcelaSemJurosCartaoPorto = 10,
                        EhCredito = seguradora.FormasPagamento.Contains(1),
                        EhBoleto = seguradora.FormasPagamento.Contains(2),
                        EhDebito = seguradora.FormasPagamento.Contains(3),
                        EhCartaoPorto = seguradora.FormasPagamento.Contains(4),
                        EnviarApoliceSeguradoraAtual = renovacaoNaSeguradora
                    });
                }
            }

            // Ordem ranks the quotes by price; the app sorts on it as text, hence the padding.
            int ordem = 1;
            foreach (var c in cotacoes.OrderBy(c => c.ValorAhVistaConvertido))
                c.Ordem = (ordem++).ToString("D2");
            return cotacoes;
        }

        /// <summary>
        /// Instalment n is the premium over n, with 1.99% per instalment beyond the interest-free ones.
        /// </summary>
        static IDictionary<int, decimal> Parcelas(decimal premio, int maximo, int semJuros)
        {
            return Enumerable.Range(1, maximo).ToDictionary(n => n,
                n => Math.Round(premio * (1m + 0.0199m * Math.Max(0, n - semJuros)) / n, 2));
        }

        static int Chave(string key) => int.TryParse(key, out int n) ? n : 0;

        static int Anos(DateTime de, DateTime ate)
        {
            int anos = ate.Year - de.Year;
            return de.Date > ate.Date.AddYears(-anos) ? anos - 1 : anos;
        }

        /// <summary>
        /// "R$ 1.234,56", written out by hand so the result does not depend on the machine's cultures.
        /// </summary>
        public static string Reais(decimal valor)
        {
            return "R$ " + valor.ToString("#,##0.00", CultureInfo.InvariantCulture).Replace(",", "_").Replace(".", ",").Replace("_", ".");
        }
    }
}
