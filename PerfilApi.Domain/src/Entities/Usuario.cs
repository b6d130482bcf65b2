/*
 * Usuario holds a user's name, email and phone, plus optional verification codes and their expiry
 * times for email and phone.
 */
using System;

namespace PerfilApi.Domain.Entities
{
    public class Usuario
    {
        public int Id { get; set; }

        public string Nome { get; set; }

        public string Email { get; set; }

        public string Telefone { get; set; }

        public int? CodigoEmail { get; set; }
        
        public int? CodigoTelefone{ get; set; }
        
        public DateTime? DataExpiracaoCodigoEmail { get; set; }
        
        public DateTime? DataExpiracaoCodigoTelefone { get; set; }

        public void Validar()
        {
            // Validar throws a plain Exception if any of the three fields is null or empty. It
            // does not check the codes or their expiry times.
            if (string.IsNullOrEmpty(Nome)
                || string.IsNullOrEmpty(Email)
                || string.IsNullOrEmpty(Telefone))
            {
                throw new Exception("Nome ou email ou telefone está inválido!");
            }
        }
    }
}
