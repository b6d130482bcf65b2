/*
 * Base for the view models: it raises change notifications through SetProperty, keeps IsEnabled
 * opposite to IsBusy, and mirrors the connectivity plugin's state in two flags. The constructor
 * subscribes to the connectivity event, and the explicit Dispose detaches the handler and clears
 * Navigation and Title.
 */
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using SeguroApp.Infrastructure;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace SeguroApp.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged, IDisposable
    {
        bool isBusy = false;
        bool internetLost = false;
        bool internetLimited = false;
        bool showMainStack = true;
        bool isEnabled = true;
        string title = string.Empty;
        Color btnColor = Color.LightGray;
        Color btnTextColor = Color.LightSlateGray;

        /// <summary>
        /// IsEnabled is reassigned on every set. For example, IsBusy = true gives IsEnabled =
        /// false, but SetProperty suppresses the notification when the value has not changed.
        /// </summary>
        public bool IsBusy { get { return isBusy; } set { SetProperty(ref isBusy, value); IsEnabled = !IsBusy; } }
        public bool IsInternetLost { get { return internetLost; } set { SetProperty(ref internetLost, value); } }
        public bool IsInternetLimited { get { return internetLimited; } set { SetProperty(ref internetLimited, value); } }
        public bool ShowMainStack { get { return showMainStack; } set { SetProperty(ref showMainStack, value); } }
        public bool IsEnabled { get { return isEnabled; } set { SetProperty(ref isEnabled, value); } }

        /// <summary>
        /// Computed on each read; SetProperty never raises PropertyChanged under this name.
        /// </summary>
        public bool InternetActive { get { return !IsInternetLimited && !IsInternetLost; } }

        public string Title { get { return title; } set { SetProperty(ref title, value); } }

        public Color BtnColor { get { return btnColor; } set { SetProperty(ref btnColor, value); } }

        public Color BtnTextColor { get { return btnTextColor; } set { SetProperty(ref btnTextColor, value); } }

        public INavigation Navigation { get; set; }

        public BaseViewModel()
        {
            // Both flags come from the same IsConnected value, so they are always equal and
            // InternetActive matches the last connectivity reading.
            IsInternetLimited = !Connectivity.Instance.IsConnected;
            IsInternetLost = !Connectivity.Instance.IsConnected;
            Connectivity.Instance.ConnectivityChanged += Current_ConnectivityChanged;
        }

        private void Current_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            IsInternetLimited = !Connectivity.Instance.IsConnected;
            IsInternetLost = !Connectivity.Instance.IsConnected;
        }

        /// <summary>
        /// Returns false and skips both onChanged and the notification when the new value equals
        /// the old one under the default comparer; otherwise onChanged runs before PropertyChanged.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value,
            [CallerMemberName]string propertyName = "",
            Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Copying to a local means a handler removed between the null check and the call
            // cannot cause a NullReferenceException.
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion INotifyPropertyChanged
        #region destructor

        bool _disposed = false;

        /// <summary>
        /// Destructor
        /// </summary>
        ~BaseViewModel()
        {
            Dispose(false);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose app resources
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Only the explicit Dispose path does any work; the finalizer passes false and changes
            // nothing. The _disposed flag makes repeated Dispose calls no-ops.
            if (disposing && !_disposed)
            {
                _disposed = true;
                CrossConnectivity.Current.ConnectivityChanged -= Current_ConnectivityChanged;
                this.Navigation = null;
                // Setting Title still raises PropertyChanged for any handlers still attached.
                this.Title = null;
            }
        }
        #endregion


    }
}
