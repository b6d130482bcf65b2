/*
 * Shows the progress of a quote submission. Each time the page appears it sets a status message,
 * asks the view model whether the quote can be handled online, and then either connects to the
 * quote hub or swaps the progress animation for a "received" message. Exceptions are reported
 * through the error service, and IsEnabledOK is set to true whatever the outcome.
 */
using PerfilApi.Domain.Entities;
using SeguroApp.DataStore.Interfaces;
using SeguroApp.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Formularios
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalcularCotacaoPage : ContentPage
    {
        readonly CalcularCotacaoPageViewModel _viewModel;
        Perfil perfil;

        public CalcularCotacaoPage(Perfil perfil)
        {
            InitializeComponent();

            // The view model receives the profile and this page's Navigation, and the same
            // instance serves as the binding source.
            BindingContext = _viewModel = new CalcularCotacaoPageViewModel(perfil, this.Navigation);

        }

        protected override async void OnAppearing()
        {

            base.OnAppearing();

            // This runs on every appearance, so returning to the page repeats the whole check.
            await Initialize();

        }

        public async Task Initialize()
        {
            try
            {

                _viewModel.MessageStatusCotacao = "Enviando sua Cotação..";


                var networkCheck = await _viewModel.CheckCotacaoOnLine();

                // The busy flags are set only after the online check has finished.
                _viewModel.IsBusy = true;
                _viewModel.CotacaoEmAndamento = true;

                if (networkCheck)
                {
                    await _viewModel.ConectarHubCotacao();
                }
                else
                {
                    lblTextoPrincipal.Text = "Recebemos sua cotação!" + Environment.NewLine + " Muito em breve te enviaremos o resultado, geralmente demora 5 minutos!";
                    animacaoAndamento.IsVisible = false;
                    animacaoCotacao.IsVisible = true;
                }

            }
            catch (Exception x)
            {
                DependencyService.Get<Services.Interfaces.IErrorService>().TrackError(x, "Erro Salvando o Seguro");
            }
            finally
            {
                // This is in the finally block, so it also runs after a caught exception.
                _viewModel.IsEnabledOK = true;
            }
        }

    }
}
