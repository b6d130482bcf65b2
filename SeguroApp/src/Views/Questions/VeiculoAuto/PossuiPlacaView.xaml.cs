/*
 * Drives the form step that asks whether the vehicle has a plate. The constructor shares the
 * form's view model as the binding context. LoadAsync fetches the answer options and logs an
 * analytics event. A tap marks only the tapped option as selected, logs it, and then advances the
 * form. ChangeStep tells the form whether the PlacaView step stays enabled, based on the chosen
 * answer's key.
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

namespace SeguroApp.Views.Questions.VeiculoAuto
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PossuiPlacaView : ContentView, ILoadDataAsync, IChangeStep
    {
        private readonly FormularioAutoPageViewModel _viewModel;

        public PossuiPlacaView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await _viewModel.VeiculoViewModel.GetOpcoesPossuiPlaca();

            DependencyService.Get<IAnalyticsService>(DependencyFetchTarget.GlobalInstance).TrackInfo("Carregou as Opções do Campo PossuiPlaca",
                new Dictionary<string, string>
                {
                    {"Tela", "PossuiPlacaView"},
                    {"Evento", "LoadAsync"}
                });
        }

        public IDictionary<Type, bool> ChangeStep()
        {
            var menuDict = new Dictionary<Type, bool>();

            // Only the key "nao" disables PlacaView; a null answer or any other key, such as
            // "sim", leaves it enabled (true).
            if (_viewModel.VeiculoViewModel.PossuiPlaca?.Key == "nao")
            {
                menuDict.Add(typeof(PlacaView), false);
            }
            else
            {
                menuDict.Add(typeof(PlacaView), true);
            }

            return menuDict;
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The IsBusy check makes extra taps return early while one selection is still being
            // handled.
            if (_viewModel.VeiculoViewModel.PossuiPlaca == null || _viewModel.VeiculoViewModel.IsBusy)
            {
                return;
            }

            try
            {
                _viewModel.VeiculoViewModel.IsBusy = true;

                // ToList forces the lazy Select to run. Without it, no option's IsSelected would
                // be cleared before the tapped one is marked.
                _viewModel.VeiculoViewModel.OpcoesPossuiPlaca.Select(c =>
                    {
                        c.IsSelected = false;
                        return c;
                    })
                    .ToList();

                // The cast throws if the tapped item is not a ChaveValorViewModel; the catch below
                // logs that error.
                var item = (ChaveValorViewModel)e.Item;

                if (item != null)
                {
                    item.IsSelected = true;
                }

                DependencyService.Get<IAnalyticsService>(DependencyFetchTarget.GlobalInstance).TrackInfo("Selecionou o PossuiPlaca",
                    new Dictionary<string, string>
                    {
                        {"Tela", "PossuiPlacaView"},
                        {"Evento", "ItemsListView_ItemTapped"},
                        {"OpcaoEscolhida", $"{item?.Key}-{item?.Value}-{item?.Descricao}"}
                    });
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>(DependencyFetchTarget.GlobalInstance).TrackError(ex, "Erro Selecionando PossuiPlaca");
            }
            finally
            {
                // This runs in finally, so IsBusy is reset and the form advances even after an
                // error was logged.
                _viewModel.VeiculoViewModel.IsBusy = false;

                await _viewModel.NextStep();
            }
        }
    }
}
