/*
 * Runs a modal, multi-step form inside one page: a list of Pagina entries, each a group number, a
 * step number and a view type, decides which ContentView is built and shown in stackForm. The view
 * model raises next, previous and back events that this page handles. Moving forward lets the
 * current view finish and show or hide other pages, then walks to the next visible page in
 * group-then-step order; moving back walks that order in reverse. Each render builds the view with
 * the view model, runs the optional hooks it implements, swaps it in and refreshes the progress
 * value, the previous-button source and the next-button text.
 */
using PerfilApi.Domain.Model;
using SeguroApp.DataStore.Interfaces;
using SeguroApp.Infrastructure;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Models;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using SeguroApp.Views.Questions.EnviarDadosRenovacao;
using SeguroApp.Views.SucessSteps;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Formularios
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnviarDadosRenovacaoPage : ContentPage
    {
        private readonly EnviarDadosRenovacaoPageViewModel _viewModel;

        /// <summary>
        /// Navigation order comes from each entry's group and step numbers together with its
        /// IsVisible flag; the order of the list itself is not used.
        /// </summary>
        private IList<Pagina> paginas;

        /// <summary>
        /// The view currently placed in stackForm; NextStep and ChangeStep query it for its
        /// optional interfaces.
        /// </summary>
        private ContentView currentView;

        private int currentGroup;
        /// <summary>
        /// Highest step number in the current group; together with maxGroup it decides when the
        /// final step has been reached.
        /// </summary>
        private int maxStepFromGroup;
        /// <summary>
        /// Set once in the constructor from every entry, whether visible or not.
        /// </summary>
        private readonly int maxGroup;

        public EnviarDadosRenovacaoPage(Cotacao cotacao)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            _viewModel = new EnviarDadosRenovacaoPageViewModel(Navigation, cotacao, DependencyService.Get<IPerfilDB>());
            _viewModel.OnPreviousStep += PreviousStep;
            _viewModel.OnNextStep += NextStep;
            _viewModel.GoBackToMain += GoBackToMainPage;

            // The entry list must be built and non-empty before the Min and Max calls below, which
            // throw on an empty sequence.
            SetFormSteps();

            currentGroup = paginas
                          .Min(x => x.IndiceGrupo);

            _viewModel.ActualStep = paginas.Where(x => x.IndiceGrupo == currentGroup)
                                           .Min(x => x.IndiceView);

            // The constructor counts every page of the group, hidden or not, while GetNext and
            // GetPrevious later count only visible ones.
            _viewModel.MaxStep = paginas.Where(x => x.IndiceGrupo == currentGroup)
                                        .Max(x => x.IndiceView);

            maxStepFromGroup = paginas.Where(x => x.IndiceGrupo == currentGroup)
                              .Max(x => x.IndiceView);

            maxGroup = paginas.Max(x => x.IndiceGrupo);

            // Nothing is rendered here; the first view is built in OnAppearing.
            BindingContext = _viewModel;
        }

        async Task GoBackToMainPage()
        {
            await Navigation.PopModalAsync();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou em voltar", new Dictionary<string, string>()
            {
                { "Tela", "CheckoutPage" },
                { "Evento", "GoBackToMainPage" }
            });
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Progress is set only after rendering, because views may change page state while they
            // load.
            await RenderForm();

            SetProgress();
        }

        async Task NextStep()
        {

            // Ignores taps while the view model is busy, so a second tap cannot advance twice.
            if (_viewModel.IsBusy)
            {
                return;
            }
            if (currentView is IFinishedView view)
                await view.OnFinished();

            // Visibility changes are applied before the final-step check and GetNext, so the
            // current view's answers decide which page comes next.
            ChangeStep();

            // On the last step the form closes instead of moving on; GetNext is never called
            // there.
            if (StepFinal())
            {
                await Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync();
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
            var stepsCount
                = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible)
                         .Count();

            var actualStepCount = paginas.Where(x => x.IndiceGrupo == currentGroup
                                        && x.IndiceView <= _viewModel.ActualStep
                                        && x.IsVisible)
                                         .Count();

            // Counts include only visible pages. With 5 visible pages and the user on the third,
            // this gives (3 - 1) / 5 = 0.4; the first page gives 0 and the last gives 0.8.
            _viewModel.ProgressValue = ((float)actualStepCount - 1) / stepsCount;
        }

        async Task PreviousStep()
        {
            await BaseAnimation.ButtonEffect(back_button);

            // On group 1, step 1 there is no previous page, so the user is asked whether to leave
            // the modal.
            if (StepMinimo())
            {
                if (await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Atenção", "deseja sair do fluxo de envio de apólice?", "SIM", "NÃO"))
                    await Navigation.PopModalAsync();

                return;
            }

            GetPrevious();

            SetProgress();

            await RenderForm();
        }

        private void GetPrevious()
        {
            bool pegarAnterior = false;
            // Visits visible pages from last to first; the page after the current one in this
            // order is the previous page.
            foreach (Pagina item in paginas.Where(x=> x.IsVisible)
                                           .OrderByDescending(x=> x.IndiceGrupo)
                                           .ThenByDescending(x=>x.IndiceView))
            {

                if (pegarAnterior)
                {
                    currentGroup = item.IndiceGrupo;
                    _viewModel.ActualStep = item.IndiceView;

                    _viewModel.MaxStep = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible)
                        .Max(x => x.IndiceView);

                    maxStepFromGroup = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible)
                         .Max(x => x.IndiceView);

                    // If the current page is first, or is hidden and so never matched, the loop
                    // ends and the position stays the same.
                    return;
                }

                if (item.IndiceView == _viewModel.ActualStep && item.IndiceGrupo == currentGroup)
                {
                    pegarAnterior = true;
                }
            }
        }

        private void GetNext()
        {
            bool canMoveToNext = false;
            // Same walk as GetPrevious but in ascending order, so it lands on the next visible
            // page, possibly in a later group.
            foreach (Pagina item in paginas.Where(x => x.IsVisible).OrderBy(x => x.IndiceGrupo)
                                           .ThenBy(x=>x.IndiceView))
            {
                if (canMoveToNext)
                {
                    currentGroup = item.IndiceGrupo;
                    _viewModel.ActualStep = item.IndiceView;

                    _viewModel.MaxStep = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible)
                             .Max(x => x.IndiceView);

                    maxStepFromGroup = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible)
                             .Max(x => x.IndiceView);

                    return;
                }

                if (item.IndiceView == _viewModel.ActualStep && item.IndiceGrupo == currentGroup)
                {
                    canMoveToNext = true;
                }
            }
        }

        private bool StepMinimo()
        {
            // Fixed to group 1, step 1, regardless of which numbers the entry list actually starts
            // from.
            return _viewModel.ActualStep == 1 && currentGroup == 1;
        }

        public void SetFormVisualElements()
        {

            if (StepMinimo())
            {
                // The first page shows a close source instead of a back arrow, since going back
                // there leaves the flow.
                _viewModel.PreviousSource = "close";
            }
            else
            {
                _viewModel.PreviousSource = "back_button";
            }

            if (StepFinal())
            {
                // On the final step the next button reads Enviar, and NextStep closes the modal
                // when it is pressed.
                _viewModel.NextText = "Enviar";
                return;
            }

            _viewModel.NextText = "Continuar";
        }

        private void ChangeStep()
        {
            if (currentView is IChangeStep view)
                foreach (var step in view.ChangeStep())
                {
                    // Each pair maps a view type to a flag: true shows the matching page, false
                    // hides it. A type not in the list matches nothing, so FirstOrDefault returns
                    // null and the call is skipped.
                    if (step.Value)
                        paginas.Where(x => x.View == step.Key)
                            ?.FirstOrDefault()
                            ?.ShowPage();
                    else
                        paginas.Where(x => x.View == step.Key)
                            ?.FirstOrDefault()
                            ?.HidePage();
                }
        }

        async Task RenderForm()
        {
            _viewModel.TotalStepsToComplete = currentGroup.ToString();

            // ActualStep and currentGroup must identify an entry; otherwise currentPage is null
            // and the next line throws.
            var currentPage = paginas.Where(x => x.IndiceView == _viewModel.ActualStep && x.IndiceGrupo == currentGroup)
                                               .FirstOrDefault();
            var atualView = currentPage.View;

            // Each view type needs a constructor that takes the view model as its only argument.
            currentView = (ContentView)Activator.CreateInstance(atualView, _viewModel);

            // The hooks run in a fixed order: data loading, then restoring the saved step, then
            // setting totals, all before the view is added to the layout.
            if (currentView is ILoadDataAsync viewToConfig)
            {
                await viewToConfig.LoadAsync();
            }
            if (currentView is IGetSavedStep viewToGetSavedStep)
            {
                await viewToGetSavedStep.GetSavedStep();
            }
            if (currentView is ISetTotalStep setTotalStep)
            {
                setTotalStep.SetTotal();
            }

            if (currentView is IPageWithoutContent)
                _viewModel.ShowMainStack = false;
            else
                _viewModel.ShowMainStack = true;

            stackForm.Children.Clear();
            stackForm.Children.Add(currentView);

            BaseAnimation.Slide(this, stackForm);

            // Initialize runs only after the view is in stackForm and the slide animation has
            // started.
            if (currentView is IInitializeView inicilizeView)
            {
                await inicilizeView.Initialize();
            }

            SetFormVisualElements();
        }

        protected override bool OnBackButtonPressed()
        {
             Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                await PreviousStep();
            }); 

            // Returning true stops the platform from closing the page, and the press is handled as
            // a step back on the main thread.
            return true;
        }

        void SetFormSteps()
        {
            // Each entry gives two numbers and a view type; GetNext sorts on group then step, so
            // those numbers set the visiting order.
            paginas = new List<Pagina>() {

                new Pagina(1, 1, typeof(EscolherTipoEnvioApoliceView)),
                new Pagina(1, 2, typeof(DocumentoApoliceView)),
                new Pagina(1, 3, typeof(ApoliceView)),
                new Pagina(1, 4, typeof(CodigoCIView)),
                new Pagina(1, 5, typeof(SuccessEnviarDadosRenovacaoStep)),
        };
        }
    }
}
