/*
 * Wraps an inner list view named customListView in a reusable content view, exposing its items
 * source, refresh command and refreshing flag as bindable properties on this control. The
 * constructor binds each inner list property to the matching property here, so a page binds to
 * this control and the values flow through to the inner list. Taps on the inner list are re-raised
 * through ItemTapped.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Infrastructure.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultiSelectListView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create("ItemsSource", typeof(System.Collections.IEnumerable), typeof(CustomListView), null, BindingMode.OneWay);

        public static readonly BindableProperty RefreshCommandProperty =
            BindableProperty.Create("RefreshCommand", typeof(ICommand), typeof(CustomListView), null, BindingMode.OneWay);


        /// <summary>
        /// Two-way by default, so a binding set on this property carries changes in both directions
        /// between the page's source and this control.
        /// </summary>
        public static BindableProperty IsRunningProperty = BindableProperty.Create(
            propertyName: "IsRunning",
            returnType: typeof(bool),
            declaringType: typeof(CustomListView),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay);


        public System.Collections.IEnumerable ItemsSource
        {
            get { return (System.Collections.IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public ICommand RefreshCommand
        {
            get { return (ICommand)GetValue(RefreshCommandProperty); }
            set { SetValue(RefreshCommandProperty, value); }
        }


        public bool IsRunning
        {
            get { return (bool)GetValue(IsRunningProperty); }
            set { SetValue(IsRunningProperty, value); }
        }

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        public MultiSelectListView()
        {
            InitializeComponent();

            // Each binding names this control as its source, so it keeps working whatever
            // BindingContext the inner list inherits.
            customListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding("ItemsSource", BindingMode.Default, source: this));
            customListView.SetBinding(ListView.RefreshCommandProperty, new Binding("RefreshCommand", BindingMode.Default, source: this));
            customListView.SetBinding(ListView.IsRefreshingProperty, new Binding("IsRunning", BindingMode.Default, source: this));
        }

        /// <summary>
        /// Passes on the inner list's own sender, so subscribers receive the inner list rather than
        /// this control as sender. With no subscribers, the null-conditional call makes a tap do
        /// nothing.
        /// </summary>
        private async void customListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ItemTapped?.Invoke(sender, e);

            await System.Threading.Tasks.Task.CompletedTask;
        }
    }
}
