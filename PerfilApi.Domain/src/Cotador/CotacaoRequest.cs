/*
 * Carries one quote request: identifiers, broker and partner numbers, a renewal flag and a type,
 * plus one slot per calculation line. Only the auto slot is strongly typed.
 */
#region

using System;
using PerfilApi.Domain.Cotador.CotacaoCytafen;

#endregion

namespace PerfilApi.Domain.Cotador
{
    public class CotacaoRequest
    {
        public string Id { get; set; }

        /// <summary>
        /// OnlineId, BrokerId and DeviceId are typed as object, so they accept any value and
        /// readers must cast them.
        /// </summary>
        public object OnlineId { get; set; }

        public object BrokerId { get; set; }

        public object DeviceId { get; set; }

        public string InsuranceBroker { get; set; }

        public CotacaoAuto CalculationAuto { get; set; }

        public object CalculationResidence { get; set; }

        public object CalculationCondominium { get; set; }

        public object CalculationSeveral { get; set; }

        public object CalculationLife { get; set; }

        public object CalculationLifeGlobal { get; set; }

        public object CalculationBusiness { get; set; }

        public object CalculationTravel { get; set; }

        public bool Renovation { get; set; }

        public int Type { get; set; }

        public int InsuranceBrokerId { get; set; }

        public int Partner { get; set; }
    }
} // namespace PerfilApi.Domain.Cotador
