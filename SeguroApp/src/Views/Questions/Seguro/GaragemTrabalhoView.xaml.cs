/*
 * Shows the work-garage question of the auto insurance form: LoadAsync fills the option list on
 * the shared view model, and tapping an option marks it as the only selection, logs the choice and
 * moves the form to its next step. Selection state lives on the option objects, and the view
 * model's IsBusy flag guards against overlapping taps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Seguro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GaragemTrabalhoView : ContentView, Infrastructure.Interfaces.ILoadDataAsync
    {
        private readonly FormularioAutoPageViewModel _viewModel;

        public GaragemTrabalhoView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await _viewModel.SeguroViewModel.GetOpcoesGaragemTrabalho();

            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Campo Garagem Trabalho", new Dictionary<string, string>
            {
                {"Tela", "GaragemTrabalhoView"},
                {"Evento", nameof(LoadAsync)}
            });
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps are ignored while an earlier tap is still being handled, or while
            // GaragemTrabalho is null.
            if (_viewModel.SeguroViewModel.GaragemTrabalho == null || _viewModel.SeguroViewModel.IsBusy)
                return;

            try
            {
                _viewModel.SeguroViewModel.IsBusy = true;

                // Select is lazy, so ToList is what actually runs the lambda and clears every
                // option's flag.
                _viewModel.SeguroViewModel.OpcoesGaragemTrabalho.Select(c =>
                {
                    c.IsSelected = false;

                    return c;
                }).ToList();

                // A null item casts to null, while an item of another type throws and lands in the
                // catch.
                var escolhido = (ChaveValorViewModel)e.Item;

                if (escolhido != null)
                    escolhido.IsSelected = true;

                DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou a Garagem Trabalho", new Dictionary<string, string>
                {
                    {"Tela", "GaragemTrabalhoView"},
                    {"Evento", nameof(ItemsListView_ItemTapped)},
                    {"OpcaoEscolhida", $"{escolhido?.Key}-{escolhido?.Value}-{escolhido?.Descricao}"}
                });
            }
            catch (Exception exception)
            {
                DependencyService.Get<IErrorService>()
                    .TrackError(exception, "Erro Selecionando Garagem Trabalho");
            }
            finally
            {
                _viewModel.SeguroViewModel.IsBusy = false;
                // Runs after the catch too, so the form advances even when the selection failed.
                await _viewModel.NextStep();
            }
        }
    }
}
