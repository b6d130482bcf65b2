/*
 * A conversion record whose constructor sets the action, the key and the event time. ChaveMetrica
 * stays Guid.Empty, and the Seguradora, Franquia and Detalhes strings stay null, until a caller
 * assigns them.
 */
using PerfilApi.Domain.Entities;
using System;

namespace SeguroApp.Models
{
    public class MetricaConversao
    {
        public MetricaConversao(string acao, Guid chave, DateTime dataHoraEvento)
        {
            Acao = acao;
            Chave = chave;
            DataHoraEvento = dataHoraEvento;
        }
        public Guid Chave { get; set; }
        public Guid ChaveMetrica { get; set; }
        public string Acao { get; set; }
        public string Seguradora { get; set; }
        public string Franquia { get; set; }
        public string Detalhes { get; set; }
        public DateTime DataHoraEvento { get; set; }
    }
}
