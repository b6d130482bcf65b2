/*
 * Drives a step-by-step form inside a modal page. The form is a list of Pagina entries, each with
 * a group index, a step index within its group, a view type and a visibility flag. The view model
 * raises next, previous, refresh and back-to-main events, and this page handles them. Next and
 * previous move to the neighbouring visible page and rebuild the displayed view from its type.
 * Views take part through optional interfaces: they can finish work, replace the page list, show
 * or hide other pages, load data and initialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SeguroApp.Infrastructure;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Models;
using SeguroApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Formularios
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Shared with every step view: RenderForm passes it to each view's constructor, and it
        /// holds the current step, the progress value and the button state.
        /// </summary>
        private readonly LoginViewModel _viewModel;
        /// <summary>
        /// Starts as a single page from SetFormSteps, and NextStep replaces it when a view
        /// implements IGenerateForm.
        /// </summary>
        private IList<Pagina> paginas;
        private ContentView currentView;
        private int currentGroup = 1;
        private int maxStepFromGroup;
        /// <summary>
        /// Computed once in the constructor from the initial list, so it does not follow later
        /// replacements of paginas.
        /// </summary>
        private readonly int maxGroup;
        public event OnRefreshTapped OnRefreshTapped;
        public LoginPage(string nome, string email, string telefone)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            _viewModel = new LoginViewModel(Navigation, nome, email, telefone);
            _viewModel.OnRefreshTapped += _viewModel_OnRefreshTapped;
            _viewModel.OnPreviousStep += PreviousStep;
            _viewModel.OnNextStep += NextStep;
            _viewModel.GoBackToMain += GoBackToMainPage;
            // Must run before the Min and Max calls below, because paginas is null until it is
            // assigned.
            SetFormSteps();

            currentGroup = paginas.Min(x => x.IndiceGrupo);

            GenerateSteps();

            maxGroup = paginas.Max(x => x.IndiceGrupo);

            BindingContext = _viewModel;
        }

        /// <summary>
        /// Copying the event to a local before the null check means the delegate that is tested is
        /// the same one that gets invoked.
        /// </summary>
        private async Task _viewModel_OnRefreshTapped()
        {
            var handler = OnRefreshTapped;
            if (handler != null)
            {
                await handler();
            }
        }

        private void GenerateSteps()
        {
            // Uses every page in the group, hidden ones included. For steps 1, 2 and 3 this gives
            // ActualStep 1 and MaxStep 3. If the group has no pages, Min throws
            // InvalidOperationException.
            _viewModel.ActualStep = paginas.Where(x => x.IndiceGrupo == currentGroup).Min(x => x.IndiceView);
            _viewModel.MaxStep = paginas.Where(x => x.IndiceGrupo == currentGroup).Max(x => x.IndiceView);

            maxStepFromGroup = paginas.Where(x => x.IndiceGrupo == currentGroup).Max(x => x.IndiceView);
        }

        private async Task PreviousStep()
        {
            // The button animation is queued on the main thread and not awaited, so it runs
            // alongside the navigation below.
            Dispatcher.BeginInvokeOnMainThread(async () =>
            {
                await BaseAnimation.ButtonEffect(back_button);
            });

            // On the very first step, going back asks whether to close the form instead of moving.
            if (StepMinimo())
            {
                if (await Application.Current.MainPage.DisplayAlert("Atenção", "deseja fechar o formulário?", "SIM", "NÃO"))
                {
                    await Navigation.PopModalAsync();
                }
                return;
            }

            GetPrevious();

            SetProgress();


            await RenderForm();
        }

        private bool StepMinimo()
        {
            // Compares with the literal 1, not with the lowest index actually present in paginas.
            return _viewModel.ActualStep == 1 && currentGroup == 1;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // RenderForm only queues the view creation, so SetProgress runs before the new view
            // exists.
            await RenderForm();
            
            SetProgress();
        }

        internal void SetProgress()
        {
            var totalSteps = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible).Count();
            var actualSteps = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IndiceView <= _viewModel.ActualStep && x.IsVisible).Count();

            // Counts only visible pages. With 4 visible pages and the current one third, progress
            // is (3-1)/4 = 0.5. With no visible pages, the float division gives NaN instead of
            // throwing. MaxStep is then overwritten with the visible count rather than the highest
            // index.
            _viewModel.ProgressValue = ((float)actualSteps - 1) / (float)totalSteps;
            _viewModel.MaxStep = totalSteps;
        }

        private void GetPrevious()
        {
            var needCurrentIncrement = false;

            // In descending (group, step) order, the item right after the current page is the
            // previous visible page. With pages (1,1), (1,2) and (2,1), standing at (2,1) moves to
            // (1,2). If the current page is hidden or nothing precedes it, nothing changes.
            foreach (var item in paginas.Where(x => x.IsVisible).OrderByDescending(x => x.IndiceGrupo).ThenByDescending(x => x.IndiceView))
            {
                if (needCurrentIncrement)
                {
                    currentGroup = item.IndiceGrupo;
                    _viewModel.ActualStep = item.IndiceView;
                    _viewModel.MaxStep = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible).Max(x => x.IndiceView);
                    maxStepFromGroup = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible).Max(x => x.IndiceView);
                    return;
                }

                if (item.IndiceView == _viewModel.ActualStep && item.IndiceGrupo == currentGroup)
                {
                    needCurrentIncrement = true;
                }
            }
        }

        private void ChangeStep()
        {
            if (currentView is IChangeStep changeStep)
            {
                // Each entry maps a view type to show (true) or hide (false). Only the first page
                // with that type is affected, and types not in the list are ignored through the
                // null-conditional calls.
                foreach (var step in changeStep.ChangeStep())
                {
                    if (step.Value)
                    {
                        paginas.Where(x => x.View == step.Key)?.FirstOrDefault()?.ShowPage();
                    }
                    else
                    {
                        paginas.Where(x => x.View == step.Key)?.FirstOrDefault()?.HidePage();
                    }
                }
            }
        }

        private bool StepFinal()
        {
            // The step is final when no visible page follows it in the current page list, so
            // hidden trailing pages and a replaced page list are taken into account.
            return !paginas.Any(x => x.IsVisible
                && (x.IndiceGrupo > currentGroup
                    || (x.IndiceGrupo == currentGroup && x.IndiceView > _viewModel.ActualStep)));
        }

        private void GetNext()
        {
            var needCurrentIncrement = false;

            // Mirrors GetPrevious in ascending order: the item right after the current page
            // becomes the new current step.
            foreach (var item in paginas.Where(x => x.IsVisible).OrderBy(x => x.IndiceGrupo).ThenBy(x => x.IndiceView))
            {
                if (needCurrentIncrement)
                {
                    currentGroup = item.IndiceGrupo;
                    _viewModel.ActualStep = item.IndiceView;
                    _viewModel.MaxStep = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible).Max(x => x.IndiceView);
                    maxStepFromGroup = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible).Max(x => x.IndiceView);
                    return;
                }

                if (item.IndiceView == _viewModel.ActualStep && item.IndiceGrupo == currentGroup)
                {
                    needCurrentIncrement = true;
                }
            }
        }

        private async Task NextStep()
        {
            // Repeated taps while the view model is busy are dropped.
            if (_viewModel.IsBusy) return;

            if (currentView is IFinishedView viewToSend)
            {
                // The order matters. The current view finishes first, then may replace the page
                // list, then may change visibility. Only after all three does StepFinal decide
                // whether to close the form.
                await viewToSend.OnFinished();
            }

            if (currentView is IGenerateForm generator)
            {
                paginas = generator.GetPages();
                // Resets ActualStep to the first step of the unchanged current group in the new
                // list, so GetNext moves on from that point.
                GenerateSteps();
            }

            ChangeStep();

            if (StepFinal())
            {
                await Navigation.PopModalAsync();

                return;
            }

            GetNext();

            SetProgress();

            await RenderForm();
        }

        public void SetFormVisualElements()
        {
            if (StepMinimo())
            {
                // These strings are set as icon names for the previous button.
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

        private async Task RenderForm()
        {
            _viewModel.TotalStepsToComplete = currentGroup.ToString();

            // The lookup ignores visibility. If no page matches the group and step, FirstOrDefault
            // returns null and reading View throws.
            var tipoInstancia = paginas.Where(x => x.IndiceView == _viewModel.ActualStep && x.IndiceGrupo == currentGroup).FirstOrDefault().View;

            Dispatcher.BeginInvokeOnMainThread(async () =>
            {
                // The view type needs a public constructor that accepts the view model.
                currentView = (ContentView)Activator.CreateInstance(tipoInstancia, _viewModel);

                // The hooks run in a fixed order: load, restore saved input, set totals. All of
                // them run before the view is added to stackForm. Initialize runs only after the
                // view is shown and the slide has started.
                if (currentView is ILoadDataAsync load)
                {
                    await load.LoadAsync();
                }

                if (currentView is IGetSavedStep savedStep)
                {
                    await savedStep.GetSavedStep();
                }

                if (currentView is ISetTotalStep total)
                {
                    total.SetTotal();
                }

                if (currentView is IPageWithoutContent)
                {
                    _viewModel.ShowMainStack = false;
                }
                else
                {
                    _viewModel.ShowMainStack = true;
                }

                stackForm.Children.Clear();
                stackForm.Children.Add(currentView);

                BaseAnimation.Slide(this, stackForm);

                if (currentView is IInitializeView initializeView)
                {
                    await initializeView.Initialize();
                }

                SetFormVisualElements();
            });

            // The real work is posted to the dispatcher, so callers that await RenderForm resume
            // before the view is built.
            await Task.CompletedTask;
        }

        private async Task GoBackToMainPage()
        {
            // Leaves the form and returns to the root of the navigation stack.
            await Navigation.PopToRootAsync();
        }

        private void SetFormSteps()
        {
            // The form begins as a single page, group 1 and step 1, which matches the literals
            // checked in StepMinimo.
            paginas = new List<Pagina>
            {
                new Pagina(1, 1, typeof(Questions.Login.RegisterOrLoginView))
            };
        }
    }
}
