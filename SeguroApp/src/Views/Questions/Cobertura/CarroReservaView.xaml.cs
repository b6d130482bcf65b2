/*
 * Lets the user choose one reserve-car option from the shared CoberturaCustomizadaPageViewModel,
 * which also serves as binding context. LoadAsync asks the view model to fetch the options. Each
 * tap resets all selections, marks the tapped item, records an analytics event and moves on
 * through NextStep. A help button shows a generic modal with a fixed title and explanation text.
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

    public partial class CarroReservaView : ContentView, ILoadDataAsync
    {
        private readonly CoberturaCustomizadaPageViewModel _viewModel;

        public CarroReservaView(CoberturaCustomizadaPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await _viewModel.GetOpcoesCarroReserva();

            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Campo Genero Segurado", new Dictionary<string, string> { ["Tela"] = "GeneroView", ["Evento"] = "LoadAsync" } );
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // ToList forces the lazy Select to execute, and that is the only thing that clears
            // IsSelected on each option before the tapped one is marked.
            _viewModel.OpcoesCarroReserva.Select(c => { c.IsSelected = false; return c; }).ToList();

            ChaveValorViewModel item = (ChaveValorViewModel)e.Item;
            if (item != null)
            {
                item.IsSelected = true;
            }

            // If the tapped item is null, each null-conditional part becomes empty and the logged
            // choice reads "--".
            DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou o Carro Reserva", new Dictionary<string, string> { ["Tela"] = "CarroReservaView", ["Evento"] = "ItemsListView_ItemTapped", ["OpcaoEscolhida"] = item?.Key + "-" + item?.Value + "-" + item?.Descricao });

            await _viewModel.NextStep();
        }

        private async void OpenGenericModal(object sender, System.EventArgs e)
        {
            await Navigation.PushModalAsync(new HelpModalPage("Porque preciso preencher esse dado e como ele será usado?", "Esse dado é necessário para que a seguradora nos retorne com a precificação adequada as informações prestadas e para que possamos nos comunicar com você, lhe enviando os orçamentos, propostas, documentações pertinentes a suas solicitações, bem como, lhe ajudar com eventuais dúvidas."));
        }
    }
}
