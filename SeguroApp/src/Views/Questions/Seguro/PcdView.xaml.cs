/*
 * Shows the PCD options held by the shared form view model and records the user's pick. LoadAsync
 * fetches the options and logs an analytics event. A tap clears every option's selection, marks
 * the tapped one, logs it, then advances the form through NextStep. SeguroViewModel.IsBusy keeps
 * taps from overlapping.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Seguro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PcdView : ContentView, ILoadDataAsync
    {
        private readonly FormularioAutoPageViewModel _viewModel;

        public PcdView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();

            // The same view model instance serves as the XAML binding source and as the target of
            // the code-behind calls.
            BindingContext = _viewModel = viewModel;
        }
        public async Task LoadAsync()
        {
            await _viewModel.SeguroViewModel.GetOpcoesPcd();
            DependencyService.Get<SeguroApp.Services.Interfaces.IAnalyticsService>().TrackInfo("Carregou as Opções do Campo PCD",
            new Dictionary<string, string> {
                { "Tela", "PcdView" },
                { "Evento", nameof(LoadAsync )}});
        }
         
        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps are ignored while Pcd is null or an earlier tap is still being handled; in that
            // case NextStep is not reached.
            if(_viewModel.SeguroViewModel.Pcd == null || _viewModel.SeguroViewModel.IsBusy)
                return;

            try
            {
                _viewModel.SeguroViewModel.IsBusy = true;

                // ToList forces the deferred Select to run, so that each option is actually
                // deselected.
                _viewModel.SeguroViewModel.OpcoesPcd.Select(c =>
                {
                    c.IsSelected = false;
                    return c;
                }).ToList();

                var item = (ChaveValorViewModel)e.Item;

                if (item != null)
                    item.IsSelected = true;

                DependencyService.Get<SeguroApp.Services.Interfaces.IAnalyticsService>().TrackInfo("Selecionou o PCD",
                new Dictionary<string, string> {
                    { "Tela", "PcdView" },
                    { "Evento", nameof(ItemsListView_ItemTapped )},
                    { "OpcaoEscolhida", $"{item?.Key}-{item?.Value}-{item?.Descricao}" }});
            }
            catch (System.Exception ex)
            {
                DependencyService.Get<SeguroApp.Services.Interfaces.IErrorService>().TrackError(ex, "Erro Selecionando PCD");
            }
            finally
            {
                _viewModel.SeguroViewModel.IsBusy = false;
                // This runs in finally after IsBusy is reset, so the form moves on even when the
                // selection threw and the error was tracked.
                await _viewModel.NextStep();
            }
        }
    }
}
