/*
 * Holds three strings describing an error: Metodo, Json and Exception.
 */
using System;

namespace PerfilApi.Domain.Entities.Base
{
    public class Erro
    {
        public string Metodo { get; set; }
        public string Json { get; set; }
        public string Exception { get; set; }
    }
}
