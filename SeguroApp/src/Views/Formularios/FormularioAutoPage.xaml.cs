/*
 * Runs a multi-step quote questionnaire as one page that swaps question views in and out of a
 * single container. The ordered list of pages, each a group number, a step number within the group
 * and a view type, is the route. The view model raises next, previous and go-back events that this
 * page handles. Moving forward lets the current view finish its work and show or hide later pages,
 * then moves to the next visible page and builds its view by reflection. The current group and
 * step, the group's last step and the list itself are shared state that every step method reads
 * and updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PerfilApi.Domain.Entities;
using SeguroApp.DataStore.Interfaces;
using SeguroApp.Infrastructure;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.ViewModels.Formularios;
using SeguroApp.Views.Questions;
using SeguroApp.Views.Questions.CondutorPrincipal;
using SeguroApp.Views.Questions.Seguro;
using SeguroApp.Views.Questions.Segurado;
using SeguroApp.Views.Questions.SeguradoAuto;
using SeguroApp.Views.Questions.VeiculoAuto;
using SeguroApp.Views.SucessSteps;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SeguroApp.Models;
using SeguroApp.Services.Interfaces;
using SeguroApp.Infrastructure.Controls;
using SeguroApp.Views.Questions.Caminhao;

namespace SeguroApp.Views.Formularios
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormularioAutoPage : BaseFormPage
    {
        /// <summary>
        /// Created in the constructor and handed to every question view, so all steps share one
        /// view model; its event subscriptions are removed in Dispose.
        /// </summary>
        private FormularioAutoPageViewModel _viewModel;

        private readonly Perfil perfilNaoTerminado;

        /// <summary>
        /// Start settings for the quote, reused in OnAppearing to load an unfinished form and to
        /// apply the Uber or taxi rules.
        /// </summary>
        private ConfiguracaoInicialPerfil configuracaoInicialPerfil;

        /// <summary>
        /// Set once the user confirms leaving from the final success step, so the navigations it
        /// starts pass through OnNavigating without prompting again.
        /// </summary>
        private bool isExiting;

        /// <summary>
        /// Guards Dispose so unsubscribing and clearing happen once even if it is called
        /// repeatedly.
        /// </summary>
        private bool disposed;

        public FormularioAutoPage(ConfiguracaoInicialPerfil configuracaoInicialPerfil)
        {
            InitializeComponent();

            this.configuracaoInicialPerfil = configuracaoInicialPerfil;
            // The page draws its own header with a logo, a back button and a progress bar, so the
            // system navigation bar is hidden.
            NavigationPage.SetHasNavigationBar(this, false);
            _viewModel = new FormularioAutoPageViewModel(Navigation, configuracaoInicialPerfil, DependencyService.Get<IPerfilDB>(), DependencyService.Get<IDataStore<Usuario>>());
            // Wires the view model's buttons to this page's navigation; each handler is removed
            // again in Dispose.
            _viewModel.OnPreviousStep += PreviousStep;
            _viewModel.OnNextStep += NextStep;
            _viewModel.GoBackToMain += GoBackToMainPage;

            // The list must already hold pages here, because Min and Max on an empty sequence
            // throw. With the list below, this yields group 1, step 1, a last step of 17 and a
            // last group of 3. Hidden pages are counted in these starting values, while GetNext
            // and GetPrevious count only visible ones.
            currentGroup = paginas.Min(x => x.IndiceGrupo);

            _viewModel.ActualStep = paginas.Where(x => x.IndiceGrupo == currentGroup).Min(x => x.IndiceView);
            _viewModel.MaxStep = paginas.Where(x => x.IndiceGrupo == currentGroup).Max(x => x.IndiceView);
            maxStepFromGroup = paginas.Where(x => x.IndiceGrupo == currentGroup).Max(x => x.IndiceView);
            maxGroup = paginas.Max(x => x.IndiceGrupo);

            BindingContext = _viewModel;
            Title = "Cotação";
        }

        private async void OnNavigating(object sender, ShellNavigatingEventArgs e)
        {
            // Only a switch of shell item or a pop is intercepted, and only while a quote is in
            // progress on the final success view. Other navigations are left alone.
            if (e.Source == ShellNavigationSource.ShellItemChanged || e.Source == ShellNavigationSource.Pop)
            {
                if (e.CanCancel && _viewModel.CotacaoEmAndamento && currentView is SuccessPerfilAutoStep)
                {
                    if (isExiting)
                    {
                        return;
                    }

                    // The navigation is cancelled before the alert is awaited, because the event
                    // cannot be cancelled after the handler yields.
                    e.Cancel();
                    var result = await Application.Current.MainPage.DisplayAlert("Cotação", $"Tudo certo! Pode ficar tranquilo(a) que estamos processando sua cotação e assim que ela estiver pronta, vamos te avisar do jeito que você escolheu. Não precisa se preocupar, estamos cuidando de tudo pra você. 😉", "SAIR", "AGUARDAR");
                    // The alert returns true for "SAIR". In that case the page leaves to the root
                    // and then opens the quotes list; "AGUARDAR" keeps the user on the success
                    // view.
                    if (result)
                    {
                        isExiting = true;
                        await Navigation.PopToRootAsync();
                        await App.Home.GoToCotacoes();
                    }
                }
            }
        }

        private async Task GoBackToMainPage()
        {
            await Navigation.PopToRootAsync(true);
            DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou em voltar", new Dictionary<string, string>()
                                                            {
                                                                { "Tela", "FormularioAutoPage" },
                                                                { "Evento", "GoBackToMainPage" }
                                                            });

        }

        protected override async void OnAppearing()
        {
            // The current step is rendered before the unfinished form is loaded and the profile is
            // set up, so views render first and data arrives afterwards. Because this runs on
            // every appearance, the current step is rebuilt each time.
            base.OnAppearing();
            await RenderForm();
            SetProgress();
            await _viewModel.GetFormularioVeiculoNaoTerminado(configuracaoInicialPerfil);
            await _viewModel.InicializarPerfil();

            // Uber and taxi drivers get their use type set and the profession page hidden. Group 2
            // step 7 is then skipped by GetNext and left out of the progress count.
            if(configuracaoInicialPerfil.IsUber)
            {
                _viewModel.SeguroViewModel?.MarcaTipoUsoMotoristaAplicativo();
                paginas.Where(x => x.View == typeof(ProfissaoView))?.FirstOrDefault()?.HidePage();
            }

            if (configuracaoInicialPerfil.IsTaxi)
            {
                _viewModel.SeguroViewModel?.MarcaTipoUsoTaxi();
                paginas.Where(x => x.View == typeof(ProfissaoView))?.FirstOrDefault()?.HidePage();
            }
        }

        private async Task NextStep()
        {
            // Ignores the tap only while the view model is busy and OK is disabled; a busy state
            // with OK enabled still advances.
            if (_viewModel.IsBusy && !_viewModel.IsEnabledOK)
            {
                return;
            }
            

            // The current view finishes first, for example by saving its answers. After that,
            // ChangeStep may show or hide later pages, which has to happen before GetNext picks
            // the next visible page.
            if (currentView is IFinishedView)
            {
                await ((IFinishedView)currentView).OnFinished();
            }

            ChangeStep();

            // On the last step of the last group, currently group 3 step 27, the form closes to
            // the root page instead of moving on.
            if (StepFinal())
            {
                await Navigation.PopToRootAsync(true);
                return;
            }

            GetNext();
            SetProgress();
            await RenderForm();
        }

        private bool StepFinal()
        {
            // maxStepFromGroup counts only visible pages once GetNext or GetPrevious has set it,
            // so a hidden last page moves the "final" step earlier.
            return _viewModel.ActualStep == maxStepFromGroup && currentGroup == maxGroup;
        }

        internal void SetProgress()
        {
            try
            {
                // Progress is counted within the current group over visible pages only. For
                // example, in group 1 with all 17 visible at step 5, the value is (5-1)/17, about
                // 0.235, and the first step of every group shows 0.
                var totalSteps = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible).Count();
                var stepsAte = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IndiceView <= _viewModel.ActualStep && x.IsVisible).Count();
                _viewModel.ProgressValue = (float) (stepsAte-1) / totalSteps;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex);
            }
        }

        private async Task PreviousStep()
        {
            try
            {
                // The button animation plays before any decision, so the back tap gets feedback
                // even when it ends in the close prompt.
                await BaseAnimation.ButtonEffect(back_button);
                // On the very first question, back asks whether to close the quote. "SIM" pops
                // this page, and either answer leaves the step unchanged.
                if (StepMinimo())
                {
                    var sair = await Application.Current.MainPage.DisplayAlert("Atenção", "deseja fechar sua cotação?", "SIM", "NÃO");
                    if (sair)
                    {
                        await Navigation.PopAsync();
                    }
                    return;
                }

                GetPrevious();
                SetProgress();

                await RenderForm();
            }
            catch (Exception e)
            {
                DependencyService.Get<IErrorService>().TrackError(e);
            }
        }

        private void GetPrevious()
        {
            var pegarAnterior = false;
            // Walks visible pages from last to first. Once the current page is found, the next one
            // in this order is the previous visible page, which may belong to an earlier group. If
            // the current page is hidden or first, nothing changes.
            foreach (var pagina in paginas.Where(x => x.IsVisible).OrderByDescending(x => x.IndiceGrupo).ThenByDescending(x => x.IndiceView))
            {
                if (pegarAnterior)
                {
                    currentGroup = pagina.IndiceGrupo;
                    _viewModel.ActualStep = pagina.IndiceView;
                    // MaxStep and maxStepFromGroup are recomputed for the group being entered,
                    // over visible pages only, so StepFinal and the Send label stay right after
                    // crossing back into a group.
                    _viewModel.MaxStep = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible).Max(x => x.IndiceView);
                    maxStepFromGroup = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible).Max(x => x.IndiceView);
                    break;
                }

                if (pagina.IndiceView == _viewModel.ActualStep && pagina.IndiceGrupo == currentGroup)
                {
                    pegarAnterior = true;
                }
            }
        }

        private void GetNext()
        {
            var pegarProximo = false;
            // Same walk in ascending order. For example, from group 1 step 2 with step 3 hidden,
            // the next page is step 4, and from group 1 step 17 it is group 2 step 1.
            foreach (var pagina in paginas.Where(x => x.IsVisible).OrderBy(x => x.IndiceGrupo).ThenBy(x => x.IndiceView))
            {
                if (pegarProximo)
                {
                    currentGroup = pagina.IndiceGrupo;
                    _viewModel.ActualStep = pagina.IndiceView;
                    // Unlike GetPrevious, moving forward tells the view model which group is now
                    // current through SetCacheForm.
                    _viewModel.SetCacheForm(currentGroup);
                    _viewModel.MaxStep = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible).Max(x => x.IndiceView);
                    maxStepFromGroup = paginas.Where(x => x.IndiceGrupo == currentGroup && x.IsVisible).Max(x => x.IndiceView);
                    break;
                }

                if (pagina.IndiceView == _viewModel.ActualStep && pagina.IndiceGrupo == currentGroup)
                {
                    pegarProximo = true;
                }
            }
        }

        private bool StepMinimo()
        {
            // Fixed to group 1 step 1 regardless of visibility; this decides both the close prompt
            // and the close icon.
            return _viewModel.ActualStep == 1 && currentGroup == 1;
        }

        public void SetFormVisualElements()
        {
            if (StepMinimo())
            {
                // The values are image source names for the back button: a close icon on the first
                // question and an arrow elsewhere.
                _viewModel.PreviousSource = "close";
            }
            else
            {
                _viewModel.PreviousSource = "back_button";
            }

            if (StepFinal())
            {
                // The forward button reads "Enviar" only on the step that StepFinal treats as
                // last; otherwise it reads "Continuar".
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
                // The view returns pairs of a view type and a visibility flag. Only the first page
                // with that type is shown or hidden, and types not in the list are ignored.
                foreach (var step in ((IChangeStep)currentView).ChangeStep())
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

        private async Task RenderForm()
        {
            // Shows the current group number as text, for example "2" while on the insured
            // person's questions.
            _viewModel.TotalStepsToComplete = currentGroup.ToString();

            // Looks up the page by group and step without checking visibility, so the current step
            // is always one that GetNext or GetPrevious has landed on.
            var stepRender = paginas.Where(x => x.IndiceView == _viewModel.ActualStep && x.IndiceGrupo == currentGroup).FirstOrDefault();
            if (stepRender != null)
            {
                Type tipoInstancia = stepRender.View;

                if(tipoInstancia != null)
                {
                    // A new view is built on every render, passing the shared view model to its
                    // constructor. Each listed type therefore needs a constructor that takes this
                    // view model and must derive from ContentView, or this line throws.
                    currentView = (ContentView)Activator.CreateInstance(tipoInstancia, _viewModel);

                    if (currentView != null)
                    {
                        // Optional hooks run in a set order: load data, restore saved answers,
                        // then set totals. All three run before the view is placed on screen.
                        if (currentView is ILoadDataAsync)
                        {
                            await ((ILoadDataAsync)currentView).LoadAsync();
                        }

                        if (currentView is IGetSavedStep)
                        {
                            await ((IGetSavedStep)currentView).GetSavedStep();
                        }

                        if (currentView is ISetTotalStep)
                        {
                            ((ISetTotalStep)currentView).SetTotal();
                        }

                        // Views that want the full screen hide the header and stretch the form
                        // over rows 0 to 2; other views put it back in row 2 alone.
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

                        if (currentView is IPageWithoutContent)
                        {
                            _viewModel.ShowMainStack = false;
                        }
                        else
                        {
                            _viewModel.ShowMainStack = true;
                        }

                        // The previous view is dropped before the new one is added, so the
                        // container holds exactly one question view.
                        stackForm.Children.Clear();
                        stackForm.Children.Add(currentView);                        
                        BaseAnimation.Slide(this, stackForm);

                        // Initialize runs only after the view is in the visual tree and the slide
                        // has started, so it can work with on-screen elements.
                        if (currentView is IInitializeView)
                        {
                            await ((IInitializeView)currentView).Initialize();
                        }

                        SetFormVisualElements();
                    }
                    else
                    {
                        // Each failure branch logs the step and group it could not render and
                        // leaves the previous view on screen.
                        await DependencyService.Get<IErrorService>().TrackError($"Página não encontrada 'CurrentView null': Step Atual-{_viewModel.ActualStep} Grupo-{currentGroup} método RenderForm, FormularioAutoPage");
                    }
                }
                else
                {
                    await DependencyService.Get<IErrorService>().TrackError($"Página não encontrada 'tipoInstancia null': Step Atual-{_viewModel.ActualStep} Grupo-{currentGroup} método RenderForm, FormularioAutoPage");
                }
            }
            else
            {
                await DependencyService.Get<IErrorService>().TrackError($"Página não encontrada: Step Atual-{_viewModel.ActualStep} Grupo-{currentGroup} método RenderForm, FormularioAutoPage");
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // The override must answer synchronously, so it returns true to stop the default back
            // navigation and runs the asynchronous PreviousStep on the main thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await PreviousStep();
            });

            return true;
        }

        public override void SetQuestionsFormulario()
        {
            // Three groups, each ending with a success view: vehicle (17 steps), insured person
            // and main driver (19), and insurance and use (27). Steps within a group must run from
            // 1 without gaps, and each group and step pair and each view type must be unique,
            // because lookups take the first match.
            paginas = new List<Pagina>()
            {
                new Pagina(1,1, typeof(FiltroQuestoesView)),
                new Pagina(1,2, typeof(PossuiPlacaView)),
                new Pagina(1,3, typeof(PlacaView)),
                new Pagina(1,4, typeof(FabricanteView)),
                new Pagina(1,5, typeof(ModeloView)),
                new Pagina(1,6, typeof(VersoesVeiculoView)),
                new Pagina(1,7, typeof(AnoModeloView)),
                new Pagina(1,8, typeof(AnoFabricacaoView)),
                new Pagina(1,9, typeof(ZeroKMView)),
                new Pagina(1,10, typeof(IsencaoFiscalView)),
                new Pagina(1,11, typeof(CombustivelView)),
                new Pagina(1,12, typeof(AlienadoView)),
                new Pagina(1,13, typeof(KitGasView)),
                new Pagina(1,14, typeof(RastradorView)),
                new Pagina(1,15, typeof(AntiFurtoView)),
                new Pagina(1,16, typeof(CepPerNoiteView)),
                new Pagina(1,17, typeof(SuccessVeiculoAutoStep)),
                new Pagina(2,1, typeof(NomeView)),
                new Pagina(2,2, typeof(CpfCnpjView)),
                new Pagina(2,3, typeof(GeneroView)),
                new Pagina(2,4, typeof(DataNascimentoView)),
                new Pagina(2,5, typeof(CepResidenciaView)),
                new Pagina(2,6, typeof(EstadoCivilView)),
                new Pagina(2,7, typeof(ProfissaoView)),
                new Pagina(2,8, typeof(EmailView)),
                new Pagina(2,9, typeof(CelularView)),
                new Pagina(2,10, typeof(TempoHabilitacaoView)),
                new Pagina(2,11, typeof(SeguradoEhCondutorPrincipalView)),
                new Pagina(2,12, typeof(RelacaoSeguradoView)),
                new Pagina(2,13, typeof(NomeCondutorView)),
                new Pagina(2,14, typeof(CpfView)),
                new Pagina(2,15, typeof(GeneroCondutorView)),
                new Pagina(2,16, typeof(DataNascimentoCondutorView)),
                new Pagina(2,17, typeof(EstadoCivilCondutorView)),
                new Pagina(2,18, typeof(TempoHabilitacaoCondutorView)),
                new Pagina(2,19, typeof(SuccessSeguradoAutoStep)), 
                new Pagina(3,1, typeof(TipoSeguroView)),
                new Pagina(3,2, typeof(SeguradoraView)),
                new Pagina(3,3, typeof(ClasseBonusView)),
                new Pagina(3,4, typeof(DataVigenciaAnteriorView)),
                new Pagina(3,5, typeof(TipoResidenciaView)),
                new Pagina(3,6, typeof(GaragemResidenciaView)),
                new Pagina(3,7, typeof(QuantidadeVeiculosResidenciaView)),
                new Pagina(3,8, typeof(UsadoResidentesView)),
                new Pagina(3,9, typeof(FaixaEtariaDepententesView)),
                new Pagina(3,10, typeof(DistanciaAteTrabalhoView)),
                new Pagina(3,11, typeof(GaragemTrabalhoView)),
                new Pagina(3,12, typeof(GaragemEstudoView)),
                new Pagina(3,13, typeof(KmMensalView)),
                new Pagina(3,14, typeof(SinistrosAnoAnteriorView)),
                new Pagina(3,15, typeof(AssociadoMotoClubeView)),
                new Pagina(3,16, typeof(PeriodoUsoView)),
                new Pagina(3,17, typeof(UsoView)),
                new Pagina(3,18, typeof(CarroceriaView)),
                new Pagina(3,19, typeof(EquipamentoView)),
                new Pagina(3,20, typeof(GerenciarRiscosView)),
                new Pagina(3,21, typeof(CargaView)),
                new Pagina(3,22, typeof(SeguroCargaView)),
                new Pagina(3,23, typeof(RegiaoCirculacaoView)),
                new Pagina(3,24, typeof(PeriodoView)),
                new Pagina(3,25, typeof(EntrarEmContatoView)),
                new Pagina(3,26, typeof(HorárioAgendadoView)),
                new Pagina(3,27, typeof(SuccessPerfilAutoStep)),
            };
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();

            // A null Parent means the page has left the navigation tree, which is the signal to
            // release it here.
            if (Parent == null)
            {
                Dispose(true);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                try
                {
                    // The flag is set before the cleanup work, so a later call skips the cleanup
                    // even if this one throws partway.
                    disposed = true;
                    if (_viewModel != null)
                    {
                        // Detaching the three handlers stops a view model that outlives the page
                        // from calling into it.
                        _viewModel.OnPreviousStep -= PreviousStep;
                        _viewModel.OnNextStep -= NextStep;
                        _viewModel.GoBackToMain -= GoBackToMainPage;
                        _viewModel?.Dispose();
                    }

                    BindingContext = null;                   

                    // The list is null afterwards, so no step or render method may run on a
                    // disposed page.
                    paginas.Clear();
                    paginas = null;
                }
                catch(Exception ex)
                {
                    DependencyService.Get<IErrorService>().TrackError(ex);
                }
            }

            // The base cleanup runs on every call, including repeated ones and those where
            // disposing is false.
            base.Dispose(disposing);
        }
    }
}
