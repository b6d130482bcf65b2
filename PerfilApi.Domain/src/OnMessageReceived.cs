/*
 * Delegate type for ICotacaoQueue's event, carrying one CotacaoRequest and returning nothing.
 */
using PerfilApi.Domain.Model.Requests;

namespace PerfilApi.Domain
{
    public delegate void OnMessageReceived(CotacaoRequest cotacaoRequest);
}
