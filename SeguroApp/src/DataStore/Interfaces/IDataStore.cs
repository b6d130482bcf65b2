/*
 * Generic store contract: add one item or many, list every item, filter with a Func predicate into
 * a list, or delete all items.
 */
using System;
using System.Collections.Generic;

namespace SeguroApp.DataStore.Interfaces
{
    public interface IDataStore<T>
    {
        bool AddItem(T item);
        int AddMany(IEnumerable<T> itens);
        IEnumerable<T> GetItems();
        IList<T> Find(Func<T, bool> restriction);
        void DeleteAll();
    }
}
