/*
 * Shows the truck body question of a shared form view model: it loads the body options, and when
 * one is tapped it makes that option the only selected one and moves the form on. A busy flag on
 * the truck view model stops repeated taps.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Caminhao
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarroceriaView : ContentView, ILoadDataAsync
    {
		private readonly FormularioAutoPageViewModel _viewModel;

		public CarroceriaView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = _viewModel = viewModel;
        }

		public async Task LoadAsync()
		{
			await _viewModel.CaminhaoViewModel.GetOpcoesCarroceria();
		}

		private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			if (_viewModel.CaminhaoViewModel.Carroceria is null || _viewModel.CaminhaoViewModel.IsBusy) return;

			try
			{
				_viewModel.CaminhaoViewModel.IsBusy = true;

				// ToList forces the lazy Select to run, which clears every option's selection;
				// without it no flag would be reset.
				_viewModel.CaminhaoViewModel.OpcoesCarroceria.Select(c =>
				{
					c.IsSelected = false;
					return c;
				}).ToList();

				var item = (ChaveValorViewModel)e.Item;
				if (item != null) item.IsSelected = true;

			}
			catch (Exception ex)
			{
				DependencyService.Get<IErrorService>().TrackError(ex, "Erro Selecionando Carroceria");
			}
			finally
			{
				_viewModel.CaminhaoViewModel.IsBusy = false;

				// This sits in finally, so the form goes on to the next step even when the
				// selection throws, after the busy flag is cleared.
				await _viewModel.NextStep();
			}
		}
    }
}
