/*
 * Wraps a ListView named customListView behind four bindable properties, so pages can bind the
 * items, the refresh command, the selection and the refresh state on this view. The constructor
 * binds each inner ListView property to the matching property here, and taps on the inner list are
 * re-raised through ItemTapped.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Infrastructure.Templates {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomListView : ContentView {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CustomListView));
        public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create(nameof(RefreshCommand), typeof(ICommand), typeof(CustomListView));
        /// <summary>
        /// Declared OneWayToSource, so a page's binding on this property receives the selected item
        /// rather than pushing a value in.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(CustomListView), null, BindingMode.OneWayToSource);
        public static BindableProperty IsRunningProperty = BindableProperty.Create(nameof(IsRunning), typeof(bool), typeof(CustomListView), null, BindingMode.TwoWay);

        public IEnumerable ItemsSource {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public ICommand RefreshCommand {
            get => (ICommand)GetValue(RefreshCommandProperty);
            set => SetValue(RefreshCommandProperty, value);
        }

        public object SelectedItem {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public bool IsRunning {
            get => (bool)GetValue(IsRunningProperty);
            set => SetValue(IsRunningProperty, value);
        }

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        public CustomListView() {
            InitializeComponent();
            // Using source: this binds to this view's own properties instead of the inherited
            // BindingContext, so values a page binds here reach the inner list.
            customListView.SetBinding(ListView.ItemsSourceProperty, new Binding(nameof(ItemsSource), source: this));
            customListView.SetBinding(ListView.RefreshCommandProperty, new Binding(nameof(RefreshCommand), source: this));
            customListView.SetBinding(ListView.SelectedItemProperty, new Binding(nameof(SelectedItem), source: this));
            customListView.SetBinding(ListView.IsRefreshingProperty, new Binding(nameof(IsRunning), source: this));
        }

        /// <summary>
        /// Passes the inner list's sender and arguments on unchanged, so subscribers get the
        /// ListView, not this view, as sender.
        /// </summary>
        private async void customListView_ItemTapped(object sender, ItemTappedEventArgs e) {
            ItemTapped?.Invoke(sender, e);
            await Task.CompletedTask;
        }
    }
}
