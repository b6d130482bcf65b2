/*
 * Asynchronous lookup that returns an Endereco for a given CEP string.
 */
using PerfilApi.Domain.Model.HttpResponses;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Services
{
    public interface IEnderecoServices
    {
        Task<Endereco> GetEnderecoByCep(string cep);
    }
}
