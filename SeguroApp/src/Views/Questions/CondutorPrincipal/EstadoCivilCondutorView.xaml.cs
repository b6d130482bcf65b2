/*
 * Presents the main driver's marital-status options and moves the form on once one is tapped.
 * LoadAsync fetches the options into the driver view model and logs the load. A tap clears
 * IsSelected on every option, marks the tapped one and logs the choice. The finally block then
 * clears IsBusy and calls NextStep, so the form advances even after a reported selection error.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.CondutorPrincipal {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstadoCivilCondutorView : ContentView, ILoadDataAsync {

        private readonly FormularioAutoPageViewModel _viewModel;

        public EstadoCivilCondutorView(FormularioAutoPageViewModel viewModel) {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync() {
            await _viewModel.CondutorPrincipalViewModel.GetOpcoesEstadoCivil();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Campo EstadoCivil CondutorPrincipal",
                new Dictionary<string, string> {
                    { "Tela", "EstadoCivilView" },
                    { "Evento", nameof(LoadAsync) }
                });
        }

        async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e) {
            // Taps are ignored while an earlier tap is still being handled, and also while
            // EstadoCivil is null.
            if(_viewModel.CondutorPrincipalViewModel.EstadoCivil == null || _viewModel.CondutorPrincipalViewModel.IsBusy) return;
            try {
                _viewModel.CondutorPrincipalViewModel.IsBusy = true;
                // ToList forces the lazy Select to run; without it no option would be deselected.
                _viewModel.CondutorPrincipalViewModel.OpcoesEstadoCivil.Select(c => {
                    c.IsSelected = false;
                    return c;
                }).ToList();

                var escolha = (ChaveValorViewModel)e.Item;
                if(escolha != null) {
                    escolha.IsSelected = true;
                }
                DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou o EstadoCivil CondutorPrincipal",
                 new Dictionary<string, string> {
                    { "Tela", "EstadoCivilView" },
                    { "Evento", nameof(ItemsListView_ItemTapped) },
                    { "OpcaoEscolhida", escolha?.Key + "-" + escolha?.Value +"-"+ escolha?.Descricao }
                 });
            } catch(Exception ex) {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro Selecionando Estado Civil");
            } finally {
                _viewModel.CondutorPrincipalViewModel.IsBusy = false;
                await _viewModel.NextStep();
            }
        }
    }
}
