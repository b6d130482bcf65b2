/*
 * Three bot service states numbered one to three, so zero names none.
 */
namespace PerfilApi.Domain.Entities.BOT
{
    public enum StatusAtendimentoBot
    {
        EmAtendimento = 1,
        FluxoPendente = 2,
        Livre = 3
    }
}
