/*
 * Pairs a Guid key with a status value and that status's message text.
 */
namespace PerfilApi.Domain.Model.HttpResponses
{
    using System;
    public class CotacaoStatusMessage
    {
        public Guid Chave { get; set; }
        public string StatusMessage { get; set; }
        public Entities.Status Status { get; set; }
    }
}
