/*
 * Byte-backed vehicle kinds numbered one to five; zero names none.
 */
namespace PerfilApi.Domain.Entities.Enums
{
    public enum TipoVeiculo : byte
    {
        Carro = 1,
        Moto = 2,
        Caminhao = 3,
        Bike = 4,
        Onibus = 5
    }
}
