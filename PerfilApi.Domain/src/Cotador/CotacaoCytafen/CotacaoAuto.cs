/*
 * Groups the parts of an auto quote into one object: insured person, main driver, vehicle,
 * questionnaire, truck data, coverage and insurance. Each is a settable reference that stays null
 * until something assigns it.
 */
using PerfilApi.Domain.Cotador.Condutor;
using PerfilApi.Domain.Cotador.Segurado;
using PerfilApi.Domain.Cotador.Seguro;
using PerfilApi.Domain.Cotador.Veiculo;

namespace PerfilApi.Domain.Cotador.CotacaoCytafen
{
    public class CotacaoAuto
    {
        public SeguradoCytafen Segurado { get; set; }
        public CondutorAger CondutorPrincipal { get; set; }
        public VeiculoCytafen Veiculo { get; set; }
        public Questionario Questionario { get; set; }
        public Caminhao Caminhao { get; set; }
        public Cobertura Cobertura { get; set; }
        public SeguroCytafen Seguro { get; set; }
    }
}
