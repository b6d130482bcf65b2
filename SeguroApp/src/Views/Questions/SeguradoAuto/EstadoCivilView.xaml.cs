/*
 * Presents the insured person's marital-status question as one step of the auto-insurance form,
 * bound to the shared form view model. LoadAsync fills the option list through the insured
 * sub-view-model and logs an analytics event. A tap on a list item makes that option the only
 * selected one, logs the choice and then moves the form to its next step. The sub-view-model's
 * IsBusy flag keeps a second tap from being handled while one is in progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.ViewModels.Formularios;
using SeguroApp.Services.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.SeguradoAuto
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstadoCivilView : ContentView, ILoadDataAsync
    {
        readonly FormularioAutoPageViewModel _viewModel;
        public EstadoCivilView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            // The field and BindingContext hold the same instance, so the XAML bindings show
            // exactly the options that the tap handler changes.
            BindingContext = _viewModel = viewModel;
        }

        public async System.Threading.Tasks.Task LoadAsync()
        {
            await _viewModel.SeguradoViewModel.GetOpcoesEstadoCivil();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Campo EstadoCivil Segurado", new Dictionary<string, string>
                                                             {
                                                                 {"Tela", "EstadoCivilView"},
                                                                 {"Evento", "LoadAsync"}
                                                             });
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // A tap is ignored while an earlier tap is still being handled, or while EstadoCivil
            // is null.
            if (_viewModel.SeguradoViewModel.EstadoCivil == null || _viewModel.SeguradoViewModel.IsBusy)
                return;

            try
            {
                _viewModel.SeguradoViewModel.IsBusy = true;
                // ToList forces the lazy Select to run, which clears every option before the
                // tapped one is set; without it, no flag would change.
                _viewModel.SeguradoViewModel.OpcoesEstadoCivil.Select(c => { c.IsSelected = false; return c; }).ToList();
                // If the tapped item is not a ChaveValorViewModel, this cast throws; the catch
                // logs the error and the finally block still advances the form.
                var item = (ChaveValorViewModel)e.Item;
                if (item != null)
                {
                    item.IsSelected = true;
                }

                DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou o EstadoCivil Segurado", new Dictionary<string, string>
                                                             {
                                                                 {"Tela", "EstadoCivilView"},
                                                                 {"Evento", "ItemsListView_ItemTapped"},
                                                                 {"OpcaoEscolhida", $"{item?.Key}-{item?.Value}-{item?.Descricao}"},
                                                             });

            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro Selecionando Estado Civil");
            }
            finally
            {
                _viewModel.SeguradoViewModel.IsBusy = false;
                // This runs after IsBusy is cleared, so the form reaches the next step whether or
                // not the selection succeeded.
                await _viewModel.NextStep();
            }
        }
    }
}
