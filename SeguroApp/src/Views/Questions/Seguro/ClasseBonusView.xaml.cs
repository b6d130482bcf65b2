/*
 * Shows a form step where the user picks a bonus class from a list. LoadAsync fetches the options
 * through the shared view model. A tap clears every option, marks the tapped one, logs the choice
 * and moves the form to its next step.
 */
using SeguroApp.Infrastructure.Base;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Seguro
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ClasseBonusView : ContentView, ILoadDataAsync
	{
		private readonly FormularioAutoPageViewModel _viewModel;

		public ClasseBonusView(FormularioAutoPageViewModel viewModel)
		{
			InitializeComponent();

			BindingContext = _viewModel = viewModel;
		}

		public async Task LoadAsync()
		{
			// Fills the options that the list shows through the binding context.
			await _viewModel.SeguroViewModel.GetOpcoesClasseBonus();

			DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Campo Classe de Bonus", new Dictionary<string, string>
			{
				{"Tela", "ClasseBonusView"},
				{"Evento", "LoadAsync" }
			});
		}

		private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			// IsBusy stays true while a tap is handled, so repeated taps are ignored until it is
			// reset.
			if (_viewModel.SeguroViewModel.ClasseBonus == null || _viewModel.SeguroViewModel.IsBusy)
				return;

			try
			{
				_viewModel.SeguroViewModel.IsBusy = true;

				// Desmarca todos os itens como não selecionado
				_viewModel.SeguroViewModel.OpcoesClasseBonus.Select(c =>
				{
					c.IsSelected = false; return c;
				}).ToList();

				// Se item selecionado então marca o mesmo como selecionado
				var classe = (BaseListItem)e.Item;
				if (classe != null)
				{
					classe.IsSelected = true;
				}

				DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou o Classe de Bonus", new Dictionary<string, string>
				{
					{"Tela", "ClasseBonusView"},
					{"Evento", "ItemsListView_ItemTapped" },
					{"OpcaoEscolhida", classe?.Descricao ?? "" },
				});
			}
			catch (Exception ex)
			{
				DependencyService.Get<IErrorService>().TrackError(ex, "Erro Selecionando Classe de Bonus");
			}
			finally
			{
				_viewModel.SeguroViewModel.IsBusy = false;

				// Runs in finally, so the form advances even when marking or logging throws.
				await _viewModel.NextStep();
			}
		}
	}
}
