/*
 * Header of a fleet quote for a profile: the customer document, contact data, state, postcode and
 * address, the fill-in date and WorkItemId. Its vehicles are ItemFrota entries, and ItensFrota
 * stays null until assigned.
 */
using System;
using System.Collections.Generic;

namespace PerfilApi.Domain.Entities
{
    public class Frota
    {
        public long PerfilId { get; set; }
        public Guid Chave { get; set; }
        public string CpfCnpj { get; set; }
        public string Nome { get; set; }
        public string Email { get; set; }
        public string Celular { get; set; }
        public string Estado { get; set; }
        public string CEP { get; set; }
        public string Endereco { get; set; }
        public string NomeContato { get; set; }
        public DateTime DataPreenchimento { get; set; }
        public int WorkItemId { get; set; }

        public IList<ItemFrota> ItensFrota { get; set; }
    }
}
