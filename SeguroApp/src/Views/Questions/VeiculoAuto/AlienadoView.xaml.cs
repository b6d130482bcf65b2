/*
 * Shows the Alienado options of the auto form and records the user's choice in the shared
 * FormularioAutoPageViewModel. LoadAsync must run first so that OpcoesAlienado is filled. A tap
 * then clears every option's IsSelected, marks the tapped one and moves the form on through
 * NextStep. IsBusy on VeiculoViewModel keeps taps from overlapping.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;

namespace SeguroApp.Views.Questions.VeiculoAuto
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlienadoView : ContentView,ILoadDataAsync
    {
        private readonly FormularioAutoPageViewModel _viewModel;

        public AlienadoView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await _viewModel.VeiculoViewModel.GetOpcoesAlienado();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Campo Alienado", new Dictionary<string, string>()
            {
                {"Tela","AlienadoView" },
                {"Evento","LoadAsync" }
            });
        }

        async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Ignores the tap while an earlier selection is still running, or while Alienado is
            // null.
            if (_viewModel.VeiculoViewModel.Alienado == null || _viewModel.VeiculoViewModel.IsBusy)
                return;

            try
            {
                //Desmarca todos os Itens
                _viewModel.VeiculoViewModel.IsBusy = true;
                // ToList forces the lazy Select to run over every option; without it, no
                // IsSelected flag would be cleared.
                _viewModel.VeiculoViewModel.OpcoesAlienado.Select(c => { c.IsSelected = false; return c; }).ToList();

                //Marca o Item Selecionado
                var item = (ChaveValorViewModel)e.Item;
                if (item != null)
                    item.IsSelected = true;

                DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou o Alienado", new Dictionary<string, string>()
                {
                    {"Tela","AlienadoView" },
                    {"Evento","ItemsListView_ItemTapped" },
                    {"OpcaoEscolhida",item?.Key+"-"+item?.Value+"-"+item?.Descricao},
                });
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro Selecionando Alienado");
            }
            finally
            {
                _viewModel.VeiculoViewModel.IsBusy = false;
                // Runs from finally, so the form advances even when the selection threw and the
                // error was only logged; IsBusy is cleared before the step.
                await _viewModel.NextStep();
            }
        }
    }
}
