/*
 * User with name, email and phone. For each of email and phone it holds an optional numeric code
 * and that code's expiry time.
 */
namespace PerfilApi.Domain.Model
{
    using System;
    using System.ComponentModel.DataAnnotations;

    public class Usuario
    {
        [Key]
        public int Id { get; set; }

        public string Nome { get; set; }

        public string Email { get; set; }

        public string Telefone { get; set; }    
        
        /// <summary>
        /// Each code and its expiry are nullable, and both stay null until they are set.
        /// </summary>
        public int? CodigoEmail { get; set; }

        public int? CodigoTelefone { get; set; }
        
        public DateTime? DataExpiracaoCodigoEmail { get; set; }

        public DateTime? DataExpiracaoCodigoTelefone { get; set; }        
    }
}
