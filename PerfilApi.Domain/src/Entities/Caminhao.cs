/*
 * Stores the truck-specific answers for a profile, identified by profile ID and key. Each answer,
 * such as cargo, body, usage, circulation region or garage, is held as a ChaveValor instead of a
 * plain value.
 */
using PerfilApi.Domain.Model;
using System;

namespace PerfilApi.Domain.Entities
{
    public class Caminhao
    {
        public long PerfilId { get; set; }
        public Guid Chave {  get; set; }
        public ChaveValor  Carga {  get; set; }
        public ChaveValor Carroceria {  get; set; }
        public ChaveValor Equipamento {  get; set; }
        public ChaveValor GerenciamentoRisco {  get; set; }
        public ChaveValor Uso {  get; set; }
        public ChaveValor RegiaoCirculacao {  get; set; }
        public ChaveValor SeguroCarga {  get; set; }
        public ChaveValor Garagem {  get; set; }
        public ChaveValor ProprioEstado {  get; set; }
        public ChaveValor Periodo {  get; set; }
    }
}
