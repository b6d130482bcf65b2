/*
 * Shows the ZeroKM options held by the shared form view model and handles choosing one of them.
 * LoadAsync fetches the options through the vehicle view model and then logs an analytics event. A
 * tap clears the highlight on every option, marks the tapped one, logs the choice and moves the
 * form to its next step.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Analytics;
using SeguroApp.Services.Interfaces;
using System.Linq;

namespace SeguroApp.Views.Questions.VeiculoAuto
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ZeroKMView : ContentView, ILoadDataAsync
    {
        private readonly FormularioAutoPageViewModel _viewModel;

        public ZeroKMView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            // The view binds to the same view model the form passes in, so the option marked here
            // is visible to the rest of the form.
            BindingContext = _viewModel = viewModel;

        }

        public async Task LoadAsync()
        {
            // If fetching the options throws, the analytics event below is not sent.
            await _viewModel.VeiculoViewModel.GetOpcoesCarroZero();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Campo ZeroKM",
               new System.Collections.Generic.Dictionary<string, string>() { { "Tela", "ZeroKMView" }, { "Evento", "LoadAsync" } });
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // A tap is ignored while ZeroKm is null or IsBusy is set, and in that case the form
            // does not advance.
            if (_viewModel.VeiculoViewModel.ZeroKm == null || _viewModel.VeiculoViewModel.IsBusy)
                return;
            try
            {
                /*destaca o item selecionado*/
                _viewModel.VeiculoViewModel.IsBusy = true;
                // ToList forces the lazy Select to run, which clears IsSelected on every option so
                // that only the tapped item stays highlighted.
                _viewModel.VeiculoViewModel.OpcoesZeroKilometro.Select(c => { c.IsSelected = false; return c; })
                    .ToList();

                var item = (ChaveValorViewModel)e.Item;
                if (item != null)
                    item.IsSelected = true;
                DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou o ZeroKM",
                    new System.Collections.Generic.Dictionary<string, string>() {
                        { "Tela", "ZeroKMView" },
                        { "Evento", "ItemsListView_ItemTapped" },
                        { "OpcaoEscolhida", ( item?.Key+"-" + item?.Value + "-" + item?.Descricao) }
                    });
            }
            catch(Exception exception)
            {
                DependencyService.Get<IErrorService>().TrackError(exception,"Erro Selecionando ZeroKM");
            }
            finally
            {
                _viewModel.VeiculoViewModel.IsBusy = false;
                // Because this runs in finally, IsBusy is cleared and the form advances even when
                // marking or logging the option threw.
                await _viewModel.NextStep();
            }
        }
    }
}
