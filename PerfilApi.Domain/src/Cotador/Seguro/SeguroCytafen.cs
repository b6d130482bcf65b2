/*
 * Holds policy data built by PerfilCotacaoTranslate.ToSeguro or ToRenovacaoBuscador. Codes are
 * strings and the validity bounds are DateTime values. VigenciaFinalAnterior is nullable so that
 * it can be absent when there is no previous policy data.
 */
using System;

namespace PerfilApi.Domain.Cotador.Seguro
{
    public class SeguroCytafen
    {
        public string Banco { get; set; }

        public string Bonus { get; set; }

        public string TipoSeguro { get; set; }

        public DateTime VigenciaInicial { get; set; }

        public DateTime VigenciaFinal { get; set; }

        public DateTime? VigenciaFinalAnterior { get; set; }

        public string SeguradoraAnterior { get; set; }

        public string CodigoIdentificacao { get; set; }

        public string NumeroApoliceAnterior { get; set; }

        public string Sinistros { get; set; }

        public int Comissao { get; set; }

        public string Observacoes { get; set; }
    }
}
