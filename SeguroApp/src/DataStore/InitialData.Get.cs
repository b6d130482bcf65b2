using PerfilApi.Domain.Model;

using System.Collections.Generic;

namespace SeguroApp.DataStore
{
    public partial class InitialData
    {
        /// <summary>
        /// The option pairs Load seeds into the local cache.
        /// </summary>
        public IEnumerable<ChaveValor> Get()
        {
            return new List<ChaveValor>
            {
                new ChaveValor { KeyId = "Sexo", Key = "M", Value = "Masculino" },
                new ChaveValor { KeyId = "Sexo", Key = "F", Value = "Feminino" }
            };
        }
    }
}
