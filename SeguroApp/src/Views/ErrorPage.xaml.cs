/*
 * Lists every stored error log as a black label followed by a red separator label, rebuilding the
 * list each time the page appears.
 */
using SeguroApp.DataStore.Interfaces;
using SeguroApp.Models;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErrorPage : ContentPage
    {
        public ErrorPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// stackErros is cleared on every appearance before the stored logs are listed again.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The data store is resolved and queried on each appearance, so entries logged since
            // the last visit show up.
            var logRepository = DependencyService.Get<IDataStore<LogErro>>();
            var erros = logRepository.GetItems();

            stackErros.Children.Clear();

            foreach (var erro in erros)
            {
                stackErros.Children.Add(new Label()
                {
                    Text = erro.Erro,
                    TextColor = Color.Black
                });
                // A separator follows every entry, including the last, and with no logs the stack
                // stays empty.
                stackErros.Children.Add(new Label()
                {
                    Text = "_____________________________________",
                    TextColor = Color.Red
                });
            }
        }
    }
}
