/*
 * User operations: save a Usuario and get a Usuario back, and send authentication codes by email
 * or SMS. A code can be validated against an email or phone number, returning the Usuario.
 * UpdatePerfil updates a Perfil.
 */
using PerfilApi.Domain.Entities;

using System.Threading.Tasks;

namespace SeguroApp.Services.Interfaces
{
    public interface IUsuarioServices
    {
        Task<Usuario> Salvar(Usuario usuario);

        Task SendAuthEmail(Usuario usuario);

        Task SendAuthSMS(Usuario usuario);

        Task<Usuario> ValidarCodigoEmail(string email, string codigo);

        Task<Usuario> ValidarCodigoSMS(string telefone, string codigo);

        Task UpdatePerfil(Perfil item);
    }
}
