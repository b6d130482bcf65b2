/*
 * Loads the UsadoResidentes options into the shared SeguroViewModel and logs that event. A tap
 * clears every option's selection, selects the tapped one, logs it and then advances the form.
 * ChangeStep later uses the chosen key to decide the flag for FaixaEtariaDepententesView.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Seguro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UsadoResidentesView : ContentView, ILoadDataAsync, IChangeStep
    {
        private readonly FormularioAutoPageViewModel _viewModel;

        public UsadoResidentesView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public IDictionary<Type, bool> ChangeStep()
        {
            var estado = new Dictionary<Type, bool>();
            // A chosen key of "0" clears the residents data and maps the dependents step to false.
            // Any other key, or no selection at all, maps it to true.
            if (_viewModel.SeguroViewModel.UsadoResidentes?.Key == "0")
            {
                _viewModel.SeguroViewModel.MarcarNaoUsadoResidentes();
                estado.Add(typeof(FaixaEtariaDepententesView), false);
            }
            else
                estado.Add(typeof(FaixaEtariaDepententesView), true);

            return estado;
        }

        public async Task LoadAsync()
        {
            await _viewModel.SeguroViewModel.GetOpcoesUsadoResidentes();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Campo UsadoResidentes",
                new Dictionary<string, string>()
                {
                    {"Tela","UsadoResidentesView"},
                    {"Evento","LoadAsync"}
                });
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps are ignored while another tap is being handled (IsBusy) or when there is no
            // current value. These early returns happen before the try, so NextStep is not called.
            if (_viewModel.SeguroViewModel.UsadoResidentes == null || _viewModel.SeguroViewModel.IsBusy)
                return;
            try
            {
                _viewModel.SeguroViewModel.IsBusy = true;
                // Select is used here only for its side effect. ToList forces the deferred query
                // to run; without it, no option would be deselected.
                _viewModel.SeguroViewModel.OpcoesUsadoResidentes.Select(c =>
                {
                    c.IsSelected = false;
                    return c;
                }).ToList();

                // A non-ChaveValorViewModel item makes this cast throw, and the catch below
                // records the error.
                var item = (ChaveValorViewModel)e.Item;
                if (item != null)
                    item.IsSelected = true;

                DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou o UsadoResidentes",
                    new Dictionary<string, string>()
                    {
                        {"Tela","UsadoResidentesView"},
                        {"Evento","ItemsListView_ItemTapped"},
                        { "OpcaoEscolhida",item?.Key+"-"+item?.Value+"-"+item?.Descricao }
                    });
            }
            catch (Exception exception)
            {
                DependencyService.Get<IErrorService>().TrackError(exception, "Erro Selecionando UsadoResidentes");
            }
            finally
            {
                _viewModel.SeguroViewModel.IsBusy = false;
                // This runs in finally, so the form moves to the next step even after an error,
                // once IsBusy is cleared.
                await _viewModel.NextStep();
            }
        }
    }
}
