/*
 * Builds the list of Pagina objects that make up a form.
 */
using SeguroApp.Models;

using System.Collections.Generic;

namespace SeguroApp.Infrastructure.Interfaces
{
    public interface IGenerateForm
    {
        IList<Pagina> GetPages();
    }
}
