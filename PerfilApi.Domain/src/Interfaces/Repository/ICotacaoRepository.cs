/*
 * Async contract for quote results keyed by a profile's Guid; quotes are saved as a list under a
 * name and can be deleted, expired or flagged per key.
 */
using PerfilApi.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Repository
{
    public interface ICotacaoRepository
    {
        Task<IList<Cotacao>> GetByPerfil(Guid chave);
        Task DeletarCotacoes(Guid chave);
        Task SalvarCotacoes(Guid chave, IList<Cotacao> resultados, string cotacaoName);
        Task ExpirarCotacoes(Guid chave);
        Task MarcarRenovacaoEnviada(Guid chave);
        Task MarcarLiberacaoBoleto(Guid chave);
        Task<IList<Cotacao>> GetAll();
        /// <summary>
        /// Removes one quote, found by its string id within that key.
        /// </summary>
        Task ExcluirCotacao(Guid chave, string id);
    }
}
