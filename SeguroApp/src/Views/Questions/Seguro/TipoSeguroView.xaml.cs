using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Seguro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TipoSeguroView : ContentView, ILoadDataAsync, IChangeStep
    {
        private readonly FormularioAutoPageViewModel _viewModel;

        public TipoSeguroView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public async Task LoadAsync()
        {
            await _viewModel.SeguroViewModel.GetTiposSeguro();

            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Campo TipoSeguro",
                new Dictionary<string, string>
                {
                    {"Tela", "TipoSeguroView"},
                    {"Evento", "LoadAsync"}
                });
        }

        /// <summary>
        /// The previous insurer, bonus class and end of the previous policy feed only the renewal
        /// record, so a new insurance skips those steps.
        /// </summary>
        public IDictionary<Type, bool> ChangeStep()
        {
            var renovacao = !_viewModel.SeguroViewModel.IsSeguroNovo;
            return new Dictionary<Type, bool>
            {
                { typeof(SeguradoraView), renovacao },
                { typeof(ClasseBonusView), renovacao },
                { typeof(DataVigenciaAnteriorView), renovacao }
            };
        }

        /// <summary>
        /// Runs after the two-way SelectedItem binding has set TipoSeguro, so a null value means
        /// nothing is picked yet; a tap while busy is ignored.
        /// </summary>
        private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (_viewModel.SeguroViewModel.TipoSeguro == null || _viewModel.SeguroViewModel.IsBusy)
                return;

            try
            {
                _viewModel.SeguroViewModel.IsBusy = true;

                _viewModel.SeguroViewModel.OpcoesTipoSeguro.Select(c =>
                {
                    c.IsSelected = false;
                    return c;
                }).ToList();

                var chaveValor = (ChaveValorViewModel)e.Item;
                if (chaveValor != null)
                    chaveValor.IsSelected = true;

                DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou o TipoSeguro",
                    new Dictionary<string, string>
                    {
                        {"Tela", "TipoSeguroView"},
                        {"Evento", "ItemsListView_ItemTapped"},
                        {"OpcaoEscolhida", chaveValor?.Key + "-" + chaveValor?.Value + "-" + chaveValor?.Descricao}
                    });
            }
            catch (Exception exception)
            {
                DependencyService.Get<IErrorService>().TrackError(exception, "Erro Selecionando TipoSeguro");
            }
            finally
            {
                _viewModel.SeguroViewModel.IsBusy = false;
                await _viewModel.NextStep();
            }
        }
    }
}
