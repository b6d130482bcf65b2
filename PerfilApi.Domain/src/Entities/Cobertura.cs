/*
 * Holds the coverage choices for a profile. Assistance, rental car, coverage type, deductible type
 * and glass are ChaveValor selections. Armor, body, commission, the damage and death or disability
 * amounts, equipment and gas kit are plain integers.
 */
using PerfilApi.Domain.Model;
using System;

namespace PerfilApi.Domain.Entities
{
    public class Cobertura
    {
        public long PerfilId { get; set; }
        public Guid Chave { get; set; }
        public ChaveValor Assistencia { get; set; }
        public int Blindagem { get; set; }
        public int Carroceria { get; set; }
        public int Comissao { get; set; }
        public ChaveValor CarroReserva { get; set; }
        public ChaveValor TipoCobertura { get; set; }
        public ChaveValor TipoFranquia { get; set; }
        public ChaveValor Vidros { get; set; }
        public int DanosCorporais { get; set; }
        public int DanosMateriais { get; set; }
        public int DanosMorais { get; set; }
        public int MorteInvalidez { get; set; }
        public int Equipamento { get; set; }
        public int KitGas { get; set; }
    }
}
