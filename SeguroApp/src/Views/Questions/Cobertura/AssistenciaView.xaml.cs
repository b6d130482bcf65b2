/*
 * Lets the user pick one assistance option from a list held by the shared
 * CoberturaCustomizadaPageViewModel, which is also the binding context. LoadAsync must run first
 * so the view model fills its option list. A tap then clears every option's selection, marks the
 * tapped one, logs it and asks the view model to advance with NextStep. A help button opens a
 * modal page.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.ViewModels;
using SeguroApp.ViewModels.Formularios;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SeguroApp.Views.Questions.Cobertura
{
    using Services.Interfaces;
    using System.Collections.Generic;

    public partial class AssistenciaView : ContentView, ILoadDataAsync
    {
        private readonly CoberturaCustomizadaPageViewModel _viewModel;

        public AssistenciaView(CoberturaCustomizadaPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await _viewModel.GetOpcoesAssistencia();

            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Campo Assistencia", new Dictionary<string, string> { ["Tela"] = "GeneroView", ["Evento"] = "LoadAsync" } );
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Select is lazy, so ToList is what actually runs the lambda and clears IsSelected on
            // every option; without it no option would be reset before the new choice is marked.
            _viewModel.OpcoesAssistencia.Select(c => { c.IsSelected = false; return c; }).ToList();

            ChaveValorViewModel item = (ChaveValorViewModel)e.Item;
            if (item != null)
            {
                item.IsSelected = true;
            }

            DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou a Assistencia", new Dictionary<string, string> { ["Tela"] = "AssistenciaView", ["Evento"] = "ItemsListView_ItemTapped", ["OpcaoEscolhida"] = item?.Key + "-" + item?.Value + "-" + item?.Descricao } );

            await _viewModel.NextStep();
        }

        private async void OpenGenericModal(object sender, System.EventArgs e)
        {
            await Navigation.PushModalAsync(new HelpAssistenciaModalPage());
        }
    }
}
