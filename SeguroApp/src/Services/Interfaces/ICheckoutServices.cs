/*
 * Checkout operations, all asynchronous. They list debit banks for an insurer key id and save
 * purchase data together with vehicle document bytes. Purchase or policy data is fetched by
 * profile id and key string, and a proposal can be signed or refused.
 */
using PerfilApi.Domain.Entities;

using System.Collections.Generic;
using System.Threading.Tasks;

namespace SeguroApp.Services.Interfaces
{
    public interface ICheckoutServices
    {
        Task<IEnumerable<BancoSeguradora>> GetBancosDebitoEmConta(string seguradoraKeyId);

        Task SalvarDadosCompra(DadosCompra dadosCompra, byte[] documentoVeiculoToByteArray);

        Task<DadosCompra> GetDadosCompra(long perfilId, string chave);

        Task AssinarProposta(AssinaturaProposta dadosCompra);

        Task RecusarProposta(AssinaturaProposta dadosCompra);

        Task<AgendamentoRenovacao> GetDadosApolice(long perfilId, string chave);
    }
}
