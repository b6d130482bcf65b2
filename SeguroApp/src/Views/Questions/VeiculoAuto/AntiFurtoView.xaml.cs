/*
 * Anti-theft device question step of the auto insurance form. LoadAsync fills the option list
 * through the shared form view model. Tapping a list item makes that option the only selected one,
 * logs the choice and moves the form to its next step. The busy flag on the vehicle view model
 * blocks overlapping taps.
 */
using PerfilApi.Domain.Validator;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.VeiculoAuto
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AntiFurtoView : ContentView, ILoadDataAsync
    {
        /// <summary>
        /// Shared form view model and binding context; its vehicle sub-model holds the options, the
        /// selection and the busy flag.
        /// </summary>
        private readonly FormularioAutoPageViewModel _viewModel;

        public AntiFurtoView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await _viewModel.VeiculoViewModel.GetOpcoesAntiFurto();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Campo AntiFurto", new System.Collections.Generic.Dictionary<string, string>() { { "Tela", "AntiFurtoView" }, { "Evento", "LoadAsync" } });
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Until Antifurto is set, taps are ignored and the form does not advance. These
            // returns come before the try, so the finally block does not run.
            if (_viewModel.VeiculoViewModel.Antifurto is null)
                return;

            if (_viewModel.VeiculoViewModel.IsBusy)
                return;

            try
            {
                _viewModel.VeiculoViewModel.IsBusy = true;

                // Clears every option's flag. ToList forces the lazy Select to run; without it no
                // flag would change.
                _viewModel.VeiculoViewModel.OpcoesAntifurto
                    .Select(c =>
                    {
                        c.IsSelected = false;
                        return c;
                    })
                    .ToList();

                // The cast throws if the tapped item is not a ChaveValorViewModel. The catch logs
                // that, and the step still advances.
                var item = (ChaveValorViewModel)e.Item;

                if (item != null)
                    item.IsSelected = true;

                DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou o AntiFurto", new System.Collections.Generic.Dictionary<string, string>() { { "Tela", "AntiFurtoView" }, { "Evento", "ItemsListView_ItemTapped" }, { "OpcaoEscolhida", $"{item?.Key}-{item?.Value}-{item?.Descricao}" } });

            }
            catch (Exception er)
            {
                DependencyService.Get<IErrorService>().TrackError(er, "Erro Selecionando AntiFurto");
            }
            finally
            {
                _viewModel.VeiculoViewModel.IsBusy = false;
                // Runs in finally, after the busy flag is cleared, so the form moves on even when
                // the selection failed.
                await _viewModel.NextStep();
            }
        }
    }
}
