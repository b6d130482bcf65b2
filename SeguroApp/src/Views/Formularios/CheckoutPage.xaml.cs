/*
 * Drives a multi-step checkout form inside a modal page. A list of Pagina entries, each holding a
 * group index, a view index, a view type and a visibility flag, defines the steps, and the view
 * model's ActualStep together with currentGroup marks the current position. The view model raises
 * next, previous and go-back events that this page handles. Moving to another step recomputes the
 * position over the visible pages and updates progress, then RenderForm creates the step's view
 * and runs whichever optional interfaces it implements. Step views can show or hide other pages
 * through IChangeStep before moving forward, and finishing the last step pops every modal on the
 * stack.
 */
using PerfilApi.Domain.Model;
using SeguroApp.DataStore.Interfaces;
using SeguroApp.Infrastructure;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Models;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using SeguroApp.Views.Questions.Checkout;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Formularios
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CheckoutPage : ContentPage
	{
		readonly CheckoutPageViewModel _viewModel;
		IList<Pagina> paginas;
		ContentView currentView;
		/// <summary>
		/// currentGroup and the view model's ActualStep together identify the shown page;
		/// maxStepFromGroup is the highest view index in that group and is what StepFinal compares
		/// against.
		/// </summary>
		int currentGroup, maxStepFromGroup;
		readonly int maxGroup;
		readonly TesteAB testeAB;


		public CheckoutPage(Cotacao cotacao, TesteAB testeAB)
		{
			InitializeComponent();

			NavigationPage.SetHasNavigationBar(this, false);
			_viewModel = new CheckoutPageViewModel(Navigation, cotacao, DependencyService.Get<IPerfilDB>(), testeAB);
			_viewModel.OnPreviousStep += PreviousStep;
			_viewModel.OnNextStep += NextStep;
			_viewModel.GoBackToMain += GoBackToMainPage;

			SetFormSteps();

			// The form starts at the lowest group and that group's lowest view index; paginas must
			// already be filled by SetFormSteps, since Min and Max throw on an empty sequence.
			currentGroup = paginas.Min(x => x.IndiceGrupo);

			_viewModel.ActualStep = paginas.Where(x => x.IndiceGrupo == currentGroup).Min(x => x.IndiceView);
			_viewModel.MaxStep = paginas.Where(x => x.IndiceGrupo == currentGroup).Max(x => x.IndiceView);
			maxStepFromGroup = paginas.Where(x => x.IndiceGrupo == currentGroup).Max(x => x.IndiceView);
			maxGroup = paginas.Max(x => x.IndiceGrupo);

			this.testeAB = testeAB;

			BindingContext = _viewModel;
		}

		private async Task GoBackToMainPage()
		{
			await Navigation.PopModalAsync();
			DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou em voltar", new Dictionary<string, string>() { { "Tela", "CheckoutPage" }, { "Evento", "GoBackToMainPage" } });
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();

			await RenderForm();
			SetProgress();
			// Cached purchase data is requested only after the first step has been rendered and
			// progress set.
			await _viewModel.GetDadosCompraCache();

		}

		private async Task NextStep()
		{
			if (_viewModel.IsBusy)
				return;

			if (currentView is IFinishedView finished)
			{
				await finished.OnFinished();
			}

			// Visibility changes from the current view are applied before StepFinal and GetNext,
			// so the next step is chosen over the updated set of visible pages.
			ChangeStep();

			if (StepFinal())
			{
				// The count is read once before the loop, so every modal present at that moment is
				// popped.
				int numModals = Application.Current.MainPage.Navigation.ModalStack.Count;
				for (int currModal = 0; currModal < numModals; currModal++)
				{
					await Application.Current.MainPage.Navigation.PopModalAsync();
				}
			}
			else
			{
				GetNext();
				SetProgress();

				await RenderForm();
			}
		}

		bool StepFinal()
		{
			return _viewModel.ActualStep == maxStepFromGroup && currentGroup == maxGroup;
		}

		internal void SetProgress()
		{
			var totalSteps = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible == true).Count();
			var currentStep = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IndiceView <= _viewModel.ActualStep && x.IsVisible == true).Count();

			// Example: three visible pages in the group with the second shown gives (2 - 1) / 3 ≈
			// 0.33, so the bar reflects completed steps, not the current one.
			_viewModel.ProgressValue = (float)(currentStep - 1) / totalSteps;
		}

		private async Task PreviousStep()
		{
			await BaseAnimation.ButtonEffect(back_button);
			if (StepMinimo())
			{
				if (await Application.Current.MainPage.DisplayAlert("Atenção", "deseja sair do fluxo de compra on-line?", "SIM", "NÃO"))
				{
					await Navigation.PopModalAsync();
				}
				return;
			}
			GetPrevious();
			SetProgress();

			await RenderForm();
		}

		private void GetPrevious()
		{
			bool found = false;
			// Walks visible pages from last to first; the item after the current one in this order
			// is the previous page, possibly in an earlier group. If the current page is the
			// first, or is not visible, nothing changes.
			foreach (var item in paginas.Where(x => x.IsVisible).OrderByDescending(x => x.IndiceGrupo).ThenByDescending(x => x.IndiceView))
			{
				if (found == true)
				{
					currentGroup = item.IndiceGrupo;
					_viewModel.ActualStep = item.IndiceView;
					_viewModel.MaxStep = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible).Max(x => x.IndiceView);
					maxStepFromGroup = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible).Max(x => x.IndiceView);
					return;
				}
				if (item.IndiceView == _viewModel.ActualStep && item.IndiceGrupo == currentGroup)
				{
					found = true;
				}
			}
		}
		private void GetNext()
		{
			bool found = false;
			// Same walk in ascending order; the item after the current one becomes the next page,
			// and group bounds are recomputed over visible pages only.
			foreach (var item in paginas.Where(x => x.IsVisible).OrderBy(x => x.IndiceGrupo).ThenBy(x => x.IndiceView))
			{
				if (found == true)
				{
					currentGroup = item.IndiceGrupo;
					_viewModel.ActualStep = item.IndiceView;
					_viewModel.MaxStep = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible).Max(x => x.IndiceView);
					maxStepFromGroup = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible).Max(x => x.IndiceView);
					return;
				}
				if (item.IndiceView == _viewModel.ActualStep && item.IndiceGrupo == currentGroup)
				{
					found = true;
				}
			}
		}

		bool StepMinimo()
		{
			// True only at view 1 of group 1, where back asks to leave the flow instead of moving.
			return _viewModel.ActualStep == 1 && currentGroup == 1;
		}

		public void SetFormVisualElements()
		{
			// Runs after every render, so the back icon becomes a close icon on the first step and
			// the next button reads Enviar on the last.
			if (StepMinimo())
			{
				_viewModel.PreviousSource = "close";
			}
			else
			{
				_viewModel.PreviousSource = "back_button";
			}
			if (StepFinal())
			{
				_viewModel.NextText = "Enviar";
			}
			else
			{
				_viewModel.NextText = "Continuar";
			}
		}

		private void ChangeStep()
		{
			if (currentView is IChangeStep changeStep)
			{
				var steps = changeStep.ChangeStep();

				foreach (var step in steps)
				{
					if (step.Value)
					{
						// Keys of the returned map are view types; true shows the matching page,
						// false hides it, and types with no page are ignored.
						var page = paginas.Where(x => x.View == step.Key);
						page?.FirstOrDefault()?.ShowPage();
					}
					else
					{
						var page = paginas.Where(x => x.View == step.Key);
						page?.FirstOrDefault()?.HidePage();
					}
				}
			}
		}

		async Task RenderForm()
		{
			// The group number is shown as text through TotalStepsToComplete.
			_viewModel.TotalStepsToComplete = currentGroup.ToString();

			var next = paginas.Where(x => x.IndiceView == _viewModel.ActualStep && x.IndiceGrupo == currentGroup).FirstOrDefault();
			// Each step view type needs a constructor taking the view model, since it is created
			// by reflection with _viewModel as its single argument.
			currentView = (ContentView)Activator.CreateInstance(next.View, _viewModel);

			// Optional interfaces run in a fixed order: data loading and saved-step restore happen
			// before the view is added, Initialize after it is shown.
			if (currentView is ILoadDataAsync asyncLoadView)
			{
				await asyncLoadView.LoadAsync();
			}

			if (currentView is IGetSavedStep savedStepView)
			{
				await savedStepView.GetSavedStep();
			}

			if (currentView is ISetTotalStep totalStepView)
			{
				totalStepView.SetTotal();
			}

			if (currentView is IPageWithoutContent)
			{
				_viewModel.ShowMainStack = false;
			}
			else
			{
				_viewModel.ShowMainStack = true;
			}

			if (currentView is IRemoveToolbar)
			{
				back_button.IsVisible = false;
				progress.IsVisible = false;
				// Without the toolbar the form spans rows 0 through 2, taking the space of the
				// hidden back button and progress bar.
				Grid.SetRow(stackForm, 0); 
				Grid.SetRowSpan(stackForm, 3);
			}
			else
			{
				back_button.IsVisible = true;
				progress.IsVisible = true;
				Grid.SetRow(stackForm, 2);
				Grid.SetRowSpan(stackForm, 1);
			}

			stackForm.Children.Clear();
			stackForm.Children.Add(currentView);

			BaseAnimation.Slide(this, stackForm);

			if (currentView is IInitializeView initView)
			{
				await initView.Initialize();
			}

			SetFormVisualElements();
		}

		protected override bool OnBackButtonPressed()
		{
			Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
			{
				await PreviousStep();
			});

			// Returning true consumes the hardware back press; PreviousStep then either moves back
			// or asks to leave.
			return true;
		}

		void SetFormSteps()
		{
			// Both variants define the same single FormaPagamentoView step at group 1, view 1.
			switch (testeAB)
			{
				case TesteAB.VersionA:

					paginas = new List<Pagina>()
					{
						new Pagina(1, 1, typeof(FormaPagamentoView)),
					};

					break;
				case TesteAB.VersionB:
					paginas = new List<Pagina>()
					{
						new Pagina(1, 1, typeof(FormaPagamentoView)),
					};
					break;
			}
		}
	}
}
