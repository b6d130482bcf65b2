/*
 * Lets the user toggle scheduled-contact time options and keeps SeguradoViewModel.IsEnabled true
 * only while at least one OpcoesHorario item is selected. LoadAsync fetches the options,
 * Initialize and each tap recompute the flag, and loads and taps are reported to analytics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Infrastructure.Templates;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.SeguradoAuto
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HorárioAgendadoView : ContentView, ILoadDataAsync, IInitializeView
    {
        /// <summary>
        /// Also the BindingContext, so XAML bindings and this code share its state.
        /// </summary>
        readonly FormularioAutoPageViewModel _viewModel;
        public HorárioAgendadoView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public async Task Initialize()
        {
            // Recomputes from selections already held; with no options or none selected the flag
            // becomes false.
            _viewModel.SeguradoViewModel.IsEnabled = _viewModel.SeguradoViewModel.OpcoesHorario.Where(x => x.IsSelected).Any();
            await Task.CompletedTask;
        }

        public async Task LoadAsync()
        {
            await _viewModel.SeguradoViewModel.GetOpcoesHorario();
            // Rastreia o evento da tela
            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções de Horário para contato agendado",
                new Dictionary<string, string> { { "Tela", "HorárioAgendadoView" }, { "Evento", "LoadAsync" } });
        }

        void MultiSelectListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var currentItem = (ChaveValorViewModel)e.Item;
            // A null item skips the toggle, but the flag is still recomputed and the option is
            // logged as "--", since null concatenates as empty.
            if (currentItem != null)
                currentItem.IsSelected = !currentItem.IsSelected;

            // Deselecting the last chosen option turns the flag back off.
            _viewModel.SeguradoViewModel.IsEnabled = _viewModel.SeguradoViewModel.OpcoesHorario.Where(x => x.IsSelected).Any();

            // Rastreia o evento da tela
            DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou o Horário Agendado",
                new Dictionary<string, string> { { "Tela", "HorárioAgendadoView" }, { "Evento", "ItemsListView_ItemTapped" },
                    { "OpcaoEscolhida", currentItem?.Key + "-" + currentItem?.Value + "-" + currentItem?.Descricao } });
        }
    }
}
