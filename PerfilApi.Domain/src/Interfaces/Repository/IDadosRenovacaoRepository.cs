/*
 * Upserts renewal data read by profile id and Guid key, and saves the current policy file from a
 * stream, returning a Uri.
 */
using PerfilApi.Domain.Entities;
using System;
using System.IO;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Repository
{
    public interface IDadosRenovacaoRepository
    {
        Task SaveOrUpdate(DadosRenovacao dadosRenovacao);
        Task<DadosRenovacao> GetById(long perfilId, Guid chave);
        Task<Uri> SaveBlobApoliceAtual(DadosRenovacao dadosRenovacaoEntity, Stream stream);
    }
}
