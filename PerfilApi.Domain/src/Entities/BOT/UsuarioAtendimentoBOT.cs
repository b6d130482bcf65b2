/*
 * Associates a Number string with a StatusAtendimentoBot value and a TipoConversa.
 */
using PerfilApi.Domain.Entities.Enums;

namespace PerfilApi.Domain.Entities.BOT
{
    public class UsuarioAtendimentoBOT
    {
        public string Number { get; set; }
        public StatusAtendimentoBot Status { get; set; }
        public TipoConversa TipoConversa { get; set; }
    }
}
