using PerfilApi.Domain.Entities;

using System.Collections.Generic;
using System.Threading.Tasks;

namespace SeguroApp.Services.Interfaces
{
    /// <summary>
    /// Returns every coupon matching the code; the result may be empty.
    /// </summary>
    public interface ICupomDescontoService
    {
        Task<IEnumerable<CupomDesconto>> GetCupomByCode(string code);
    }
}
