/*
 * Asks whether the vehicle is used to commute to work. LoadAsync fetches the options for this
 * question and for its two follow-up questions, the work garage and the distance to work, at the
 * same time. A tap marks the tapped option as the only selected one, logs the choice and then
 * always moves on through NextStep. ChangeStep turns the chosen key into a map that tells which
 * follow-up views to show or skip.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.Views.Questions.Segurado;
using SeguroApp.ViewModels.Formularios;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Seguro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UtilizaIrTrabalhoView : ContentView, ILoadDataAsync, IChangeStep
    {
        private readonly FormularioAutoPageViewModel _viewModel;

        public UtilizaIrTrabalhoView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = this._viewModel = viewModel;
        }

        /// <summary>
        /// Returns view type to visibility. The answer "nao" calls MarcarSemUsoTrabalho and hides
        /// both follow-up views. Any other key, or no answer at all, shows both, because a null
        /// UsadoIrAoTrabalho makes ?.Key null, which is not "nao".
        /// </summary>
        public IDictionary<System.Type, bool> ChangeStep()
        {
            var views = new Dictionary<System.Type, bool>();
            if (_viewModel.SeguroViewModel.UsadoIrAoTrabalho?.Key == "nao")
            {
                _viewModel.MarcarSemUsoTrabalho();
                views.Add(typeof(GaragemTrabalhoView), false);
                views.Add(typeof(DistanciaAteTrabalhoView), false);
                return views;
            }

            views.Add(typeof(DistanciaAteTrabalhoView), true);
            views.Add(typeof(GaragemTrabalhoView), true);

            return views;
        }

        public async Task LoadAsync()
        {
            // The three requests run concurrently, and WhenAll faults if any of them does, so the
            // analytics event is logged only after all three complete.
            await Task.WhenAll(new List<Task>() {
                    _viewModel.SeguroViewModel.GetOpcoesUsadoTrabalho(),
                    _viewModel.SeguroViewModel.GetOpcoesGaragemTrabalho(),
                    _viewModel.SeguroViewModel.GetOpcoesDistanciaAteTrabalho()
                }
            );

            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Utiliza para ir ao Trabalho", new Dictionary<string, string>()
            {
                { "Tela","UtilizaIrTrabalhoView" },
                { "Evento","LoadAsync" }
            });
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // With no answer set, or a tap already being handled, the handler returns at once and
            // does not advance.
            if (_viewModel.SeguroViewModel.UsadoIrAoTrabalho == null || _viewModel.SeguroViewModel.IsBusy)
                return;

            try
            {
                _viewModel.SeguroViewModel.IsBusy = true;

                // Select is lazy, and ToList forces it to run, clearing IsSelected on every option
                // so that only the tapped one ends up selected.
                _viewModel.SeguroViewModel.OpcoesUsadoIrAoTrabalho.Select(c =>
                {
                    c.IsSelected = false;
                    return c;
                }).ToList();

                // The direct cast throws if the item is not a ChaveValorViewModel, and that
                // exception is handled by the catch below.
                var item = (ChaveValorViewModel)e.Item;

                if(item!=null)
                    item.IsSelected = true;
           
                DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou o Utiliza para ir ao Trabalho", new Dictionary<string, string>()
                {
                    {"Tela","UtilizaIrTrabalhoView" },
                    {"Evento","ItemsListView_ItemTapped"},
                    {"OpcaoEscolhida",item?.Key +"-"+item?.Value+"-"+item?.Descricao }
                });
            }
            catch (System.Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro Selecionando Usado para ir ao Trabalho");
            }
            finally
            {
                // The finally block clears the busy flag and advances even after an exception, so
                // a failed selection still moves to the next step.
                _viewModel.SeguroViewModel.IsBusy = false;
                await _viewModel.NextStep();
            }
        }
    }
}
