using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace SeguroApp.Infrastructure.Extensions
{
    /// <summary>
    /// An ObservableCollection that also raises CollectionChanged (as a Replace of the item at its
    /// index) when a property of one of its items changes.
    /// </summary>
    public class TrulyObservableCollection<T> : ObservableCollection<T> where T : INotifyPropertyChanged
    {
        public TrulyObservableCollection()
        {
        }

        public TrulyObservableCollection(IList<T> itens) : base(itens)
        {
            // The base constructor copies the list without going through InsertItem, so these
            // items must be subscribed here.
            foreach (var item in this)
                item.PropertyChanged += Item_PropertyChanged;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            item.PropertyChanged += Item_PropertyChanged;
        }

        protected override void SetItem(int index, T item)
        {
            // The outgoing item is unsubscribed first so that it no longer raises events for this
            // collection.
            this[index].PropertyChanged -= Item_PropertyChanged;
            base.SetItem(index, item);
            item.PropertyChanged += Item_PropertyChanged;
        }

        protected override void RemoveItem(int index)
        {
            this[index].PropertyChanged -= Item_PropertyChanged;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            // ClearItems removes nothing item by item, so each item is unsubscribed here before
            // the base clears them.
            foreach (var item in this)
                item.PropertyChanged -= Item_PropertyChanged;
            base.ClearItems();
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var item = (T)sender;
            // An item added twice is subscribed twice and raises two Replace events, both at the
            // index of its first occurrence.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, item, IndexOf(item)));
        }
    }
}
