namespace SeguroApp.Views.Questions
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using SeguroApp.DependencyServices;
    using SeguroApp.Infrastructure.Controls;
    using SeguroApp.Infrastructure.Interfaces;
    using SeguroApp.Infrastructure.Templates;
    using SeguroApp.Services.Interfaces;
    using SeguroApp.ViewModels.Formularios;
    using SeguroApp.Views.Questions.Caminhao;
    using SeguroApp.Views.Questions.CondutorPrincipal;
    using SeguroApp.Views.Questions.Seguro;
    using SeguroApp.Views.Questions.VeiculoAuto;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// Filtro Questoes View
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FiltroQuestoesView : ContentView, ILoadDataAsync, IChangeStep
    {
        #region Fields

        private readonly FormularioAutoPageViewModel _viewModel;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FiltroQuestoesView"/> class.
        /// </summary>
        /// <param name="viewModel">View Model</param>
        public FiltroQuestoesView(FormularioAutoPageViewModel viewModel)
        {
            this.InitializeComponent();
            // The same instance serves as the XAML binding source and as the field that ChangeStep
            // reads and writes. Both must stay the same object.
            this.BindingContext = this._viewModel = viewModel;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Método que deve ser chamado no preenchimento dos dados da Tela
        /// </summary>
        /// <returns>Resultado da operação assíncrona</returns>
        public async Task LoadAsync()
        {
            // The options must be loaded before ChangeStep runs, because ChangeStep iterates
            // OpcoesFiltroInicial.
            await this._viewModel.GetOpcoesFiltro();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Campo FiltroQuestoes", new Dictionary<string, string> { { "Tela", "FiltroQuestoesView" }, { "Evento", "LoadAsync" } });
        }

        /// <inheritdoc/>
        public IDictionary<System.Type, bool> ChangeStep()
        {
            // Maps a step type to whether it is shown (true) or skipped (false). Step types that
            // are not added here are left to the caller's handling.
            var view = new Dictionary<System.Type, bool>();
            // Vehicle-specific steps are set first. If TipoVeiculo matches none of these cases,
            // none of these ten step types is added.
            switch (this._viewModel.TipoVeiculo)
            {
                case PerfilApi.Domain.Entities.Enums.TipoVeiculo.Carro:
                    {
                        view.Add(typeof(PeriodoUsoView), false);
                        view.Add(typeof(AssociadoMotoClubeView), false);
                        view.Add(typeof(UsoView), false);
                        view.Add(typeof(CarroceriaView), false);
                        view.Add(typeof(EquipamentoView), false);
                        view.Add(typeof(GerenciarRiscosView), false);
                        view.Add(typeof(CargaView), false);
                        view.Add(typeof(SeguroCargaView), false);
                        view.Add(typeof(RegiaoCirculacaoView), false);
                        view.Add(typeof(PeriodoView), false);
                    }

                    break;

                case PerfilApi.Domain.Entities.Enums.TipoVeiculo.Moto:
                    {
                        view.Add(typeof(PeriodoUsoView), true);
                        view.Add(typeof(AssociadoMotoClubeView), true);
                        view.Add(typeof(UsoView), false);
                        view.Add(typeof(CarroceriaView), false);
                        view.Add(typeof(EquipamentoView), false);
                        view.Add(typeof(GerenciarRiscosView), false);
                        view.Add(typeof(CargaView), false);
                        view.Add(typeof(SeguroCargaView), false);
                        view.Add(typeof(RegiaoCirculacaoView), false);
                        view.Add(typeof(PeriodoView), false);
                    }

                    break;

                case PerfilApi.Domain.Entities.Enums.TipoVeiculo.Caminhao:
                    {
                        view.Add(typeof(PeriodoUsoView), false);
                        view.Add(typeof(AssociadoMotoClubeView), false);
                        view.Add(typeof(UsoView), true);
                        view.Add(typeof(CarroceriaView), true);
                        view.Add(typeof(EquipamentoView), true);
                        view.Add(typeof(GerenciarRiscosView), true);
                        view.Add(typeof(CargaView), true);
                        view.Add(typeof(SeguroCargaView), true);
                        view.Add(typeof(RegiaoCirculacaoView), true);
                        view.Add(typeof(PeriodoView), true);
                    }

                    break;

                case PerfilApi.Domain.Entities.Enums.TipoVeiculo.Onibus:
                    {
                        view.Add(typeof(PeriodoUsoView), false);
                        view.Add(typeof(AssociadoMotoClubeView), false);
                        view.Add(typeof(UsoView), false);
                        view.Add(typeof(CarroceriaView), false);
                        view.Add(typeof(EquipamentoView), false);
                        view.Add(typeof(GerenciarRiscosView), false);
                        view.Add(typeof(CargaView), false);
                        view.Add(typeof(SeguroCargaView), false);
                        view.Add(typeof(RegiaoCirculacaoView), false);
                        view.Add(typeof(PeriodoView), false);
                    }

                    break;
            }

            // Each option adds its own step types, and Dictionary.Add throws on a repeated key, so
            // every key may appear only once in OpcoesFiltroInicial and no step type may be added
            // twice.
            foreach (var i in this._viewModel.OpcoesFiltroInicial)
            {
                if (i.Key == "somente-segurado")
                {
                    // This reset runs whenever the option is present, whether selected or not. Any
                    // earlier choice that the main driver is another person is cleared each time
                    // steps are recomputed.
                    this._viewModel.SeguradoViewModel.CondutorPrincipalEhOutraPessoa = false;
                    // Selecting "somente-segurado" skips every question about a separate driver
                    // and the residents who use the car. Dependents are then marked as none, so
                    // the skipped answers still hold a value.
                    if (i.IsSelected)
                    {
                        view.Add(typeof(SeguradoEhCondutorPrincipalView), false);
                        view.Add(typeof(RelacaoSeguradoView), false);
                        view.Add(typeof(NomeCondutorView), false);
                        view.Add(typeof(CpfView), false);
                        view.Add(typeof(GeneroCondutorView), false);
                        view.Add(typeof(DataNascimentoCondutorView), false);
                        view.Add(typeof(EstadoCivilCondutorView), false);
                        view.Add(typeof(TempoHabilitacaoCondutorView), false);
                        view.Add(typeof(UsadoResidentesView), false);
                        view.Add(typeof(FaixaEtariaDepententesView), false);
                        // These defaults are written on the skip path. Unselecting the option later
                        // shows the steps again and clears the flag, but keeps the dependents value.
                        this._viewModel.SeguroViewModel.MarcarSemDependentes();
                        this._viewModel.SomenteSeguradoUsaVeiculo = true;
                    }
                    else
                    {
                        view.Add(typeof(SeguradoEhCondutorPrincipalView), true);
                        view.Add(typeof(RelacaoSeguradoView), true);
                        view.Add(typeof(NomeCondutorView), true);
                        view.Add(typeof(CpfView), true);
                        view.Add(typeof(GeneroCondutorView), true);
                        view.Add(typeof(DataNascimentoCondutorView), true);
                        view.Add(typeof(EstadoCivilCondutorView), true);
                        view.Add(typeof(TempoHabilitacaoCondutorView), true);
                        view.Add(typeof(UsadoResidentesView), true);
                        view.Add(typeof(FaixaEtariaDepententesView), true);
                        this._viewModel.SomenteSeguradoUsaVeiculo = false;
                    }
                }
                else if (i.Key == "antifurto")
                {
                    if (i.IsSelected)
                    {
                        view.Add(typeof(AntiFurtoView), true);
                    }
                    else
                    {
                        // When a step is skipped, its default answer is stored right away. This
                        // way the skipped question never stays unanswered.
                        view.Add(typeof(AntiFurtoView), false);
                        this._viewModel.VeiculoViewModel.MarcarAntiFurtoPadrao();
                    }
                }
                else if (i.Key == "financiado")
                {
                    if (i.IsSelected)
                    {
                        view.Add(typeof(AlienadoView), true);
                    }
                    else
                    {
                        view.Add(typeof(AlienadoView), false);
                        this._viewModel.VeiculoViewModel.MarcarFinanciadoPadrao();
                    }
                }
                else if (i.Key == "kit-gas")
                {
                    if (i.IsSelected)
                    {
                        view.Add(typeof(KitGasView), true);
                    }
                    else
                    {
                        view.Add(typeof(KitGasView), false);
                        this._viewModel.VeiculoViewModel.MarcarKitGasPadrao();
                    }
                }
                else if (i.Key == "uso-faculdade")
                {
                    if (i.IsSelected)
                    {
                        view.Add(typeof(GaragemEstudoView), true);
                    }
                    else
                    {
                        // Unselecting also hides the question about going to college, together
                        // with its garage question, and stores the no-college-use answer.
                        view.Add(typeof(UtilizaIrFaculdadeView), false);
                        view.Add(typeof(GaragemEstudoView), false);
                        this._viewModel.MarcarSemUsoFaculdade();
                    }
                }
                else if (i.Key == "uso-trabalho")
                {
                    if (i.IsSelected)
                    {
                        view.Add(typeof(GaragemTrabalhoView), true);
                    }
                    else
                    {
                        // Unselecting hides all three work-related steps and stores the
                        // no-work-use answer.
                        view.Add(typeof(UtilizaIrTrabalhoView), false);
                        view.Add(typeof(GaragemTrabalhoView), false);
                        view.Add(typeof(DistanciaAteTrabalhoView), false);
                        this._viewModel.MarcarSemUsoTrabalho();
                    }
                }
                else if (i.Key == "rastreador")
                {
                    if (i.IsSelected)
                    {
                        view.Add(typeof(RastradorView), true);
                    }
                    else
                    {
                        view.Add(typeof(RastradorView), false);
                        this._viewModel.VeiculoViewModel.MarcarRastreadorPadrao();
                    }
                }
                else if (i.Key == "pcd")
                {
                    // This option adds no step. It only sets the usage type on the insurance view
                    // model, either to the PCD value or to the default.
                    if (i.IsSelected)
                    {
                        this._viewModel.SeguroViewModel.MarcaTipoUsoPCD();
                    }
                    else
                    {
                        this._viewModel.SeguroViewModel.MarcaPCDPadrao();
                    }
                }
                else if (i.Key == "isencao-fiscal")
                {
                    if (i.IsSelected)
                    {
                        view.Add(typeof(IsencaoFiscalView), true);
                    }
                    else
                    {
                        view.Add(typeof(IsencaoFiscalView), false);
                        this._viewModel.SeguroViewModel.MarcaIsencaoPadrao();
                    }
                }
            }

            return view;
        }

        #endregion

        private void MultiSelectListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The tapped item is assumed to be a ChaveValorViewModel. A different item type would
            // throw here, while a null item only skips the toggle.
            var item = (ChaveValorViewModel)e.Item;
            if (item != null)
            {
                // Selection is kept on the item itself, and ChangeStep later reads it through
                // IsSelected. Tapping the same item twice returns it to its previous state.
                item.IsSelected = !item.IsSelected;
            }

            // This event is logged even when the item is null. In that case the chosen option is
            // recorded as just the two dashes.
            DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou opção do Filtro", new Dictionary<string, string> { { "Tela", "FiltroQuestoesView" }, { "Evento", "MultiSelectListView_ItemTapped" }, { "OpcaoEscolhida", item?.Key + "-" + item?.Value + "-" + item?.Descricao } });
            // Chave must not be null here, because ToString is called on it directly.
            DependencyService.Get<ITrackingUser>().SetUserIdentity(this._viewModel.Chave.ToString());
        }
    }
}
