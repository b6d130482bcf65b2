/*
 * Shows the residential garage options of the shared insurance form and records the user's choice.
 * LoadAsync fetches the options through the form's view model and logs an analytics event. A tap
 * clears every option's selection, marks the tapped one, logs it, and then advances the form.
 * IsBusy keeps a second tap from running while one is being handled.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Seguro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GaragemResidenciaView : ContentView, ILoadDataAsync
    {
        private readonly FormularioAutoPageViewModel _viewModel;

        public GaragemResidenciaView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            // The same instance backs the XAML bindings and these handlers, so selection changes
            // show in the list.
            BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await _viewModel.SeguroViewModel.GetOpcoesGaragemResidencia();

            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Campo Garagem Residencial",
                    new System.Collections.Generic.Dictionary<string, string>() { { "Tela", "GaragemResidenciaView" }, { "Evento", "LoadAsync" } });
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // An early return here also skips NextStep, so the form stays on this question.
            if (_viewModel.SeguroViewModel.GaragemResidencia == null || _viewModel.SeguroViewModel.IsBusy) return;

            try
            {
                _viewModel.SeguroViewModel.IsBusy = true;

                // Select is lazy, and ToList forces it to run, so without ToList no option would
                // be cleared.
                _viewModel.SeguroViewModel.OpcoesGaragemResidencia.Select(c => { c.IsSelected = false; return c; }).ToList();

                var selecionado = (ChaveValorViewModel)e.Item;
                if (selecionado != null) selecionado.IsSelected = true;

                DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou a Garagem Residencial",
                    new System.Collections.Generic.Dictionary<string, string>() { { "Tela", "GaragemResidenciaView" }, { "Evento", "ItemsListView_ItemTapped" }, { "OpcaoEscolhida", selecionado?.Key + "-" + selecionado?.Value + "-" + selecionado?.Descricao } });

            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro Selecionando Garagem Residencia");
            }
            finally
            {
                _viewModel.SeguroViewModel.IsBusy = false;
                // Runs even after a logged exception, so a failed selection still moves the form
                // forward.
                await _viewModel.NextStep();
            }
        }

    }
}
