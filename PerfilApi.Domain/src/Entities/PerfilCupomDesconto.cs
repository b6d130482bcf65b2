/*
 * Links a coupon code and partner to one profile by PerfilId and Chave, with the linking
 * timestamp.
 */
using System;

namespace PerfilApi.Domain.Entities
{
    public class PerfilCupomDesconto
    {
        public long PerfilId { get; set; }
        public Guid Chave { get; set; }
        public string Codigo { get; set; }
        public string Parceiro { get; set; }
        public DateTime DataVinculo { get; set; }
    }
}
