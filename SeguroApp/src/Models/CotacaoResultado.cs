/*
 * Extends Cotacao with binding state. Its selectable flag raises PropertyChanged, and callers
 * assign a command and a navigation reference. Only IsSelected notifies. Setting ComprarCommand or
 * Navigation raises nothing, so bindings see them only if they are set before being read.
 */
using PerfilApi.Domain.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace SeguroApp.Models
{
    public class CotacaoResultado : Cotacao, INotifyPropertyChanged
    {
        private bool isSelected;
        public bool IsSelected
        {
            get => isSelected;
            set => SetProperty(ref isSelected, value);
        }

        public ICommand ComprarCommand { get; set; }
        public INavigation Navigation { get; set; }

        /// <summary>
        /// When the new value equals the stored one under EqualityComparer&lt;T&gt;.Default, this
        /// returns false and raises nothing. Otherwise it stores the value, runs onChanged, and
        /// then raises PropertyChanged with the caller's property name, for example "IsSelected".
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value,
            [CallerMemberName] string propertyName = "",
            Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
