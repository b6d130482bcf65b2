/*
 * Shows the gender choices for the main driver and moves the form forward once one is picked.
 * LoadAsync fills the option list through the shared form view model, then logs an analytics
 * event. A tap clears the selection on every option, marks the tapped one, logs the choice and
 * then calls NextStep. The IsBusy flag on the driver view model stops a second tap from running
 * while one is still being handled.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.Views.Questions.CondutorPrincipal;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.CondutorPrincipal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GeneroCondutorView : ContentView, ILoadDataAsync
    {
        /// <summary>
        /// This is also the binding context, so the XAML and this code-behind read and write the
        /// same option list and flags.
        /// </summary>
        private readonly FormularioAutoPageViewModel _viewModel;

        public GeneroCondutorView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            // The options are fetched before the analytics call, so the event is only logged after
            // loading has finished.
            await _viewModel.CondutorPrincipalViewModel.GetOpcoesGenero();

            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Campo Genero CondutorPrincipal", new System.Collections.Generic.Dictionary<string, string>
            {
                { "Tela", "GeneroView" },
                { "Evento", "LoadAsync" }
            });
        }

        async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps are ignored while Genero is null or while another tap is still being processed.
            if (_viewModel.CondutorPrincipalViewModel.Genero == null || _viewModel.CondutorPrincipalViewModel.IsBusy)
            {
                return;
            }

            try
            {
                _viewModel.CondutorPrincipalViewModel.IsBusy = true;

                // ToList forces the lazy Select to run; without it no option would be cleared.
                // Clearing every option first leaves only the tapped item selected.
                _viewModel.CondutorPrincipalViewModel.OpcoesGenero.Select(c =>
                {
                    c.IsSelected = false;
                    return c;
                }).ToList();

                // If the tapped item is of any other type, this cast throws and control goes to
                // the catch block.
                var item = (ChaveValorViewModel)e.Item;

                if (item != null)
                {
                    item.IsSelected = true;
                }

                // If item is null, the logged option string becomes just "--".
                DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou o Genero CondutorPrincipal", new System.Collections.Generic.Dictionary<string, string>
                {
                    { "Tela", "GeneroView" },
                    { "Evento", "ItemsListView_ItemTapped" },
                    { "OpcaoEscolhida", item?.Key + "-" + item?.Value + "-" + item?.Descricao }
                });
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro Selecionando Genero CondutorPrincipal");
            }
            finally
            {
                // This runs even after an error, so the busy flag is always reset and the form
                // still advances to the next step.
                _viewModel.CondutorPrincipalViewModel.IsBusy = false;
                await _viewModel.NextStep();
            }
        }
    }
}
