/*
 * Shows the usage-type options of an insurance form, using the page's FormularioAutoPageViewModel
 * as its binding context. LoadAsync fetches the options, and a tap marks the tapped option as the
 * only selected one, logs the choice to analytics and then advances the form.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Seguro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TipoUsoView : ContentView, ILoadDataAsync
    {
        /// <summary>
        /// Shared page view model, also set as the binding context.
        /// </summary>
        private readonly FormularioAutoPageViewModel _viewModel;

        public TipoUsoView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = _viewModel = viewModel;
        }

        public async System.Threading.Tasks.Task LoadAsync()
        {
            // Awaited first, so the analytics event is logged only after the fetch completes
            // without throwing.
            await _viewModel.SeguroViewModel.GetOpcoesTipoUso();

            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Campo TipoUso",
                  new System.Collections.Generic.Dictionary<string, string>
                  {
                        { "Tela", "TipoUsoView" },
                        { "Evento", "LoadAsync" }
                  });
        }

        async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps are ignored when TipoUso is null or while a tap is still being handled, since
            // IsBusy blocks re-entry.
            if (_viewModel.SeguroViewModel.TipoUso == null ||
                    _viewModel.SeguroViewModel.IsBusy)
                return;

            try
            {
                _viewModel.SeguroViewModel.IsBusy = true;

                // ToList forces the lazy Select to run, clearing every option's selection; without
                // it nothing would be cleared.
                _viewModel.SeguroViewModel.OpcoesTipoUso
                    .Select(c =>
                    {
                        c.IsSelected = false;
                        return c;
                    }).ToList();

                // A non-ChaveValorViewModel item throws here and is caught below; a null item
                // leaves all options cleared.
                var chave_valor = (ChaveValorViewModel)e.Item;
                if (chave_valor != null)
                    chave_valor.IsSelected = true;

                DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou o Tipo Uso",
                      new System.Collections.Generic.Dictionary<string, string>
                      {
                        { "Tela", "TipoUsoView" },
                        { "Evento", "ItemsListView_ItemTapped" },
                        { "OpcaoEscolhida", chave_valor?.Key + "-" + chave_valor?.Value + "-" + chave_valor?.Descricao },
                      });
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro Selecionando Tipo Uso");
            }
            finally
            {
                _viewModel.SeguroViewModel.IsBusy = false;
                // The form advances even when handling failed, after IsBusy is reset.
                await _viewModel.NextStep();
            }
        }
    }
}
