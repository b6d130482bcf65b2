/*
 * Every method fetches the collection of T from the shared App.LiteDB on each call and the class
 * holds no state of its own, so every store for the same T reads and writes the same data.
 */
using SeguroApp.DataStore.Interfaces;

using System;
using System.Collections.Generic;
using System.Linq;

namespace SeguroApp.DataStore
{
    /// <summary>
    /// Local store over the LiteDB collection of T; the stores derive from it.
    /// </summary>
    public class BaseDB<T> : IDataStore<T>
    {
        public bool AddItem(T item)
        {
            App.LiteDB.GetCollection<T>().Insert(item);
            return true;
        }

        public int AddMany(IEnumerable<T> itens)
        {
            return App.LiteDB.GetCollection<T>().InsertBulk(itens);
        }

        public IEnumerable<T> GetItems()
        {
            return App.LiteDB.GetCollection<T>().FindAll();
        }

        /// <summary>
        /// Reads the whole collection through GetItems and filters it in memory with the delegate,
        /// so each call costs a full scan.
        /// </summary>
        public IList<T> Find(Func<T, bool> restriction)
        {
            return GetItems().Where(restriction).ToList();
        }

        public void DeleteAll()
        {
            App.LiteDB.GetCollection<T>().DeleteAll();
        }
    }
}
