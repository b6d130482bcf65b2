/*
 * A step in a multi-step form where the user picks contact options from a list held by the shared
 * view model and accepts terms before moving on. LoadAsync fetches the options and logs an
 * analytics event. Initialize, item taps and the terms checkbox each recompute the same enabled
 * rule: at least one option selected and the terms checked. ChangeStep tells the caller whether
 * the HorárioAgendadoView step applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.SeguradoAuto
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EntrarEmContatoView : ContentView, ILoadDataAsync, IChangeStep, IInitializeView
    {
        /// <summary>
        /// This is shared state: every read and write in this view goes through its
        /// SeguradoViewModel.
        /// </summary>
        private readonly FormularioAutoPageViewModel _viewModel;
        public EntrarEmContatoView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();

            // The XAML bindings resolve against the same instance that the handlers below change.
            BindingContext = _viewModel = viewModel;
        }

        /// <summary>
        /// Always returns exactly one entry, for HorárioAgendadoView. For example, with
        /// "ligacao-horario-agendado" selected the value is true; with only other options selected,
        /// or none at all, it is false.
        /// </summary>
        public IDictionary<Type, bool> ChangeStep()
        {
            var dictControlAtividade = new System.Collections.Generic.Dictionary<Type, bool>();

            var opcaoEntrarEmContatoAgendarLigacao = _viewModel.SeguradoViewModel.OpcoesEntrarEmContato.Where(x => x.Key == "ligacao-horario-agendado" && x.IsSelected).ToList();

            if (opcaoEntrarEmContatoAgendarLigacao.Any())
            {
                dictControlAtividade.Add(typeof(HorárioAgendadoView), true);
            }
            else
            {
                dictControlAtividade.Add(typeof(HorárioAgendadoView), false);
            }

            return dictControlAtividade;
        }

        public async Task Initialize()
        {
            // Both the selection and the terms checkbox are checked here, so a revisited step starts
            // enabled only with an option picked and the terms accepted.
            _viewModel.SeguradoViewModel.IsEnabled = _viewModel.SeguradoViewModel.OpcoesEntrarEmContato.Where(x => x.IsSelected).Any() && cbx_termos.IsChecked;


            await Task.CompletedTask;
        }

        public async Task LoadAsync()
        {
            await _viewModel.SeguradoViewModel.GetOpcoesContato();


            // Sent only after the options fetch completes, so an exception thrown by
            // GetOpcoesContato skips this event.
            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções para entrar em contato", new System.Collections.Generic.Dictionary<string, string>
            {
                {"Tela", "EntrarEmContatoView"},
                {"Evento", "LoadAsync"}
            });
        }

        void MultiSelectListView_ItemTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            // The cast throws if the tapped item is some other type; the null check below covers
            // only a null item.
            var item = (ChaveValorViewModel)e.Item;

            if (item != null)
            {
                item.IsSelected = !item.IsSelected;
            }


            // Recomputed after the toggle so the flag follows the new selection, such as turning
            // false when the last selected option is deselected.
            _viewModel.SeguradoViewModel.IsEnabled = _viewModel.SeguradoViewModel.OpcoesEntrarEmContato.Where(x => x.IsSelected).Any() && cbx_termos.IsChecked;

            DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou opção de Contato", new System.Collections.Generic.Dictionary<string, string> 
            { 
                { "Tela", "EntrarEmContatoView"} ,
                { "Evento", "MultiSelectListView_ItemTapped"},
                { "OpcaoEscolhida", item?.Key + "-" + item?.Value + "-" + item?.Descricao }
            
            });



        }

        private async void OpenTermosUso_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new WebViewPage("https://portal.example/Home/TermosDeUso"));
        }

        private async void OpenPoliticaPrivacidade_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new WebViewPage("https://portal.example/Home/PoliticaPrivacidade"));
        }

        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // When the terms are unchecked this always yields false, whatever is selected.
            _viewModel.SeguradoViewModel.IsEnabled = _viewModel.SeguradoViewModel.OpcoesEntrarEmContato.Where(x => x.IsSelected).Any() && cbx_termos.IsChecked;


            if (cbx_termos.IsChecked)
            {
                // Acts as a default choice: checking the terms with nothing selected marks every
                // option keyed "whatsapp". If no such option exists, nothing changes and the flag
                // stays false.
                if (!_viewModel.SeguradoViewModel.OpcoesEntrarEmContato.Where(x => x.IsSelected).Any())
                {
                    foreach (var item in _viewModel.SeguradoViewModel.OpcoesEntrarEmContato.Where(x => x.Key == "whatsapp"))
                    {
                        item.IsSelected = true;
                    }

                    // Needed because the default selection above may have made the earlier result
                    // stale.
                    _viewModel.SeguradoViewModel.IsEnabled = _viewModel.SeguradoViewModel.OpcoesEntrarEmContato.Where(x => x.IsSelected).Any() && cbx_termos.IsChecked;


                }


            }



        }
    }
}
