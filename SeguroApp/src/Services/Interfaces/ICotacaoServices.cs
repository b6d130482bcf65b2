/*
 * Quotation service that exposes Connect and Disconnect tasks and an observable stream of
 * CotacaoStatusMessage items. GetCotacoes fetches quotations by profile id and guid string, with
 * an optional forced refresh.
 */
using PerfilApi.Domain.Model;
using PerfilApi.Domain.Model.HttpResponses;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SeguroApp.Services.Interfaces
{
    public interface ICotacaoServices
    {
        Task Connect();

        IObservable<CotacaoStatusMessage> NewMeussageReceived { get; }

        Task Disconnect();

        Task<IList<Cotacao>> GetCotacoes(long perfilId, string guid, bool forceRefresh = false);
    }
}
