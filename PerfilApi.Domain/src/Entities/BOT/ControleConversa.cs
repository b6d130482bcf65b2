/*
 * Records one bot conversation per number and TipoConversa: whether it is complete, when it
 * started and finished, and a lock-expiry time. DataFinalizado is nullable, so it can stay empty
 * until the conversation finishes.
 */
using PerfilApi.Domain.Entities.Enums;
using System;

namespace PerfilApi.Domain.Entities.BOT
{
    public class ControleConversa
    {
        public Guid Id { get; set; }

        /// <summary>
        /// Quem iniciou a conversa
        /// </summary>
        public string Number { get; set; }

        public TipoConversa TipoConversa { get; set; }

        public bool Completado { get; set; }

        public DateTime DataExpiracaoTrava { get; set; }

        public DateTime DataInicio { get; set; }

        public DateTime? DataFinalizado { get; set; }

    }
}
