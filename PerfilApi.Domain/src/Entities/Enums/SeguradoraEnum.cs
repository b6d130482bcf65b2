/*
 * Insurer codes numbered one to sixteen, with 99 for NaoImplementada; zero names no member, so a
 * default value matches none.
 */
namespace PerfilApi.Domain.Entities.Enums
{
    public enum SeguradoraEnum
    {
        Azul = 1,
        Porto = 2,
        SUHAI = 3,
        BRADESCO = 4,
        SOMPO = 5,
        HDI = 6,
        TOKIO = 7,
        LIBERTY = 8,
        ALIRO = 9,
        MAPFRE = 10,
        ALLIANZ = 11,
        Mitsui = 12,
        Sulamerica = 13,
        ITURAN = 14,
        ZURICH = 15,
        ITAU = 16,
        NaoImplementada = 99
    }
}
