/*
 * Persona holds a profile summary keyed by PerfilId and Chave, turning raw inputs into bucketed
 * labels for grouping. CalculaFaixaValoresVeiculo maps a currency string to a value band.
 * CalcularHorarioPreenchimento converts a UTC start time to a local hour and an hour band.
 * CalculaIdade derives an age and an age band from the main driver's birth date. Each method
 * writes only its own properties, so they can run in any order, and properties no method sets keep
 * their defaults.
 */
using PerfilApi.Domain.Model;
using System;

namespace PerfilApi.Domain.Entities
{
    public class Persona
    {
        public long PerfilId { get; set; }

        public Guid Chave { get; set; }

        public string? Genero { get; set; }

        public string? Idade { get; set; }

        public string? GroupIdade { get; set; }

        public string? Estado { get; set; }

        public string? Cidade { get; set; }

        public string? Profissao { get; set; }

        public string? ValorVeiculo { get; set; }

        public string? SistemaOperacional { get; set; }

        public int HorarioPreenchimento { get; set; }

        public string GroupHorarioPreenchimento { get; set; }

        public string? TipoResidencia { get; set; }

        public string? QuantidadeVeiculosResidencia { get; set; }

        public int WorkItemId { get; set; }


        public void CalculaFaixaValoresVeiculo(string valor)
        {
            // Null or empty input records "Não Informado" and skips parsing entirely.
            if (string.IsNullOrEmpty(valor))
            {
                ValorVeiculo = "Não Informado";
                return;
            }

            // Strips "R$" and parses with pt-BR rules, where '.' groups thousands and ',' marks
            // decimals. For example, "R$ 45.000,00" becomes 45000.00, which lands in "entre
            // 25K-50k". Text that is still not a number after the strip makes Convert.ToDecimal
            // throw a FormatException.
            decimal valorConvertido = Convert.ToDecimal(valor.Replace("R$", string.Empty), System.Globalization.CultureInfo.GetCultureInfo("pt-BR"));

            // The bands are contiguous, so every parsed value gets a label. Exactly 50000 falls in
            // 25K-50k, anything above 50000 and below 70000 falls in 50K-69k, and exactly 100000
            // still falls in 70K-100k.
            if (valorConvertido < 25000)
            {
                ValorVeiculo = "<= 25k";
            }
            else if (valorConvertido >= 25000 & valorConvertido <= 50000)
            {
                ValorVeiculo = "entre 25K-50k";
            }
            else if (valorConvertido > 50000 & valorConvertido < 70000)
            {
                ValorVeiculo = "entre 50K-69k";
            }
            else if (valorConvertido >= 70000 & valorConvertido <= 100000)
            {
                ValorVeiculo = "entre 70K-100k";
            }
            else if (valorConvertido > 100000)
            {
                this.ValorVeiculo = "maior que 100k";
            }

        }

        public void CalcularHorarioPreenchimento(DateTime dataInicioPreenchimento)
        {
            TimeZoneInfo timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("E. South America Standard Time");

            // The argument is read as UTC. ConvertTimeFromUtc throws an ArgumentException when the
            // DateTime's Kind is Local, so callers must pass a UTC or unspecified value.
            DateTime timeInTimeZone = TimeZoneInfo.ConvertTimeFromUtc(dataInicioPreenchimento, timeZoneInfo);

            HorarioPreenchimento = timeInTimeZone.Hour;

            // Every hour from 0 to 23 matches exactly one branch, so the group is always set. From
            // 19 onward each hour is its own band. A local hour of 11, for example, gives "10:00 -
            // 12:00".
            if (HorarioPreenchimento == 0 || HorarioPreenchimento == 1)
            {
                GroupHorarioPreenchimento = "00:00 - 01:00";
            }
            else if (HorarioPreenchimento == 2 || HorarioPreenchimento == 3 || HorarioPreenchimento == 4 || HorarioPreenchimento == 5)
            {
                GroupHorarioPreenchimento = "02:00 - 05:00";
            }
            else if (HorarioPreenchimento == 6 || HorarioPreenchimento == 7 || HorarioPreenchimento == 8 || HorarioPreenchimento == 9)
            {
                GroupHorarioPreenchimento = "06:00 - 09:00";
            }
            else if (HorarioPreenchimento == 10 || HorarioPreenchimento == 11 || HorarioPreenchimento == 12)
            {
                GroupHorarioPreenchimento = "10:00 - 12:00";
            }
            else if (HorarioPreenchimento == 13 || HorarioPreenchimento == 14 || HorarioPreenchimento == 15)
            {
                GroupHorarioPreenchimento = "13:00 - 15:00";
            }
            else if (HorarioPreenchimento == 16 || HorarioPreenchimento == 17 || HorarioPreenchimento == 18)
            {
                GroupHorarioPreenchimento = "16:00 - 18:00";
            }
            else if (HorarioPreenchimento == 19)
            {
                GroupHorarioPreenchimento = "19:00";
            }
            else if (HorarioPreenchimento == 20)
            {
                GroupHorarioPreenchimento = "20:00";
            }
            else if (HorarioPreenchimento == 21)
            {
                GroupHorarioPreenchimento = "21:00";
            }
            else if (HorarioPreenchimento == 22)
            {
                GroupHorarioPreenchimento = "22:00";
            }
            else if (HorarioPreenchimento == 23)
            {
                GroupHorarioPreenchimento = "23:00";
            }
        }



        /// <summary>
        /// condutorPrincipal itself must not be null. Its RelacaoSegurado may be null, and in that
        /// case the method takes the else branch.
        /// </summary>
        public void CalculaIdade(CondutorPrincipal condutorPrincipal)
        {
            //Maioria dos casos o CondutorPrincipal é o Segurado Cadastrado

            if (condutorPrincipal.RelacaoSegurado?.Key == "0")//key Zero é o próprio segurado
            {
                DateTime hoje = DateTime.Today;

                // Writing dates as yyyymmdd integers makes the subtraction borrow across month and
                // day. Integer division by 10000 then counts only completed years: a difference of
                // 239999 gives 23, and the result reaches 24 only once the birthday arrives and
                // the difference hits 240000.
                int dataAtual = hoje.Year * 100 * 100 + hoje.Month * 100 + hoje.Day;
                int dataNascimento = condutorPrincipal.DataNascimento.Year * 100 * 100 + condutorPrincipal.DataNascimento.Month * 100 + condutorPrincipal.DataNascimento.Day;

                int idadeCalculada = (dataAtual - dataNascimento) / 10000;

                Idade = idadeCalculada.ToString();

                // Ages under 18 or over 60 fall through to "Outros".
                if (idadeCalculada >= 18 && idadeCalculada <= 21)
                {
                    GroupIdade = "18-21";
                }
                else if (idadeCalculada >= 22 && idadeCalculada <= 26)
                {
                    GroupIdade = "22-26";
                }
                else if (idadeCalculada >= 27 && idadeCalculada <= 30)
                {
                    GroupIdade = "27-30";
                }
                else if (idadeCalculada >= 31 && idadeCalculada <= 32)
                {
                    GroupIdade = "31-32";
                }
                else if (idadeCalculada >= 33 && idadeCalculada <= 35)
                {
                    GroupIdade = "33-35";
                }
                else if (idadeCalculada >= 36 && idadeCalculada <= 38)
                {
                    GroupIdade = "36-38";
                }
                else if (idadeCalculada >= 39 && idadeCalculada <= 40)
                {
                    GroupIdade = "39-40";
                }
                else if (idadeCalculada >= 41 && idadeCalculada <= 45)
                {
                    GroupIdade = "41-45";
                }
                else if (idadeCalculada >= 46 && idadeCalculada <= 50)
                {
                    GroupIdade = "46-50";
                }
                else if (idadeCalculada >= 51 && idadeCalculada <= 55)
                {
                    GroupIdade = "51-55";
                }
                else if (idadeCalculada >= 56 && idadeCalculada <= 60)
                {
                    GroupIdade = "56-60";
                }
                else
                {
                    GroupIdade = "Outros";
                }
            }
            else
            {
                // A null RelacaoSegurado also lands here, because the null-conditional yields null
                // rather than "0". A main driver who is not the insured gets no computed age, only
                // "0" and "Outros".
                Idade = "0";
                this.GroupIdade = "Outros";
            }

        }
    }
}
