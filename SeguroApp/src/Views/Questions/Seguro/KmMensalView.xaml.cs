/*
 * Lets the user pick one monthly-kilometre option from a list and then moves the form on.
 * LoadAsync fills the options through the shared view model, which is also the binding context,
 * and logs an analytics event. A tap clears every option's selection, marks the tapped one, logs
 * the choice and calls NextStep.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.ViewModels.Formularios;
using SeguroApp.Services.Interfaces;

namespace SeguroApp.Views.Questions.Seguro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KmMensalView : ContentView, ILoadDataAsync
    {
        readonly FormularioAutoPageViewModel _viewModel;

        public KmMensalView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            // Binding and handlers use the same view-model instance, so changes made in the tap
            // handler show in the bound list.
            BindingContext = this._viewModel = viewModel;
        }

        #region ILoadDataAsync Implementation

        public async System.Threading.Tasks.Task LoadAsync()
        {
            // Analytics runs only after this fetch completes without throwing.
            await _viewModel.SeguroViewModel.GetOpcoesKmMensal();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Campo KM Mensal", new Dictionary<string, string>
            {
                { "Tela", "KmMensalViews" },
                { "Evento", "LoadAsync" }
            });
        }

        #endregion

        async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps are ignored while KmMensal is null or another tap is being handled.
            if (_viewModel.SeguroViewModel.KmMensal is null || _viewModel.SeguroViewModel.IsBusy) return;

            try
            {
                _viewModel.SeguroViewModel.IsBusy = true;
                
                // ToList forces the lazy Select to run; without it no option would be cleared.
                _viewModel.SeguroViewModel.OpcoesKmMensal.Select(c => { c.IsSelected = false; return c; }).ToList();
                // A non-matching item makes this cast throw, and the catch below reports it.
                var chaveValor = (ChaveValorViewModel)e.Item;
                if (chaveValor != null) chaveValor.IsSelected = true;

                DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou o KMMensal", new Dictionary<string, string>
                {
                    { "Tela", "KmMensalViews" },
                    { "Evento", "ItemsListView_ItemTapped" },
                    { "OpcaoEscolhida", chaveValor?.Key + "-" + chaveValor?.Value + "-" + chaveValor?.Descricao }
                });
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, $"Erro Selecionando Km Mensal");
            }
            finally
            {
                _viewModel.SeguroViewModel.IsBusy = false;
                // Because this runs in finally, the form advances even when selecting or tracking
                // fails.
                await _viewModel.NextStep();
            }

        }
    }
}
