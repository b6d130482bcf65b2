/*
 * Lead quality tiers; Bronze is zero, so an unset value reads Bronze.
 */
namespace PerfilApi.Domain.Entities.Enums
{
    public enum QualidadeLead
    {
        Bronze = 0,
        Prata = 1,
        Ouro = 2,
        NaoInformada = 3
    }
}
