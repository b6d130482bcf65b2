/*
 * Tracks multi-insurer calculation records: they are saved, listed while pending, then marked done
 * or not done by quote key and type with a note.
 */
using PerfilApi.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Repository
{
    public interface IMulticalculoRepository
    {
        Task Save(Multicalculo calculosPendente);
        Task<IList<Multicalculo>> GetCalculosPendentes();

        Task<IList<Multicalculo>> GetAll(int maxResults);

        /// <summary>
        /// The quote key is a string here while the lookups below take Guid, so a Guid must be
        /// turned into a string to call this.
        /// </summary>
        Task MarcaCalculoRealizado(string chaveCotacao, string tipo, string observacao);

        Task MarcaCalculoNaoRealizado(string chaveCotacao, string tipo, string observacao);

        /// <summary>
        /// Lookups come in pairs by profile key and by quote key, each with a single-Guid and a
        /// list form.
        /// </summary>
        Task<IList<Multicalculo>> GetCalculosCotacaoByChavePerfil(Guid chave);

        Task<IList<Multicalculo>> GetCalculosCotacaoByChaves(IList<Guid> chaves);

        Task<IList<Multicalculo>> GetCalculosCotacaoByChaveCotacao(Guid chave);

        Task<IList<Multicalculo>> GetCalculosCotacaoByChavesCotacao(IList<Guid> chaves);

        Task SaveUrlResultado(Guid chaveCotacao, string result);

        /// <summary>
        /// Takes a DateTime as the reference point for the results it returns.
        /// </summary>
        Task<IList<Multicalculo>> GetLastResults(DateTime dateTime);

        Task<IList<Multicalculo>> GetQueryPage(int dias, bool erro, int numeroResultados);
    }
}
