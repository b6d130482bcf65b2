/*
 * Insured-person contract with searches by date, document number, name, plate, phone and status;
 * Save returns a Segurado.
 */
using PerfilApi.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PerfilApi.Domain.Interfaces.Repository
{
    public interface ISeguradoRepository
    {
        Task<Segurado> Save(Segurado segurado);
        /// <summary>
        /// Status defaults to null when the argument is left out.
        /// </summary>
        Task<IList<Segurado>> GetAll(DateTime dataPesquisa, Status? status = null);

        Task<IList<Segurado>> GetSeguradosRecorrencia(int numeroDias, string CPF);
        /// <summary>
        /// Returns List, not IList, as GetByCelular also does.
        /// </summary>
        Task<List<Segurado>> GetQueryPage(string cpfCnpj, int dias, Status status, int numeroResultados);

        Task<Segurado> GetById(long id, Guid chave);

        Task<IList<Segurado>> GetByNome(string nome);

        Task<IList<Segurado>> GetByPlaca(string placa);

        Task<IList<Segurado>> GetAllByDate(DateTime dataInicial, DateTime dataFinal);
        Task<List<Segurado>> GetByCelular(string number);
    }
}
