/*
 * StatusConversa tracks where a number stands in a bot conversation flow. It holds the
 * conversation type, the current Passo, the linked profile and work item, and whether the flow has
 * finished.
 */
using PerfilApi.Domain.Entities.Enums;
using System;

namespace PerfilApi.Domain.Entities
{
    public class StatusConversa
    {
        public string Number { get; set; }

        public TipoConversa TipoConversa { get; set; }

        public int Passo { get; set; }

        public long PerfilId { get; set; }

        public Guid Chave { get; set; }

        public DateTime DataAtualizacao { get; set; }

        public int WorkItemId { get; set; }

        public bool TerminadoFluxo { get; set; }
    }
}
