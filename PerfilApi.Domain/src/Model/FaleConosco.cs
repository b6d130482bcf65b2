/*
 * Stores one contact-form submission with the sender's details, the message text, a read flag and
 * the time it was filled in, keyed by Id.
 */
namespace PerfilApi.Domain.Model
{
    using System;
    using System.ComponentModel.DataAnnotations;

    public class FaleConosco
    {
        [Key]
        public int Id { get; set; }

        public string Nome { get; set; }

        public string Email { get; set; }

        public string Telefone { get; set; }

        public string Mensagem { get; set; }

        public bool Lido { get; set; }

        public DateTime DataPreenchimento { get; set; }
    }
}
