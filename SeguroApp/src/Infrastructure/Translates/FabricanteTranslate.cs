/*
 * Builds a new Fabricante holding only the name, vehicle type and order of the given one; a null
 * argument fails on the first property read.
 */
using PerfilApi.Domain.Entities;

namespace SeguroApp.Infrastructure.Translates
{
    public class FabricanteTranslate
    {
        public static Fabricante ToEntity(Fabricante fabricante)
        {
            return new Fabricante
            {
                Nome = fabricante.Nome,
                TipoVeiculo = fabricante.TipoVeiculo,
                Ordem = fabricante.Ordem
            };
        }
    }
}
