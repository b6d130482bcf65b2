/*
 * Async storage contract for renewal schedules, with separate single-vehicle and fleet record
 * types; SalvarAgendamento is overloaded to save either one.
 */
using PerfilApi.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Repository
{
    public interface IAgendamentoRenovacaoRepository
    {
        Task SalvarAgendamento(AgendamentoRenovacao renovacaoAgendamento);
        Task SalvarAgendamento(AgendamentoRenovacaoFrota renovacaoAgendamento);
        Task<IList<AgendamentoRenovacao>> GetRenovacoesSeteDias();
        Task MarcarRenovacaoProcessada(AgendamentoRenovacao item);
        /// <summary>
        /// Looks up by a month-year reference string plus the profile's Guid key.
        /// </summary>
        Task<AgendamentoRenovacao> GetAgendamentoRenovacao(string mesAnoReferencia, Guid chave);
        Task<AgendamentoRenovacao> GetByPerfilIdChave(long perfilId, Guid chave);
        /// <summary>
        /// The fleet lookup keys on a Guid and a lead id string, unlike the long profile id that
        /// GetByPerfilIdChave takes.
        /// </summary>
        Task<AgendamentoRenovacaoFrota> GetAgendamentoRenovacaoFrota(Guid guid, string idLead);
        Task<IList<AgendamentoRenovacao>> GetQueryPage(string cpfCnpj, int dias, int numeroResultados);
        Task<IList<AgendamentoRenovacao>> GetAll();
        Task<IList<AgendamentoRenovacaoFrota>> GetAllFrotas();
    }
}
