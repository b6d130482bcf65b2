/*
 * Presents a list of options from the shared form view model and records one choice. LoadAsync
 * fills OpcoesRastreador through the view model and logs an analytics event. A tap clears every
 * option's IsSelected flag, sets it on the tapped item and logs the choice. The finally block then
 * releases IsBusy and calls NextStep, so the form advances even if the selection throws.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.VeiculoAuto
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RastradorView : ContentView, ILoadDataAsync
    {
        private readonly FormularioAutoPageViewModel _viewModel;

        public RastradorView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            // The binding context and the field used by the handlers are the same view model
            // instance, so bindings and code share one state.
            BindingContext = this._viewModel = viewModel;
        }

        public async System.Threading.Tasks.Task LoadAsync()
        {
            await _viewModel.VeiculoViewModel.GetOpcoesRastreador();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Campo Rastrador", new Dictionary<string, string>{
                { "Tela", "RastradorView" },
                { "Evento", "LoadAsync" }
            });
        }


        async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // While Rastreador is null or IsBusy is set, a tap returns here without advancing the
            // form.
            if (_viewModel.VeiculoViewModel.Rastreador == null || _viewModel.VeiculoViewModel.IsBusy)
                return;

            try
            {
                _viewModel.VeiculoViewModel.IsBusy = true;

                #region Deselect the current selected
                // Select with ToList runs only for its side effect. ToList forces the lazy
                // projection, so every option is cleared before the tapped one is set.
                _viewModel.VeiculoViewModel.OpcoesRastreador
                    .Select(c =>
                    {
                        c.IsSelected = false;
                        return c;
                    })
                    .ToList();
                #endregion



                // The cast throws if e.Item is not a ChaveValorViewModel. The catch logs the
                // error, and the finally block still advances.
                var itemTapped = (ChaveValorViewModel)e.Item;
                if (itemTapped != null)
                {
                    itemTapped.IsSelected = true;
                }

                DependencyService.Get<IAnalyticsService>()
                    .TrackInfo("Selecionou o Rastrador", new Dictionary<string, string>{
                        { "Tela", "RastradorView" },
                        { "Evento", "ItemsListView_ItemTapped" },
                        { "OpcaoEscolhida", $"{itemTapped?.Key}-{itemTapped?.Value}-{itemTapped?.Descricao}" }
                    });
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro Selecionando Rastrador");
            }
            finally
            {
                // IsBusy is reset before NextStep is awaited, so the guard is already released
                // while the next step runs.
                _viewModel.VeiculoViewModel.IsBusy = false;
                await _viewModel.NextStep();
            }
        }
    }
}
