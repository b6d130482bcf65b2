/*
 * Converts a stored Perfil and related entities into the quote models SeguradoCytafen,
 * CondutorAger, Questionario, Caminhao, SeguroCytafen, VeiculoCytafen and Cobertura. The mapping
 * methods mostly read option objects through Key with null-conditional access and substitute fixed
 * codes where a key is missing. ToSeguro, DefinirComissao and ToRenovacaoBuscador each repeat the
 * same standard commission table, so a rate change must be made in all three. The km helpers
 * translate between mileage keys and figures in both directions.
 */
using PerfilApi.Domain.Cotador.Condutor;
using PerfilApi.Domain.Cotador.Segurado;
using PerfilApi.Domain.Cotador.Seguro;
using PerfilApi.Domain.Cotador.Veiculo;
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Entities.Enums;
using PerfilApi.Domain.Validator;
using System;

namespace PerfilApi.Domain.Cotador.Translates
{
    public class PerfilCotacaoTranslate
    {
        /// <summary>
        /// Puts the string form of the nomePesquisaCotador Guid in NomeCompleto.
        /// RelacaoSeguradoCondutor falls back to "0" when there is no relation key. DataHabilitacao
        /// uses the insured person's first-licence age, or the CondutorPrincipal's when that age is
        /// 0, and always adds it to the insured person's raw birth date, which does not pass
        /// through CheckDate. Segurado must be non-null, and so must CondutorPrincipal when that
        /// age is 0.
        /// </summary>
        public static SeguradoCytafen ToSegurado(Perfil perfil, Guid nomePesquisaCotador)
        {
            var result = new SeguradoCytafen
            {
                Cep = perfil.Segurado?.CepResidencia,
                CpfCnpj = perfil.Segurado?.CpfCnpj,
                Email = perfil.Segurado?.Email,
                NomeCompleto = nomePesquisaCotador.ToString(),
                TelefoneCelular = new TelefoneCelular
                {
                    Ddd = perfil.Segurado?.Celular.FindDDD(),
                    Numero = perfil.Segurado?.Celular.FindNumberWithoutDDD()
                },
                Sexo = perfil.Segurado?.Genero?.Key,
                DataNascimento = CheckDate(perfil.Segurado.DataNascimento),
                EstadoCivil = perfil.Segurado?.EstadoCivil?.Key,
                RelacaoSeguradoCondutor = perfil.CondutorPrincipal?.RelacaoSegurado?.Key == null ? "0" : perfil.CondutorPrincipal?.RelacaoSegurado?.Key,
                DataHabilitacao = GetDataHabilitacao(perfil.Segurado.IdadePrimeiraHabilitacao == 0 ?  perfil.CondutorPrincipal.IdadePrimeiraHabilitacao : perfil.Segurado.IdadePrimeiraHabilitacao, perfil.Segurado.DataNascimento)


            };

            return result;
        }

        /// <summary>
        /// Moves the date one day forward when converting it to local time lands on an earlier
        /// calendar day. ToLocalTime treats the Utc and Unspecified kinds as UTC and leaves Local
        /// values unchanged. Example: a UTC midnight with a local zone three hours behind UTC
        /// becomes 21:00 on the previous day, so the input plus one day is returned.
        /// </summary>
        private static DateTime CheckDate(DateTime dataNascimento)
        {
            if (dataNascimento.ToLocalTime().Date < dataNascimento.Date)
            {
                return dataNascimento.AddDays(1);
            }

            return dataNascimento;
        }

        /// <summary>
        /// Reads CondutorPrincipal directly for both dates, so it must be non-null. Only
        /// DataNascimento goes through CheckDate; DataHabilitacao is computed from the unadjusted
        /// birth date.
        /// </summary>
        public static CondutorAger ToCondutorPrincipal(Perfil perfil)
        {
            return new CondutorAger
            {
                CpfCnpj = perfil.CondutorPrincipal?.Cpf,
                DataHabilitacao = GetDataHabilitacao(perfil.CondutorPrincipal.IdadePrimeiraHabilitacao, perfil.CondutorPrincipal.DataNascimento),
                DataNascimento = CheckDate(perfil.CondutorPrincipal.DataNascimento),
                EstadoCivil = perfil.CondutorPrincipal?.EstadoCivil?.Key,
                NomeCompleto = perfil.CondutorPrincipal?.Nome,
                Sexo = perfil.CondutorPrincipal?.Genero?.Key
            };
        }

        /// <summary>
        /// Copies the Seguro option keys and returns the Questionario. Mileage goes through
        /// GetQuilometragemMensal, so a missing key yields "1000". A DistanciaAteTrabalho key of
        /// "0" becomes "1". A missing TipoUso gives "0", a missing Profissao key "368", and a
        /// missing IsencaoFiscal an empty string. All other answers stay null when absent.
        /// </summary>
        public static Questionario ToQuestionario(Perfil perfil)
        {
            var questionario = new QuestionarioCytafen
            {
                TipoVeiculo = (byte)perfil.TipoVeiculo,
                Data = new Questionario
                {
                    TipoResidencia = perfil.Seguro?.TipoResidencia?.Key,

                    VeiculosResidencia = perfil.Seguro?.QuantidadeVeiculosResidencia?.Key,

                    QuilometragemMensal =  GetQuilometragemMensal(perfil.Seguro?.KmMensal?.Key),

                    DistanciaResidenciaTrabalho = perfil.Seguro?.DistanciaAteTrabalho?.Key == "0" ? "1": perfil.Seguro?.DistanciaAteTrabalho?.Key,

                    GaragemTrabalho = perfil.Seguro?.GaragemTrabalho?.Key,

                    GaragemResidencia = perfil.Seguro?.GaragemResidencia?.Key,

                    GaragemEstudo = perfil.Seguro?.GaragemEstudo?.Key,

                    UsoVeiculo = perfil.Seguro?.TipoUso != null ? perfil.Seguro?.TipoUso.Key : "0",

                    UsoDependentes = perfil.Seguro?.UsadoResidentes?.Key,

                    FaixaEtariaDependentes = perfil.Seguro?.FaixaEtariaDependentes?.Key,

                    Pcd = perfil.Seguro?.PCD?.Key,

                    Profissao = perfil.Seguro?.Profissao?.Key != null ? perfil.Seguro?.Profissao.Key : "368",

                    IsencaoFiscal = perfil.Seguro?.IsencaoFiscal != null ? perfil.Seguro?.IsencaoFiscal.Key : ""


                }
            };

            // Associado and PeriodoUso are filled only for Moto profiles, and only when their keys
            // exist.
            if (perfil.TipoVeiculo == TipoVeiculo.Moto)
            {
                if (perfil.Seguro?.AssociadoMotoClube?.Key != null)
                {
                    questionario.Data.Associado = perfil.Seguro?.AssociadoMotoClube?.Key;
                }
                
                if(perfil.Seguro?.PeriodoDeUso?.Key != null)
                {
                    questionario.Data.PeriodoUso = perfil.Seguro?.PeriodoDeUso?.Key;
                }
                
            }
            return questionario.Data;
        }

        /// <summary>
        /// Copies each Caminhao option key. A null perfil.Caminhao yields all-null fields instead
        /// of an exception.
        /// </summary>
        public static Veiculo.Caminhao ToCaminhao(Perfil perfil)
        {
            return new Veiculo.Caminhao
            {
                Carroceria = perfil.Caminhao?.Carroceria?.Key,
                Carga = perfil.Caminhao?.Carga?.Key,
                Uso = perfil.Caminhao?.Uso?.Key,
                SeguroCarga = perfil.Caminhao?.SeguroCarga?.Key,
                RegiaoCirculacao = perfil.Caminhao?.RegiaoCirculacao?.Key,
                ProprioEstado = perfil.Caminhao?.ProprioEstado?.Key,
                Periodo = perfil.Caminhao?.Periodo?.Key,
                GerenciamentoRisco = perfil.Caminhao?.GerenciamentoRisco?.Key,
                Garagem = perfil.Caminhao?.Garagem?.Key,
                Equipamento = perfil.Caminhao?.Equipamento?.Key

            };
        }

        /// <summary>
        /// Matches the key exactly and case-sensitively. "menos-de-15" gives "100" and
        /// "entre-15-e-50" gives "250". Anything else, including null and "mais-de-50", gives
        /// "1000". ToKmMensalChaveValor reverses this mapping.
        /// </summary>
        public static string GetQuilometragemMensal(string key)
        {
            if(key == "menos-de-15")
            {
                return "100";
            }

            else if(key =="entre-15-e-50")
            {
                return "250";
            }
            else
            {
                return "1000";
            }
        }

        /// <summary>
        /// The cobertura and ehOfertaRelampago arguments affect only the commission. The renewal
        /// fields come from SeguroRenovacao and stay null when it is absent.
        /// </summary>
        public static SeguroCytafen ToSeguro(Perfil perfil, Entities.Cobertura cobertura = null, bool ehOfertaRelampago = false)
        {
            // A missing or MinValue start date falls back to local DateTime.Now. The end is always
            // one year after the start, so a 29 February start ends on 28 February.
            var inicioVigencia = (perfil.DataInicioVigencia == null || perfil.DataInicioVigencia == DateTime.MinValue) ? DateTime.Now : perfil.DataInicioVigencia.Value;

            var fimVigencia = inicioVigencia.AddYears(1);

            // Standard table: 18 by default, 25 for Moto and Bike, 20 for Caminhao.
            int comissao = 18;
            switch (perfil.TipoVeiculo)
            {
                case TipoVeiculo.Moto:
                    comissao = 25;
                    break;
                case TipoVeiculo.Caminhao:
                    comissao = 20;
                    break;
                case TipoVeiculo.Bike:
                    comissao = 25;
                    break;
                default:
                    break;
            }

            // When ehOfertaRelampago is set, the lower table replaces the standard one entirely:
            // 16 by default, 20 for Moto and Bike, 18 for Caminhao.
            if (ehOfertaRelampago)
            {
                comissao = 16;
                switch (perfil.TipoVeiculo)
                {
                    case TipoVeiculo.Moto:
                        comissao = 20;
                        break;
                    case TipoVeiculo.Caminhao:
                        comissao = 18;
                        break;
                    case TipoVeiculo.Bike:
                        comissao = 20;
                        break;
                    default:
                        break;
                }
            }
            
            // A coverage commission of 15 or more overrides either table. With a null cobertura
            // the lifted comparison is false. Example: a Moto profile on offer gives 20, a
            // cobertura with 14 keeps 20, and one with 22 yields 22.
            if (cobertura?.Comissao >= 15)
            {
                comissao = cobertura.Comissao;
            }
            // Bonus and Sinistros become "0" when their source is missing.
            var result = new SeguroCytafen
            {
                Banco = "0",
                Bonus = perfil.SeguroRenovacao != null ? perfil.SeguroRenovacao.Bonus.ToString() : "0",
                TipoSeguro = perfil.Seguro?.TipoSeguro?.Key,
                VigenciaInicial = inicioVigencia,
                VigenciaFinal = fimVigencia,
                VigenciaFinalAnterior = perfil.SeguroRenovacao?.VigenciaFinalAnterior,
                Sinistros = (perfil.Seguro is null || perfil.Seguro?.SinistrosAnoAnterior is null) ? "0" : perfil.Seguro?.SinistrosAnoAnterior.ToString(),
                Comissao = comissao,
                SeguradoraAnterior = perfil.SeguroRenovacao != null ? perfil.SeguroRenovacao.SeguradoraId?.Key : null,
                NumeroApoliceAnterior = perfil.SeguroRenovacao != null ? perfil.SeguroRenovacao.Apolice : null,
                CodigoIdentificacao = perfil.SeguroRenovacao != null ? perfil.SeguroRenovacao.CodigoCI : null
            };

            return result;
        }

        /// <summary>
        /// Uses the standard table for the five standard kinds and the lower table for the two
        /// OfertaRelampago kinds, matching ToSeguro. Example: a Caminhao profile gets 20 for
        /// CotacaoPadrao and 18 for OfertaRelampago.
        /// </summary>
        public static int DefinirComissao(Perfil perfil, Multicalculo item)
        {
            TipoCotacao tipoCotacao = (TipoCotacao)item.Tipo;
            int comissao = 18;
            switch (tipoCotacao)
            {
                case TipoCotacao.CotacaoPadrao:
                case TipoCotacao.CotacaoPadraoFranquiaReduzida:
                case TipoCotacao.CotacaoVeiculoAdicional:
                case TipoCotacao.CotacaoVeiculoAdicionalReduzida:
                case TipoCotacao.CotacaoPadraoRecalculo:
                    switch (perfil.TipoVeiculo)
                    {
                        case TipoVeiculo.Moto:
                            comissao = 25;
                            break;
                        case TipoVeiculo.Caminhao:
                            comissao = 20;
                            break;
                        case TipoVeiculo.Bike:
                            comissao = 25;
                            break;
                        default:
                            break;
                    }
                    break;
                case TipoCotacao.OfertaRelampago:
                case TipoCotacao.OfertaRelampagoFranquiaReduzida:
                    comissao = 16;
                    switch (perfil.TipoVeiculo)
                    {
                        case TipoVeiculo.Moto:
                            comissao = 20;
                            break;
                        case TipoVeiculo.Caminhao:
                            comissao = 18;
                            break;
                        case TipoVeiculo.Bike:
                            comissao = 20;
                            break;
                        default:
                            break;
                    }
                    break;
                // Returns item.Comissao as it is, without the 15-or-more check that ToSeguro
                // applies.
                case TipoCotacao.CotacaoCustomizadaCorretor:
                default:
                    comissao = item.Comissao;
                    break;
            }

            return comissao;
        }
        /// <summary>
        /// Applies only the standard table. For a purchase date D, the validity runs from D plus
        /// one year to D plus two years, and VigenciaFinalAnterior equals that start. A null
        /// dadosCompra gives MinValue bounds and a null previous end and previous insurer.
        /// </summary>
        public static SeguroCytafen ToRenovacaoBuscador(Perfil perfil, Entities.DadosCompra dadosCompra)
        {
            int comissao = 18;
            switch (perfil.TipoVeiculo)
            {
                case TipoVeiculo.Moto:
                    comissao = 25;
                    break;
                case TipoVeiculo.Caminhao:
                    comissao = 20;
                    break;
                case TipoVeiculo.Bike:
                    comissao = 25;
                    break;
                default:
                    break;
            }


            // TipoSeguro is fixed at "1". Bonus and Sinistros stay null instead of the "0" that
            // ToSeguro uses.
            var result = new SeguroCytafen
            {
                Banco = "0",
                Bonus = null,
                TipoSeguro = "1",
                VigenciaInicial = dadosCompra != null ? dadosCompra.DataCompra.AddYears(1) : DateTime.MinValue,
                VigenciaFinal = dadosCompra != null ? dadosCompra.DataCompra.AddYears(2) : DateTime.MinValue,
                VigenciaFinalAnterior=dadosCompra != null ? dadosCompra.DataCompra.AddYears(1) : (DateTime?)null,
                Sinistros = null,
                Comissao = comissao,
                SeguradoraAnterior = dadosCompra != null ? dadosCompra.Seguradora : null
            };

            return result;
        }

        /// <summary>
        /// Adds the age in years to the birth date, so an age of 18 gives the 18th birthday, and a
        /// 29 February birth lands on 28 February in a non-leap year. An age of 0 returns the birth
        /// date. A result out of range throws ArgumentOutOfRangeException.
        /// </summary>
        private static DateTime GetDataHabilitacao(int idadePrimeiraHabilitacao, DateTime dataNascimento)
        {
            var result = dataNascimento.AddYears(idadePrimeiraHabilitacao);
            return result;
        }

        /// <summary>
        /// Takes the answers and the plate from VeiculoSegurado, and CodigoFipe, the Fabricante
        /// name and the upper-cased Versao from veiculo. The plate is kept only when
        /// ValidaPlaca.IsValid accepts it; otherwise it is an empty string.
        /// </summary>
        public static VeiculoCytafen ToVeiculo(Perfil perfil, Entities.Veiculo veiculo)
        {
            var result = new VeiculoCytafen
            {
                Alienado = perfil.VeiculoSegurado?.Alienado?.Key,
                AnoFabricacao = perfil.VeiculoSegurado?.AnoFabricacao.ToString(),
                AnoModelo = perfil.VeiculoSegurado?.AnoModelo.ToString(),
                Antifurto = perfil.VeiculoSegurado?.Antifurto?.Key,
                CepPernoite = perfil.VeiculoSegurado?.CepPernoite,
                CodigoFipe = veiculo?.CodigoFipe,
                Combustivel = perfil.VeiculoSegurado?.Combustivel?.Key,
                Fabricante = veiculo?.Fabricante?.Nome,
                KitGas = perfil.VeiculoSegurado?.KitGas?.Key,
                Modelo = veiculo?.Versao?.ToUpper(),
                Placa = ValidaPlaca.IsValid(perfil.VeiculoSegurado?.Placa) ? perfil.VeiculoSegurado?.Placa : string.Empty,
                Rastreador = perfil.VeiculoSegurado?.Rastreador?.Key,
                ZeroKm = perfil.VeiculoSegurado?.ZeroKM?.Key,
                NumeroChassi = perfil.VeiculoSegurado?.Chassi
            };

            return result;
        }

        /// <summary>
        /// Uses the same fixed values as the presets but copies Equipamento and MorteInvalidez.
        /// TipoFranquia is "1" only for the exact key "sim" and "0" otherwise, null included. The
        /// cobertura argument must be non-null.
        /// </summary>
        public static Seguro.Cobertura ToCoberturaCustom(Entities.Cobertura cobertura)
        {
            var result = new Seguro.Cobertura
            {
                ArCondicionado = null,
                Assistencia = cobertura.Assistencia?.Key,
                Blindagem = 0,
                Carroceria = 0,
                CarroReserva = cobertura.CarroReserva?.Key,
                DanosCorporais = cobertura.DanosCorporais,
                DanosMateriais = cobertura.DanosMateriais,
                DanosMorais = cobertura.DanosMorais,
                DespesasExtras = null,
                Equipamento = cobertura.Equipamento,
                FatorAjuste = 100,
                GarantiaZero = "0",
                KitGas = 0,
                MorteInvalidez = cobertura.MorteInvalidez,
                TipoCobertura = "0",
                TipoFranquia = cobertura.TipoFranquia?.Key == "sim" ? "1" : "0",
                Vidros = cobertura.Vidros?.Key
            };

            return result;
        }

        /// <summary>
        /// Same mapping as ToCoberturaCustom except that TipoFranquia copies the key unchanged, so
        /// it may hold any key or null.
        /// </summary>
        public static Seguro.Cobertura ToCoberturaCustomCorretor(Entities.Cobertura cobertura)
        {
            var result = new Seguro.Cobertura
            {
                ArCondicionado = null,
                Assistencia = cobertura.Assistencia?.Key,
                Blindagem = 0,
                Carroceria = 0,
                CarroReserva = cobertura.CarroReserva?.Key,
                DanosCorporais = cobertura.DanosCorporais,
                DanosMateriais = cobertura.DanosMateriais,
                DanosMorais = cobertura.DanosMorais,
                DespesasExtras = null,
                Equipamento = cobertura.Equipamento,
                FatorAjuste = 100,
                GarantiaZero = "0",
                KitGas = 0,
                MorteInvalidez = cobertura.MorteInvalidez,
                TipoCobertura = "0",
                TipoFranquia = cobertura. TipoFranquia?.Key,
                Vidros = cobertura.Vidros?.Key
            };

            return result;
        }


        /// <summary>
        /// Up to 100 maps to "menos-de-15", 101 to 250 maps to "entre-15-e-50", and above 250 maps
        /// to "mais-de-50". The figures 100, 250 and 1000 therefore round-trip through
        /// GetQuilometragemMensal.
        /// </summary>
        public static string ToKmMensalChaveValor(int kmMensal)
        {
            if( kmMensal <= 100)
            {
                return "menos-de-15";
            }
            else if(kmMensal > 100 && kmMensal <= 250)
            {
                return "entre-15-e-50";
            }
            else
            {
                return "mais-de-50";
            }
        }
    }
}
