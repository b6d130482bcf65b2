/*
 * Vehicle model record whose equality ignores Code and CodigoFabricante: two models match when
 * Fabricante, TipoVeiculo and Descricao are equal.
 */
using System;

namespace PerfilApi.Domain.Entities
{
    public class Modelo : IEquatable<Modelo>
    {
        public string Code { get; set; }
        public string CodigoFabricante { get; set; }
        public string Fabricante { get; set; }
        public int TipoVeiculo { get; set; }
        public string Descricao { get; set; }
        public bool Equals(Modelo other)
        {
            if (this.Fabricante == other.Fabricante && this.TipoVeiculo == other.TipoVeiculo && this.Descricao == other.Descricao)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Hashes the concatenation of the same three fields, so equal models hash alike. For
        /// example, "X", 2 and "Y" hash the string "X2Y".
        /// </summary>
        public override int GetHashCode() => (this.Fabricante + this.TipoVeiculo + this.Descricao).GetHashCode();
    }
}
