/*
 * Holds the questionnaire answers as string codes. PerfilCotacaoTranslate.ToQuestionario fills
 * them from option keys, with fallback codes for some answers. Associado and PeriodoUso are set
 * only for Moto profiles and otherwise stay null.
 */
namespace PerfilApi.Domain.Cotador.Seguro
{
    public class Questionario
    {
        public string TipoResidencia { get; set; }
        public string VeiculosResidencia { get; set; }
        public string QuilometragemMensal { get; set; }
        public string GaragemTrabalho { get; set; }
        public string GaragemResidencia { get; set; }
        public string GaragemEstudo { get; set; }
        public string UsoVeiculo { get; set; }
        public string UsoDependentes { get; set; }
        public string FaixaEtariaDependentes { get; set; }
        public string DistanciaResidenciaTrabalho { get; set; }
        public string Profissao { get; set; }
        public string Associado { get; set; }
        public string PeriodoUso { get; set; }
        public string Pcd { get; set; }
        public string IsencaoFiscal { get; set; }
    }
}
