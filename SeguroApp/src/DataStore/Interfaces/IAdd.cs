/*
 * Contract for inserting one item, reporting success as a bool, or a list, returning a count.
 */
using System.Collections.Generic;

namespace SeguroApp.DataStore.Interfaces
{
    public interface IAdd<T>
    {
        bool Insert(T item);
        int AddMany(IList<T> itens);
    }
}
