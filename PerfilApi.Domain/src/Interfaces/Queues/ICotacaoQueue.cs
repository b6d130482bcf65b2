/*
 * Queue contract for CotacaoRequest messages; Subscribe takes no handler, so received requests
 * reach callers only through the OnMessageReceived event.
 */
using PerfilApi.Domain.Model.Requests;
using System;

namespace PerfilApi.Domain.Interfaces.Queues
{
    public interface ICotacaoQueue
    {
        public void Publish(CotacaoRequest cotacaoRequest);

        public void Subscribe();

        public event OnMessageReceived OnMessageReceived;

        public void PublishErrorMessage(CotacaoRequest cotacaoRequest, Exception ex);

        public uint GetMessageCount();
    }
}
