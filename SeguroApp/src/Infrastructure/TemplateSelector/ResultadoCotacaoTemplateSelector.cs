/*
 * Picks the card template for each quote result in a list. Flash offers get the live or the
 * expired card, found by comparing their deadline with the current UTC time. Other quotes get the
 * standard card, the policy-sent card or the inform-policy card, chosen by two flags. The five
 * templates are settable properties, so each must be assigned before an item that needs it is
 * shown, or a null template is returned.
 */
using PerfilApi.Domain.Entities.Enums;
using PerfilApi.Domain.Extensions;
using SeguroApp.Models;
using SeguroApp.Services.Interfaces;
using Xamarin.Forms;

namespace SeguroApp.Infrastructure.TemplateSelector
{
    public class ResultadoCotacaoTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CotacaoPadraoTemplate { get; set; }

        public DataTemplate InformarApoliceDataTemplate { get; set; }

        public DataTemplate ApoliceEnviadaDataTemplate { get; set; }

        public DataTemplate OfertaRelampagoDataTemplate { get; set; }

        public DataTemplate OfertaRelampagoExpiradaDataTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The cast throws for any item that is not a CotacaoResultado, so the list must hold
            // only those.
            var cotacao = (CotacaoResultado)item;
            
            if (cotacao.TipoCotacao == TipoCotacao.OfertaRelampago)
            {
                // A deadline equal to the current time counts as expired.
                if (cotacao.DataExpiracao > Clock.UtcNow())
                {
                    return OfertaRelampagoDataTemplate;
                }
                else
                {
                    return OfertaRelampagoExpiradaDataTemplate;
                }
            }

            // Reached only for quotes that are not flash offers; when the current insurer's policy
            // is not requested, the standard card wins whatever ApoliceEnviada says.
            if (!cotacao.EnviarApoliceSeguradoraAtual)
                return CotacaoPadraoTemplate;
            else if (cotacao.ApoliceEnviada)
                return ApoliceEnviadaDataTemplate;
            else
                return InformarApoliceDataTemplate;
        }
    }    
}
