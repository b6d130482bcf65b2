/*
 * Lets the user choose one option from a tappable list, marks only that option as selected,
 * records the choice with the analytics service and then moves the form on. The view uses the form
 * view model it is given as its binding context and reads its CondutorPrincipalViewModel. That
 * nested view model's IsBusy flag blocks repeat taps while one tap is being handled. NextStep runs
 * after any tap that gets past the guard, even if an error was logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SeguroApp.Services.Interfaces;

namespace SeguroApp.Views.Questions.CondutorPrincipal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RelacaoSeguradoView : ContentView
    {
        private FormularioAutoPageViewModel _viewModel;

        public RelacaoSeguradoView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps are ignored while RelacaoSegurado is null or while an earlier tap is still
            // running, so NextStep cannot fire twice.
            if (_viewModel.CondutorPrincipalViewModel.RelacaoSegurado == null
                || _viewModel.CondutorPrincipalViewModel.IsBusy)
            {
                return;
            }

            try
            {
                _viewModel.CondutorPrincipalViewModel.IsBusy = true;


                // ToList forces the lazy Select to run, which clears IsSelected on every option so
                // that only the tapped one ends up selected.
                _viewModel.CondutorPrincipalViewModel.OpcoesRelacaoSegurado.Select(c => { c.IsSelected = false; return c; }).ToList();

                var option = (ChaveValorViewModel)e.Item;

                // When the item is null, nothing is selected, but the analytics entry is still
                // sent with empty parts, giving "--".
                if (option != null)
                    option.IsSelected = true;

                var analytics = DependencyService.Get<IAnalyticsService>();
                analytics.TrackInfo("Selecionou o RelacaoSegurado Condutor Principal",
                    new System.Collections.Generic.Dictionary<string, string>
                    {
                {"Tela","RelacaoSeguradoView"},
                {"Evento","ItemsListView_ItemTapped"},
                {"OpcaoEscolhida",$"{option?.Key}-{option?.Value}-{option?.Descricao}"}
                    });
            }
            catch (Exception ex)
            {
                var logger = DependencyService.Get<IErrorService>();
                logger.TrackError(ex, "Erro Selecionando RelacaoSegurado Condutor Principal");
            }
            finally
            {
                // This runs even after a logged exception, so the busy flag is cleared and
                // NextStep is still awaited.
                _viewModel.CondutorPrincipalViewModel.IsBusy = false;
                await _viewModel.NextStep();
            }

        }
    }
}
