using PerfilApi.Domain.Model;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace PerfilApi.Domain.Entities
{
    /// <summary>
    /// The insured vehicle as filled in by the user.
    /// </summary>
    public class VeiculoSegurado
    {
        /// <summary>
        /// Informações cadastradas baseada na API FIPE
        /// </summary>
        public Veiculo Veiculo { get; set; }

        /// <summary>
        /// Placa pode ser Opcional ou Obrigatória dependendo da cotadora
        /// </summary>
        public string Placa { get; set; }
        
        public int AnoFabricacao { get; set; }
       
        
        public int AnoModelo { get; set; }
       
        /// <summary>
        /// O Veículo é 0KM 
        /// </summary>
        public ChaveValor ZeroKM { get; set; }

        public ChaveValor Combustivel { get; set; }
                
        public ChaveValor KitGas { get; set; }
        
        /// <summary>
        /// Veículo está alienado
        /// </summary>
        public ChaveValor Alienado { get; set; }
        
        /// <summary>
        /// Obrigatório : Valores específicos Seguro Novo e Rastreador ou
        /// Renovação de Seguro e Rastreador
        /// </summary>
        public ChaveValor Rastreador { get; set; }
       
        /// <summary>
        /// Todos os Veículos Blindados geram um Código FIPE que termina com '9'        
        /// Validar se é Blindado ou não (Nunca deve ser null)
        /// </summary>
        public ChaveValor Antifurto { get; set; }

        /// <summary>
        /// Local que o Veículo Pernoitaa
        /// </summary>
        public string CepPernoite { get; set; }
        
        public string Chassi { get; set; }
        
        public string CodigoFipe { get; set; }

        public long PerfilId { get; set; }

        public string Renavam { get; set; }

        public string Cor { get; set; }

        public Guid Chave { get; set; }

        public DateTime DataPreenchimento { get; set; }

        /// <summary>
        /// Only null or zero values are rejected. Empty CepPernoite or CodigoFipe strings pass, and
        /// Placa, Chassi, Renavam and Cor are not checked.
        /// </summary>
        public List<string> Validate()
        {
            List<string> retorno = new List<string>();

            if (this.AnoFabricacao == 0)
            {
                retorno.Add("Ano de fabricação obrigatório.");
            }

            if (this.AnoModelo == 0)
            {
                retorno.Add("Ano do modelo obrigatório.");
            }

            if (this.ZeroKM is null)
            {
                retorno.Add("A opção zero KM é obrigatória.");
            }

            if (this.Combustivel is null)
            {
                retorno.Add("Combustível é obrigatório.");
            }

            if (this.KitGas == null)
            {
                retorno.Add("A opção kit gás é obrigatória.");
            }

            if (this.Alienado is null)
            {
                retorno.Add("A opção alienado é obrigatória");
            }

            if (this.Rastreador is null)
            {
                retorno.Add("Rastreador é obrigatório.");
            }

            if (this.Antifurto is null)
            {
                retorno.Add("A opção anti furto é obrigatória");
            }

            if (this.CepPernoite is null)
            {
                retorno.Add("CEP da pernoite é obrigatório.");
            }

            if (this.CodigoFipe is null)
            {
                retorno.Add("Código FIPE é obrigatório.");
            }

            if (this.PerfilId == 0)
            {
                retorno.Add("Perfil ID é obrigatório.");
            }

            if (Guid.Equals(Guid.Empty, this.Chave))
            {
                retorno.Add("Chave é obrigatória.");
            }

            return retorno;
        }
    }
}
