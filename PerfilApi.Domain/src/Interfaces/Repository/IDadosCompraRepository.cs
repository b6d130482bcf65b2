/*
 * Purchase data is stored per profile id and Guid key; documents are saved from a stream and a
 * file name, and a Uri for the file comes back.
 */
using PerfilApi.Domain.Entities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Repository
{
    public interface IDadosCompraRepository
    {
        Task Save(DadosCompra dadosCompra);
        Task<DadosCompra> GetById(long perfilId, Guid chave);
        Task<IList<DadosCompra>> GetAll();
        Task<Uri> SalvarDocumentosCompraBlob(Stream file, string fileName);
    }
}
