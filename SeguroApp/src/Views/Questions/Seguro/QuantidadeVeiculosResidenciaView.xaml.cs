/*
 * Shows the choices for how many vehicles the residence has and records the user's pick on the
 * shared form view model. LoadAsync fetches the options through SeguroViewModel and logs an
 * analytics event. A tap clears IsSelected on every option, marks the tapped one, logs it, then
 * advances the form through NextStep, with IsBusy guarding against overlapping taps.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Seguro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuantidadeVeiculosResidenciaView : ContentView, ILoadDataAsync
    {
        readonly FormularioAutoPageViewModel _viewModel;
        public QuantidadeVeiculosResidenciaView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync() 
        {
            await _viewModel.SeguroViewModel.GetQuantidadeVeiculosResidencia();
            DependencyService.Get<Services.Interfaces.IAnalyticsService>().TrackInfo("Carregou as Opções do Campo QuantidadeVeiculosResidencia",
                new Dictionary<string, string> { { "Tela", nameof(QuantidadeVeiculosResidenciaView) }, { "Evento", nameof(LoadAsync) } });
        } 

        async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // This return happens before the try, so a tap while busy or while
            // QuantidadeVeiculosResidencia is null does not advance the form.
            if (_viewModel.SeguroViewModel.QuantidadeVeiculosResidencia == null || _viewModel.SeguroViewModel.IsBusy)
                return;

            try
            {
                _viewModel.SeguroViewModel.IsBusy = true;
                // ToList forces the lazy Select to run; without it no option would be cleared.
                _viewModel.SeguroViewModel.OpcoesQuantidadeVeiculosResidencia.Select(c => {
                    c.IsSelected = false; 
                    return c;
                }).ToList();

                // A non-null item of another type throws here, and the catch reports it.
                var opcaoSelecionada = (ChaveValorViewModel)e?.Item;

                if (opcaoSelecionada != null)
                    opcaoSelecionada.IsSelected = true;

                DependencyService.Get<Services.Interfaces.IAnalyticsService>().TrackInfo("Selecionou o QuantidadeVeiculosResidencia",
                    new Dictionary<string, string> {
                        { "Tela", nameof(QuantidadeVeiculosResidenciaView) },
                        { "Evento", nameof(ItemsListView_ItemTapped) },
                        { "OpcaoEscolhida", $"{opcaoSelecionada?.Key}-{opcaoSelecionada?.Value}-{opcaoSelecionada?.Descricao}" }
                    });
            }
            catch (Exception ex) 
            {
                DependencyService.Get<Services.Interfaces.IErrorService>().TrackError(ex, "Erro Selecionando QuantidadeVeiculosResidencia");
            } 
            finally
            {
                // Busy is released before NextStep, so the flow still moves on after a failed or
                // empty selection.
                _viewModel.SeguroViewModel.IsBusy = false;
                await _viewModel.NextStep();
            }
        }
    }
}
