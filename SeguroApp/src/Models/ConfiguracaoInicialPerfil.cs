/*
 * Groups a TipoVeiculo, four boolean switches and a Perfil into one settable object, all starting
 * at their defaults.
 */
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Entities.Enums;

namespace SeguroApp.Models
{
    public class ConfiguracaoInicialPerfil
    {
        public TipoVeiculo TipoVeiculo { get; set; }
        public bool IsTaxi { get; set; }
        public bool IsUber { get; set; }
        public bool ContinuarPreenchimento { get; set; }
        public bool Clonar { get; set; }
        public Perfil Perfil { get; set; }
    }
}
