/*
 * Runs a modal, multi-step coverage customization form. A fixed list of Pagina entries, each keyed
 * by group and view index, decides which ContentView is built and placed in stackForm. The view
 * model raises next, previous and back events, and this page handles them. A forward move lets the
 * current view show or hide later pages, picks the next visible page, updates the progress bar and
 * renders the new view; a backward move skips the visibility step. currentGroup and the view
 * model's ActualStep together name the current page and must match an entry in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SeguroApp.Infrastructure;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Models;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Formularios
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomizarCoberturaPage : ContentPage
    {
        private readonly CoberturaCustomizadaPageViewModel _viewModel;
        /// <summary>
        /// Page sequence built by SetFormSteps; visibility flags on its entries change at runtime
        /// through ChangeStep.
        /// </summary>
        private IList<Pagina> paginas;
        /// <summary>
        /// View instance currently shown in stackForm, recreated on every RenderForm call.
        /// </summary>
        private ContentView currentView;
        private int currentGroup;
        /// <summary>
        /// Highest visible view index in currentGroup, kept equal to the view model's MaxStep;
        /// StepFinal compares against it.
        /// </summary>
        private int maxStepFromGroup;
        /// <summary>
        /// Set once in the constructor, so hiding pages later never changes which group counts as
        /// last.
        /// </summary>
        private readonly int maxGroup;
        /// <summary>
        /// Set after the user confirms leaving, so the pop triggered by that confirmation is not
        /// cancelled again.
        /// </summary>
        private bool isExiting;

        public CustomizarCoberturaPage(long perfilId, Guid chave)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            _viewModel = new CoberturaCustomizadaPageViewModel(Navigation, perfilId,chave);
            _viewModel.OnPreviousStep += PreviousStep;
            _viewModel.OnNextStep += NextStep;
            _viewModel.GoBackToMain += GoBackToMainPage;

            // Must run before the Min and Max queries below, which throw InvalidOperationException
            // if the list is empty.
            SetFormSteps();

            currentGroup = paginas.Min(x => x.IndiceGrupo);
            _viewModel.ActualStep = paginas.Where(x => x.IndiceGrupo == currentGroup).Min(x => x.IndiceView);
            // This starting value counts hidden pages too, unlike GetNext and GetPrevious, which
            // only consider visible ones.
            _viewModel.MaxStep = paginas.Where(x => x.IndiceGrupo == currentGroup).Max(x => x.IndiceView);
            maxStepFromGroup = paginas.Where(x => x.IndiceGrupo == currentGroup).Max(x => x.IndiceView);
            maxGroup = paginas.Max(x => x.IndiceGrupo);

            BindingContext = _viewModel;
        }

        private async Task GoBackToMainPage()
        {
            await Navigation.PopModalAsync();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou em voltar", new Dictionary<string, string> { { "Tela", "CustomizarCoberturaPage" }, { "Evento", "GoBackToMainPage" } });
        }

        private async void OnNavigating(object sender, ShellNavigatingEventArgs e)
        {
            // Only back navigation is intercepted; forward navigation passes through untouched.
            if (e.Source == ShellNavigationSource.Pop || e.Source == ShellNavigationSource.PopToRoot)
            {
                if (e.CanCancel && _viewModel.CotacaoEmAndamento && currentView is SucessSteps.SuccessPerfilAutoStep)
                {
                    if (isExiting)
                        return;
                    // The pop is cancelled before the alert is awaited, because the event args
                    // must be answered synchronously.
                    e.Cancel();

                    // DisplayAlert returns true for "SAIR", which leaves to the quotations screen;
                    // "AGUARDAR" keeps the user on the current step.
                    if (await Application.Current.MainPage.DisplayAlert("Cotação", "Tudo certo! Pode ficar tranquilo(a) que estamos processando sua customização e assim que ela estiver pronta, vamos te avisar do jeito que você escolheu. Não precisa se preocupar, estamos cuidando de tudo pra você. 😉", "SAIR", "AGUARDAR"))
                    {
                        isExiting = true;
                        // This pop raises OnNavigating again, and isExiting lets it through.
                        await Navigation.PopToRootAsync();
                        await App.Home.GoToCotacoes();
                    }
                }
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await RenderForm();
            SetProgress();
        }

        private async Task NextStep()
        {
            // Ignores the request while the view model is busy, unless IsEnabledOK explicitly
            // allows advancing.
            if (_viewModel.IsBusy && !_viewModel.IsEnabledOK)
                return;

            // The current view finishes its own work before ChangeStep reads its visibility
            // choices.
            if (currentView is IFinishedView)
                await ((IFinishedView)currentView).OnFinished();

            ChangeStep();

            // Checked before GetNext. With the six pages visible, pressing next on the success
            // step (index 6 of group 1) closes the form instead of advancing.
            if (StepFinal())
            {
                // The count is captured first because each PopModalAsync shrinks ModalStack.
                var numModals = Application.Current.MainPage.Navigation.ModalStack.Count;
                for (var currModal = 0; currModal < numModals; currModal++)
                    await Application.Current.MainPage.Navigation.PopModalAsync();

                return;
            }

            GetNext();

            SetProgress();
            await RenderForm();
        }

        private bool StepFinal()
        {
            return _viewModel.ActualStep == maxStepFromGroup && currentGroup == maxGroup;
        }

        internal void SetProgress()
        {
            // Example with all six pages visible and ActualStep 4: totalSteps is 6, actualProgress
            // is 4, and the value is (4-1)/6 = 0.5. On the first step the value is 0. With no
            // visible page, float division gives -Infinity instead of throwing.
            var totalSteps = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible).Count();
            var actualProgress = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IndiceView <= _viewModel.ActualStep && x.IsVisible).Count();
            _viewModel.ProgressValue = (float)(actualProgress - 1) / (float)totalSteps;
        }

        private async Task PreviousStep()
        {
            try
            {
                await BaseAnimation.ButtonEffect(back_button);

                // On the first page, back offers to close the whole form instead of stepping back.
                if (StepMinimo())
                {
                    if (await Application.Current.MainPage.DisplayAlert("Atenção", "deseja fechar sua customização?", "SIM", "NÃO"))
                        await Navigation.PopModalAsync();
                    return;
                }

                await GetPrevious();
                SetProgress();
                await RenderForm();
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex);
            }
        }

        private async Task GetPrevious()
        {
            if (paginas == null || !paginas.Any())
            {
                await DependencyService.Get<IErrorService>().TrackError($"Páginas Vazias: Step Atual-{_viewModel.ActualStep} Grupo-{currentGroup} método GetPrevious, CustomizarCoberturaPage");
                return;
            }

            var acheiView = false;

            // Walks visible pages from last to first. The entry after the current one in this
            // order is the previous visible page, so hidden pages are skipped. If the current page
            // is not visible, the flag is never set and nothing changes.
            foreach (var page in paginas.Where(x => x.IsVisible).OrderByDescending(x => x.IndiceGrupo).ThenByDescending(x => x.IndiceView))
            {
                if (acheiView)
                {
                    // Accepts only indices from 0 to paginas.Count - 1; anything else is logged
                    // and the step stays where it was.
                    if (page.IndiceView < 0 || page.IndiceView >= paginas.Count)
                    {
                        await DependencyService.Get<IErrorService>().TrackError($"IndiceView errado: IndiceView {page.IndiceView} Step Atual-{_viewModel.ActualStep} Grupo-{currentGroup} método RenderForm, FormularioAutoPage");
                        return;
                    }

                    currentGroup = page.IndiceGrupo;
                    _viewModel.ActualStep = page.IndiceView;
                    _viewModel.MaxStep = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible).Max(x => x.IndiceView);
                    maxStepFromGroup = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible).Max(x => x.IndiceView);
                    break;
                }

                if (page.IndiceView == _viewModel.ActualStep && page.IndiceGrupo == currentGroup)
                    acheiView = true;
            }
        }

        private void GetNext()
        {
            var acheiView = false;

            // Same walk as GetPrevious, in ascending order. If the current page is the last
            // visible one, the loop ends with no change.
            foreach (var page in paginas.Where(x => x.IsVisible).OrderBy(x => x.IndiceGrupo).ThenBy(x => x.IndiceView))
            {
                if (acheiView)
                {
                    currentGroup = page.IndiceGrupo;
                    _viewModel.ActualStep = page.IndiceView;
                    _viewModel.MaxStep = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible).Max(x => x.IndiceView);
                    maxStepFromGroup = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible).Max(x => x.IndiceView);
                    break;
                }

                if (page.IndiceView == _viewModel.ActualStep && page.IndiceGrupo == currentGroup)
                    acheiView = true;
            }
        }

        private bool StepMinimo()
        {
            // Hard-coded to group 1, view 1, the first entry listed in SetFormSteps.
            return _viewModel.ActualStep == 1 && currentGroup == 1;
        }

        /// <summary>
        /// The back icon becomes "close" on the first page, and the next button reads "Enviar" on
        /// the final page.
        /// </summary>
        public void SetFormVisualElements()
        {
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
            if (currentView is IChangeStep)
            {
                // Each pair names a view type and whether its page should be shown (true) or
                // hidden (false). Types not present in paginas are ignored through the
                // null-conditional call.
                foreach (var step in ((IChangeStep)currentView).ChangeStep())
                {
                    if (step.Value)
                        paginas.Where(x => x.View == step.Key).FirstOrDefault()?.ShowPage();
                    else
                        paginas.Where(x => x.View == step.Key).FirstOrDefault()?.HidePage();
                }
            }
        }

        private async Task RenderForm()
        {
            // Shows the current group number, not a count of steps.
            _viewModel.TotalStepsToComplete = currentGroup.ToString();
            var currentPage = paginas.Where(x => x.IndiceView == _viewModel.ActualStep && x.IndiceGrupo == currentGroup).FirstOrDefault();
            // Each view type needs a constructor taking the view model. A missing page for the
            // current step makes currentPage null and throws here.
            currentView = (ContentView)Activator.CreateInstance(currentPage.View, _viewModel);

            // Data loading and restoring saved answers happen before the view is attached, so it
            // appears already filled.
            if (currentView is ILoadDataAsync)
                await ((ILoadDataAsync)currentView).LoadAsync();

            if (currentView is IGetSavedStep)
                await ((IGetSavedStep)currentView).GetSavedStep();

            // forçando o Total de Steps
            if (currentView is ISetTotalStep)
            {
                ((ISetTotalStep)currentView).SetTotal();
            }

            if (currentView is IPageWithoutContent)
                _viewModel.ShowMainStack = false;
            else
                _viewModel.ShowMainStack = true;

            // Views without a toolbar get the full grid: stackForm moves to row 0 and spans three
            // rows, covering the header rows.
            if (currentView is IRemoveToolbar)
            {
                logo.IsVisible = false;
                back_button.IsVisible = false;
                lblQuestion.IsVisible = false;
                progress.IsVisible = false;
                Grid.SetRow(stackForm, 0);
                Grid.SetRowSpan(stackForm, 3);
            }
            else
            {
                logo.IsVisible = true;
                back_button.IsVisible = true;
                lblQuestion.IsVisible = true;
                progress.IsVisible = true;
                Grid.SetRow(stackForm, 2);
                Grid.SetRowSpan(stackForm, 1);
            }


            // Only one step view is kept in the container at a time.
            stackForm.Children.Clear();
            stackForm.Children.Add(currentView);
            BaseAnimation.Slide(this, stackForm);

            // Runs after the view is in the visual tree and the slide has started.
            if (currentView is IInitializeView)
                await ((IInitializeView)currentView).Initialize();

            // Runs last, so the icon and button text reflect the step just rendered.
            SetFormVisualElements();
        }

        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await PreviousStep();
            });
            // Returning true consumes the hardware back button; navigation is done by PreviousStep
            // instead.
            return true;
        }

        #region Métodos para setar Steps Iniciais

        private void SetFormSteps()
        {
            // The first entry matches StepMinimo's position, and the last entry, the success step,
            // holds the highest group and index, so reaching it makes StepFinal true.
            paginas = new List<Pagina>
            {
                new Pagina(1, 1, typeof(Questions.Cobertura.ValoresCoberturaView)),
                new Pagina(1, 2, typeof(Questions.Cobertura.AssistenciaView)),
                new Pagina(1, 3, typeof(Questions.Cobertura.FranquiaReduzidaView)),
                new Pagina(1, 4, typeof(Questions.Cobertura.VidrosView)),
                new Pagina(1, 5, typeof(Questions.Cobertura.CarroReservaView)),
                new Pagina(1, 6, typeof(SucessSteps.SuccessCustomizarCoberturaStep)),
            };
        }


        #endregion
    }
}
