/*
 * Holds the coverage parameters of a quote and fills them either from fixed presets or from a
 * stored Multicalculo item. Every preset method overwrites all seventeen properties on the current
 * instance and returns that same instance. Calling one on a shared object therefore replaces
 * whatever another caller set. GetCoberturaRecalculo chooses a preset from the item's TipoCotacao
 * and falls back to copying the item's own values. PerfilCotacaoTranslate.ToCoberturaCustom and
 * ToCoberturaCustomCorretor build the same shape from a profile coverage instead.
 */
namespace PerfilApi.Domain.Cotador.Seguro
{
    public class Cobertura
    {
        public int DanosMorais { get; set; }

        public int DanosMateriais { get; set; }

        public int DanosCorporais { get; set; }

        public int MorteInvalidez { get; set; }

        public int FatorAjuste { get; set; }

        public string TipoCobertura { get; set; }

        public string TipoFranquia { get; set; }

        public string Assistencia { get; set; }

        public string CarroReserva { get; set; }

        public string Vidros { get; set; }

        public string DespesasExtras { get; set; }

        public int KitGas { get; set; }

        public int Carroceria { get; set; }

        public int Equipamento { get; set; }

        public int Blindagem { get; set; }

        public string ArCondicionado { get; set; }

        public string GarantiaZero { get; set; }

        /// <summary>
        /// Base preset, with CarroReserva "0" and TipoFranquia "0". The other three presets repeat
        /// every other value and differ only in those two fields, so a change to a shared value
        /// must be made in all four.
        /// </summary>
        public Cobertura GetCoberturaDefault()
        {
            ArCondicionado = null;
            Assistencia = "4";
            Blindagem = 0;
            Carroceria = 0;
            CarroReserva = "0";
            DanosCorporais = 50000;
            DanosMateriais = 50000;
            DanosMorais = 0;
            DespesasExtras = null;
            Equipamento = 0;
            FatorAjuste = 100;
            GarantiaZero = "0";
            KitGas = 0;
            MorteInvalidez = 0;
            TipoCobertura = "0";
            TipoFranquia = "0";
            Vidros = "0";
            
            return this;
        }

        /// <summary>
        /// Same as the base preset except that TipoFranquia is "1".
        /// </summary>
        public Cobertura GetCoberturaDefaultReduzida()
        {
            ArCondicionado = null;
            Assistencia = "4";
            Blindagem = 0;
            Carroceria = 0;
            CarroReserva = "0";
            DanosCorporais = 50000;
            DanosMateriais = 50000;
            DanosMorais = 0;
            DespesasExtras = null;
            Equipamento = 0;
            FatorAjuste = 100;
            GarantiaZero = "0";
            KitGas = 0;
            MorteInvalidez = 0;
            TipoCobertura = "0";
            TipoFranquia = "1";
            Vidros = "0";

            return this;
        }

        /// <summary>
        /// Same as the base preset except that CarroReserva is "1".
        /// </summary>
        public Cobertura GetCarroReserva()
        {
            ArCondicionado = null;
            Assistencia = "4";
            Blindagem = 0;
            Carroceria = 0;
            CarroReserva = "1";
            DanosCorporais = 50000;
            DanosMateriais = 50000;
            DanosMorais = 0;
            DespesasExtras = null;
            Equipamento = 0;
            FatorAjuste = 100;
            GarantiaZero = "0";
            KitGas = 0;
            MorteInvalidez = 0;
            TipoCobertura = "0";
            TipoFranquia = "0";
            Vidros = "0";

            return this;
        }

        /// <summary>
        /// Base preset with both CarroReserva and TipoFranquia set to "1".
        /// </summary>
        public Cobertura GetCarroReservaFranquiaReduzida()
        {
            ArCondicionado = null;
            Assistencia = "4";
            Blindagem = 0;
            Carroceria = 0;
            CarroReserva = "1";
            DanosCorporais = 50000;
            DanosMateriais = 50000;
            DanosMorais = 0;
            DespesasExtras = null;
            Equipamento = 0;
            FatorAjuste = 100;
            GarantiaZero = "0";
            KitGas = 0;
            MorteInvalidez = 0;
            TipoCobertura = "0";
            TipoFranquia = "1";
            Vidros = "0";

            return this;
        }

        /// <summary>
        /// Chooses coverage for a recalculation from item.Tipo. CotacaoPadrao, OfertaRelampago and
        /// CotacaoPadraoRecalculo get the base preset. The two FranquiaReduzida kinds get the
        /// reduced preset. CotacaoVeiculoAdicional and its Reduzida variant get the two
        /// CarroReserva presets.
        /// </summary>
        public Cobertura GetCoberturaRecalculo(Entities.Multicalculo item)
        {
            // The int is cast without a range check, so a value outside TipoCotacao becomes an
            // undefined enum value and reaches the default branch.
            PerfilApi.Domain.Entities.Enums.TipoCotacao tipoCotacao = (PerfilApi.Domain.Entities.Enums.TipoCotacao)item.Tipo;

            switch (tipoCotacao)
            {
                case PerfilApi.Domain.Entities.Enums.TipoCotacao.CotacaoPadrao:
                case PerfilApi.Domain.Entities.Enums.TipoCotacao.OfertaRelampago:
                case PerfilApi.Domain.Entities.Enums.TipoCotacao.CotacaoPadraoRecalculo:
                    return GetCoberturaDefault();
                case PerfilApi.Domain.Entities.Enums.TipoCotacao.CotacaoPadraoFranquiaReduzida:
                case PerfilApi.Domain.Entities.Enums.TipoCotacao.OfertaRelampagoFranquiaReduzida:
                    return GetCoberturaDefaultReduzida();
                case PerfilApi.Domain.Entities.Enums.TipoCotacao.CotacaoVeiculoAdicional:
                    return GetCarroReserva();
                case PerfilApi.Domain.Entities.Enums.TipoCotacao.CotacaoVeiculoAdicionalReduzida:
                    return GetCarroReservaFranquiaReduzida();
                // CotacaoCustomizadaCorretor and every unmatched value copy Assistencia,
                // CarroReserva, the three Danos limits, TipoFranquia and Vidros from item.
                // Equipamento and MorteInvalidez are forced to 0 here, whereas ToCoberturaCustom
                // copies them.
                case PerfilApi.Domain.Entities.Enums.TipoCotacao.CotacaoCustomizadaCorretor:
                default:
                    ArCondicionado = null;
                    Assistencia = item.Assistencia;
                    Blindagem = 0;
                    Carroceria = 0;
                    CarroReserva = item.CarroReserva;
                    DanosCorporais = item.DanosCorporais;
                    DanosMateriais = item.DanosMateriais;
                    DanosMorais = item.DanosMorais;
                    DespesasExtras = null;
                    Equipamento = 0;
                    FatorAjuste = 100;
                    GarantiaZero = "0";
                    KitGas = 0;
                    MorteInvalidez = 0;
                    TipoCobertura = "0";
                    TipoFranquia = item.TipoFranquia;
                    Vidros = item.Vidros;
                    return this;
            }
        }
    }
}
