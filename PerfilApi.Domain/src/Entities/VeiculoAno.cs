using System;
using System.Linq;

namespace PerfilApi.Domain.Entities
{
    /// <summary>
    /// This holds one FIPE year and fuel option for a model.
    /// </summary>
    public class VeiculoAno
    {
        /// <summary>
        /// Ano de Fabricação = AnoModelo + "-" (Combustível do Veículo, Exemplos:  ['G' no exemplo2006-1, 'D' no exemplo2006-3, 'F' no exemplo 2006-4, '32000-6', entre outros) 
        /// Exemplos: 'gasolina' no FIPE = '1', 'diesel' no FIPE = '2', 'Flex' no Fipe = '3', 'Eletrico' = '4'.
        /// 32000 é usado para identificar qual modelo é Bicombustível.
        /// </summary>
        public int AnoModelo { get; set; }
        
        public string CodigoFipe { get; set; }

        public string Combustivel { get; set; }
        
        public string Valor { get; set; }

        /// <summary>
        /// Informação Original do Ano do Modelo FIPE EX.: "2006-1"
        /// </summary>
        public string RowKey { get; set; }

        /// <summary>
        /// The text is expected to be a year followed by space-separated tokens, with the fuel as
        /// the last token. Null text throws.
        /// </summary>
        public void ProcessAnoCombustivel(string texto)
        { 
            // The raw text is kept unchanged as the row key.
            RowKey = texto;

            //Caso seja Modelo 0KM, será setado o ano atual 
            AnoModelo = texto.ToUpper().Contains("ZERO") ? DateTime.Now.Year : Convert.ToInt32(texto.Split(' ')[0]);

            Combustivel = texto.Split(' ').Last();
        }
    }
}
