/*
 * Plain data holder for a discount coupon: its code, partner, creation and expiry dates, an
 * optional use date and an active flag.
 */
using System;

namespace PerfilApi.Domain.Entities
{
    public class CupomDesconto
    {
        public string Codigo { get; set; }
        public string Parceiro { get; set; }
        public DateTime DataCriacao { get; set; }
        public DateTime DataValidade { get; set; }
        public DateTime? DataUso { get; set; }
        public bool Ativo { get; set; }
    }
}
