/*
 * Loads the truck circulation-region options and handles a tap on one: it clears every option's
 * selection, marks the tapped one and moves the form to its next step. The nested truck view
 * model's IsBusy flag makes taps ignored while one is being handled.
 */
using System.Threading.Tasks;
using SeguroApp.ViewModels.Formularios;
using SeguroApp.Infrastructure.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SeguroApp.Services.Interfaces;
using System;
using System.Linq;

namespace SeguroApp.Views.Questions.Caminhao
{


    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegiaoCirculacaoView : ContentView, ILoadDataAsync
    {
        readonly FormularioAutoPageViewModel _viewModel;
        public RegiaoCirculacaoView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await _viewModel.CaminhaoViewModel.GetOpcoesRegiaoCirculacao();
        }

        async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps are ignored while RegiaoCirculacao is null or a previous tap is still being
            // handled.
            if (_viewModel.CaminhaoViewModel.RegiaoCirculacao == null || _viewModel.CaminhaoViewModel.IsBusy)
                return;


            try
            {
                _viewModel.CaminhaoViewModel.IsBusy = true;
                // ToList forces the deferred Select to run, so the lambda clears IsSelected on
                // every option.
                _viewModel.CaminhaoViewModel.OpcoesRegiaoCirculacao.Select(c => 
                {
                    c.IsSelected = false; 
                    return c; 
                }).ToList();

                // A tapped item of another type throws here; the catch logs it.
                var item = (ChaveValorViewModel)e.Item;
                if (item != null)
                {
                    item.IsSelected = true;
                }
                

            }
            catch (Exception ex)
            {
                Xamarin.Forms.DependencyService.Get<IErrorService>()
                    .TrackError(ex, "Erro Selecionando Região de Circulação");
            }
            finally
            {
                // Runs even after an error, so IsBusy is reset and the form still advances.
                _viewModel.CaminhaoViewModel.IsBusy = false;
                await _viewModel.NextStep();
            }
        }
    }
}
