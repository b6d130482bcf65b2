/*
 * Groups quote metrics: sixteen int counters named TotalCalculos followed by a suffix, plus four
 * flags for automatic-quote variants. It shares the name Cotacao with Model.Cotacao, so code that
 * imports both namespaces must qualify one of them.
 */
namespace PerfilApi.Domain.Model.Metricas
{
    public class Cotacao
    {
        public int TotalCalculosAzul { get; set; }
        public int TotalCalculosPorto { get; set; }
        public int TotalCalculosHDI { get; set; }
        public int TotalCalculosSUHAI { get; set; }
        public int TotalCalculosMSIG { get; set; }
        public int TotalCalculosBradesco { get; set; }
        public int TotalCalculosIturan { get; set; }
        public int TotalCalculosAliro { get; set; }
        public int TotalCalculosLiberty { get; set; }
        public int TotalCalculosAllianz { get; set; }
        public int TotalCalculosTokio { get; set; }
        public int TotalCalculosSompo { get; set; }
        public int TotalCalculosSancor { get; set; }
        public int TotalCalculosMapfre { get; set; }
        public int TotalCalculosZurich { get; set; }
        public int TotalCalculosSulamerica { get; set; }
        /// <summary>
        /// Each variant has its own flag and none is derived from another, so all four can be true
        /// at once.
        /// </summary>
        public bool CotacaoAutomatica { get; set; }
        public bool CotacaoAutomaticaFranquiaReduzida { get; set; }
        public bool CotacaoAutomaticaVeiculoReserva { get; set; }
        public bool CotacaoAutomaticaVeiculoReservaFranquiaReduzida { get; set; }
    }
}
