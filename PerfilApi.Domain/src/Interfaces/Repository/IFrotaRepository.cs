/*
 * Fleet contract: a Frota and its ItemFrota entries share a Guid key and are upserted separately.
 * Documents are saved from a stream, and a string comes back.
 */
using PerfilApi.Domain.Entities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Repository
{
    public interface IFrotaRepository
    {
        Task AddOrUpdateItemFrota(ItemFrota model);

        Task<IList<ItemFrota>> GetItensFrotaByChave(Guid chave);

        Task<string> AddDocumentoFrota(string nomeArquivo, Stream stream);

        Task AddOrUpdateFrota(Frota model);

        Task<Frota> GetFrotaByChave(Guid chave);

        /// <summary>
        /// The sequence is a string here, not an int as in IEndossoRepository.
        /// </summary>
        Task<ItemFrota> GetItensFrotaByChaveSequencia(Guid guid, string sequencia);

        Task<IList<AgendamentoRenovacaoFrota>> GetQueryPage(int days);
    }
}
