/*
 * Runs the proposal-signing flow as a step-by-step form, where each step is a view type tagged
 * with a group index and a view index. The view model raises next, previous and exit events, and
 * this page handles them by moving the current position through the visible steps. Before it moves
 * forward, the current view can show or hide later steps. RenderForm then builds the view for the
 * new position, runs whichever hook interfaces it implements, and updates the progress, button
 * icon and button text.
 */
using SeguroApp.Infrastructure;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Models;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Formularios
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssinarPropostaPage : ContentPage
    {
        /// <summary>
        /// Shared with every step view, which receives it as its constructor argument in
        /// RenderForm.
        /// </summary>
        private readonly AssinarPropostaViewModel _viewModel;

        /// <summary>
        /// Every step of the flow, ordered by group index and then view index. Steps can be hidden
        /// or shown while the form is running.
        /// </summary>
        private IList<Pagina> paginas;


        /// <summary>
        /// The step view on screen, which NextStep and ChangeStep query for hook interfaces.
        /// </summary>
        private ContentView currentView;
        private int currentGroup;

        /// <summary>
        /// Last view index in the current group. StepFinal compares against it to detect the end of
        /// the flow.
        /// </summary>
        private int maxStepFromGroup;
        /// <summary>
        /// Highest group index over all steps, hidden ones included, fixed once in the constructor.
        /// </summary>
        private readonly int maxGroup;

        public AssinarPropostaPage(string chave, long perfilId, string urlLocal, string urlBlob)
        {
            InitializeComponent();
            SetValue(NavigationPage.HasNavigationBarProperty, false);

            _viewModel = new AssinarPropostaViewModel(chave, perfilId, urlBlob)
            {
                Navigation = Navigation,
                Url = urlLocal
                
            };
            // The handlers are attached before the first render, so the buttons work as soon as
            // the page appears.
            _viewModel.OnPreviousStep += PreviousStep;
            _viewModel.OnNextStep += NextStep;

            _viewModel.GoBackToMain += GoBackToMainPage;
            SetFormSteps();
            // The starting position is the lowest view index of the lowest group, which with the
            // table in SetFormSteps is group 1, view 1.
            currentGroup = paginas.Min(x => x.IndiceGrupo);
            _viewModel.ActualStep = paginas.Where(x => x.IndiceGrupo == currentGroup).Min(x => x.IndiceView);
            _viewModel.MaxStep = paginas.Where(x => x.IndiceGrupo == currentGroup).Max(x => x.IndiceView);

            maxStepFromGroup = paginas.Where(x => x.IndiceGrupo == currentGroup).Max(x => x.IndiceView);
            maxGroup = paginas.Max(x => x.IndiceGrupo);

            BindingContext = _viewModel;
        }

        private async Task GoBackToMainPage()
        {
            await Navigation.PopModalAsync();
            // The analytics event is sent only after the modal has been popped.
            DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou em voltar",
                new Dictionary<string, string>()
                {
                    { "Tela", "AssinarPropostaPage"},
                    { "Evento", "GoBackToMainPage"}
                });
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The first step is rendered only when the page appears, not in the constructor.
            await RenderForm();

            SetProgress();
        }

        private async Task NextStep()
        {
            // Ignores taps while the view model reports busy, so a step cannot advance twice.
            if (_viewModel.IsBusy) return;

            if (currentView is IFinishedView)
                await ((IFinishedView)currentView).OnFinished();

            // This runs before StepFinal and GetNext so that steps the current view has just
            // hidden or shown affect where the flow goes next.
            ChangeStep();

            #region last form step 
            if (StepFinal())
            {
                // The modal count is read once, and the loop pops that many modals. This closes
                // this page and any modals stacked beneath it.
                var numModals = Application.Current.MainPage.Navigation.ModalStack.Count;
                for (int currModal = 0; currModal < numModals; ++currModal)
                    await Application.Current.MainPage.Navigation.PopModalAsync(true);
                return;
            }
            #endregion 

            GetNext();
            SetProgress();
            await RenderForm();
        }

        private bool StepFinal()
        {
            // This is true only on the last view of the highest group. For example, at group 2,
            // view 2, the flow closes instead of advancing.
            return _viewModel.ActualStep == maxStepFromGroup && currentGroup == maxGroup;
        }


        internal void SetProgress()
        {
            // Only visible steps of the current group are counted. For example, with 3 visible
            // steps and the current step at view 2, count is 2, so progress is (2-1)/3, about
            // 0.33. On the first step it is 0.
            var total = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible).Count();
            var count = paginas.Where(x => x.IndiceGrupo == currentGroup
                                       && x.IndiceView <= _viewModel.ActualStep
                                       && x.IsVisible).Count();

            _viewModel.ProgressValue = (float)(count - 1) / (float)total;
        }

        private async Task PreviousStep()
        {
            await BaseAnimation.ButtonEffect(back_button);
            
            #region first form step 
            // On the very first step, Back asks to leave the flow instead of moving back, and
            // closes the modal only if the user answers SIM.
            if (StepMinimo())
            {
                if (await Application.Current.MainPage.DisplayAlert("Atenção", "deseja sair do fluxo de assinatura da Proposta?", "SIM", "NÃO"))
                    await Navigation.PopModalAsync();
                return;
            }
            #endregion
            

            GetPrevious();
            SetProgress();
            await RenderForm();
        }

        private void GetPrevious()
        {
            bool step = false;
            #region if new group 
            // Walks the visible steps from last to first. When it reaches the current position, it
            // takes the next item in that order, which is the previous visible step, possibly in
            // an earlier group. If the current position is first, or hidden, nothing changes.
            foreach (var principalStep in paginas.Where(x => x.IsVisible).OrderByDescending(x => x.IndiceGrupo).ThenByDescending(x => x.IndiceView))
            {
                if (step == true)
                {
                    currentGroup = principalStep.IndiceGrupo;
                    _viewModel.ActualStep = principalStep.IndiceView;
                    _viewModel.MaxStep = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible).Max(x => x.IndiceView);
                    maxStepFromGroup = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible).Max(x => x.IndiceView);

                    return;
                }

                if (principalStep.IndiceView == _viewModel.ActualStep && principalStep.IndiceGrupo == currentGroup)
                    step = true;
            }

            #endregion
        }

        private void GetNext()
        {
            bool step = false;
            #region if new group 
            // Works like GetPrevious, but in ascending order. For example, if MotivoRecusaView has
            // been hidden, moving on from group 1, view 2 lands on group 2, view 1.
            foreach (var principalStep in paginas.Where(x => x.IsVisible).OrderBy(x => x.IndiceGrupo).ThenBy(x => x.IndiceView))
            {

                if (step == true)
                {

                    currentGroup = principalStep.IndiceGrupo;
                    _viewModel.ActualStep = principalStep.IndiceView;
                    _viewModel.MaxStep = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible).Max(x => x.IndiceView);
                    maxStepFromGroup = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible).Max(x => x.IndiceView);

                    return;
                }

                if (principalStep.IndiceView == _viewModel.ActualStep && principalStep.IndiceGrupo == currentGroup)
                    step = true;
            }
            #endregion
        }

        private bool StepMinimo()
        {
            // The first step is hard-coded as group 1, view 1, not derived from the step table.
            return (_viewModel.ActualStep == 1 && currentGroup == 1);
        }

        public void SetFormVisualElements()
        {
            if (StepMinimo())
            {
                // On the first step the back icon becomes a close icon, and on the final step the
                // next button reads Enviar.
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
                // Each pair maps a step's view type to whether it should be visible. Only the
                // first step with that type is changed, and types not in the list are ignored.
                foreach (var step in ((IChangeStep)currentView).ChangeStep())
                {
                    if(step.Value)
                    {
                       paginas.Where(x => x.View == step.Key).FirstOrDefault()?.ShowPage();
                        continue;
                    }   
                    
                    paginas.Where(x => x.View == step.Key).FirstOrDefault()?.HidePage();
                }
            }
        }

        private async Task RenderForm()
        {
            _viewModel.TotalStepsToComplete = currentGroup.ToString();

            // The current position must match an entry in the list, because the result is
            // dereferenced without a check.
            var type = paginas.Where(x => x.IndiceView == _viewModel.ActualStep && x.IndiceGrupo == currentGroup).FirstOrDefault().View;

            // Every view type in the table needs a constructor that takes the view model.
            currentView = (ContentView)Activator.CreateInstance(type, _viewModel);


            // The optional hooks run in a fixed order: LoadAsync, then GetSavedStep, then
            // SetTotal, all before the view is attached. Initialize runs only after the view has
            // been added and animated in.
            if (currentView is ILoadDataAsync)
                await ((ILoadDataAsync)currentView).LoadAsync();

            if (currentView is IGetSavedStep)
                await ((IGetSavedStep)currentView).GetSavedStep();

            if (currentView is ISetTotalStep)
                ((ISetTotalStep)currentView).SetTotal();

            if (currentView is IPageWithoutContent)
                _viewModel.ShowMainStack = false;
            else
                _viewModel.ShowMainStack = true;
            

            // Only one step view is ever inside stackForm.
            stackForm.Children.Clear();
            stackForm.Children.Add(currentView);


            BaseAnimation.Slide(this, stackForm);

            if (currentView is IInitializeView)
                await ((IInitializeView)currentView).Initialize();

            
            SetFormVisualElements();
        }


        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back press. Navigation then goes through
            // PreviousStep on the main thread, so the first-step confirmation still applies.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await PreviousStep();
            });

            return true;
        }


        private void SetFormSteps()
        {
            paginas = new List<Pagina>();

            // Group 1 holds the information, signature and refusal-reason steps. Group 2 holds the
            // two outcome screens, signed and refused.
            paginas.Add(new Pagina(1, 1, typeof(Questions.Proposta.InformacoesImportantesView)));
            paginas.Add(new Pagina(1, 2, typeof(Questions.Proposta.AssinaturaView)));
            paginas.Add(new Pagina(1, 3, typeof(Questions.Proposta.MotivoRecusaView)));

            paginas.Add(new Pagina(2, 1, typeof(SucessSteps.SuccessAssinarPropostaStep)));
            paginas.Add(new Pagina(2, 2, typeof(SucessSteps.SuccessRecusarPropostaStep)));
        }
    }
}
