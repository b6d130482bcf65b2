namespace PerfilApi.Domain.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// Service request sent from the app, with the user's latest profiles attached.
    /// </summary>
    public class Atendimento
    {
        public string Nome { get; set; }

        public string Celular { get; set; }

        public string CpfCnpj { get; set; }

        public string Descricao { get; set; }

        public ChaveValor TipoAtendimento { get; set; }

        public IEnumerable<PerfilChave> UltimosPerfis { get; set; }
    }
}
