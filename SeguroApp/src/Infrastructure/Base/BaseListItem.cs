/*
 * A base for list rows that raises PropertyChanged whenever its selection flag or description text
 * is assigned. Disposing it drops every handler subscribed to that event.
 */
using System;

using System.ComponentModel;
using System.Runtime.CompilerServices;


namespace SeguroApp.Infrastructure.Base
{
    public class BaseListItem : INotifyPropertyChanged, IDisposable
    {

        private bool isSelected;
        private bool _disposed;

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // The change is announced on every assignment, even when the new value equals the
                // old one.
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        string descricao = string.Empty;
        public string Descricao
        {
            get { return descricao; }
            set { descricao = value; OnPropertyChanged(); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the Descricao setter raises
        /// "Descricao" without passing it.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName]string propertyName = "") => this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        ~BaseListItem()
        {
            // With disposing false, Dispose(bool) below does nothing, so the finalizer leaves
            // state untouched.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the first explicit Dispose clears the handlers; later calls find _disposed set
            // and do nothing.
            if (disposing && !_disposed)
            {
                // Cleanup any references to events here
                PropertyChanged = null;
                _disposed = true;
            }
        }
    }
}
