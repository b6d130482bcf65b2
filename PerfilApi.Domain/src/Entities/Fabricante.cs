/*
 * Plain data for a vehicle manufacturer: name, code, display order, vehicle type, a selection flag
 * and the integration timestamp.
 */
using PerfilApi.Domain.Entities.Enums;
using System;

namespace PerfilApi.Domain.Entities
{
    public class Fabricante
    {
        public string Nome { get; set; }
        public string Code { get; set; }
        public int Ordem { get; set; }
        public TipoVeiculo TipoVeiculo { get; set; }
        public bool Selecionado { get; set; }
        public DateTime DataIntegracao { get; set; }
    }
}
