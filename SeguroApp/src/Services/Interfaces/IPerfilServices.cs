/*
 * Remote profile operations. PostPerfil returns a PerfilChave, while the other posts send a
 * VeiculoSegurado, CondutorPrincipal, Seguro, Segurado, SeguroRenovacao, Caminhao,
 * PerfilCupomDesconto or Cobertura, and PostFormasContato also takes a Segurado. Reads fetch a
 * status DTO or a Perfil by id and Guid key, and lists of PerfilChave by user id or the latest
 * ones. EnviarCorretor and Recalcular report their outcome as a bool.
 */
using PerfilApi.Domain.DTO;
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Model;
using Perfil = PerfilApi.Domain.Entities.Perfil;
using Segurado = PerfilApi.Domain.Entities.Segurado;
using Seguro = PerfilApi.Domain.Entities.Seguro;
using SeguroRenovacao = PerfilApi.Domain.Entities.SeguroRenovacao;
using VeiculoSegurado = PerfilApi.Domain.Entities.VeiculoSegurado;
using PerfilApi.Domain.Model.HttpResponses;

using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace SeguroApp.Services.Interfaces
{
    public interface IPerfilServices
    {
        Task<PerfilChave> PostPerfil(Perfil perfil);

        Task PostVeiculo(VeiculoSegurado veiculoSegurado);

        Task PostCondutorPrincipal(CondutorPrincipal condutorPrincipal);

        Task PostSeguro(Seguro seguro);

        Task PostSegurado(Segurado segurado);

        Task PostSeguroRenovacao(SeguroRenovacao seguroRenovacao);

        Task<bool> EnviarCorretor(PerfilChave perfilChave);

        Task<PerfilApi.Domain.DTO.PerfilStatusDTO> GetStatusPerfil(long id, System.Guid chave);

        Task<IList<PerfilChave>> GetPerfisByUsuarioId(int userId);

        Task<Perfil> GetPerfilByIdChave(long id, System.Guid chave);

        Task PostFormasContato(Segurado segurado);

        Task PostCaminhao(Caminhao caminhao);

        Task PostCupomDesconto(PerfilCupomDesconto perfilCupomDesconto);

        Task<bool> Recalcular(Perfil perfil);

        Task PostCoberturaCustomizada(Cobertura cobertura);

        Task<IList<PerfilChave>> GetUltimosPerfis();
    }
}
