/*
 * Shows the nationality options held by the shared checkout view model and loads them when asked.
 * When an option is tapped, it becomes the single selected option and checkout moves to its next
 * step. A conversion metric is sent on a background task after loading and after each selection.
 */
using Lottie.Forms;
using PerfilApi.Domain.Validator;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NacionalidadeView : ContentView, ILoadDataAsync
    {
        private readonly CheckoutPageViewModel _viewModel;
        public NacionalidadeView(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await _viewModel.GetOpcoesNacionalidade();
            _ = Task.Run(() => _viewModel.SendMetricaConversao("Carregou as Opções de Nacionalidade"));
        }

        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Select with ToList is used only to clear IsSelected on every option; the list it
            // builds is thrown away.
            _viewModel.OpcoesNacionalidade.Select(c =>
            {
                c.IsSelected = false;
                return c;
            }).ToList();
            var item = (ChaveValorViewModel)e.Item;
            if (item != null)
            {
                item.IsSelected = true;
                _ = Task.Run(() => _viewModel.SendMetricaConversao("Selecionou a Opção de Nacionalidade"));
            }
            // NextStep runs even when the tapped item is null, leaving every option cleared.
            await _viewModel.NextStep();
        }
    }
}
