/*
 * View model for a vehicle form. It keeps the user's choices: manufacturer, model, version, model
 * and manufacture years, several key/value options, plate, chassis number and overnight CEP. It
 * fills one observable list per step so the view can bind to it. Each loader reads the choice made
 * in an earlier step, so the normal order is manufacturers, models, versions (Veiculo), model
 * years, then manufacture years. All loaders share the IsBusy flag: a call made while another load
 * is running returns at once without doing anything, so callers must await each load before
 * starting the next. GetVeiculo copies a saved profile's VeiculoSegurado into these properties,
 * and CriarVeiculo builds a new VeiculoSegurado from them.
 */
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Entities.Enums;
using PerfilApi.Domain.Model;
using Perfil = PerfilApi.Domain.Entities.Perfil;
using VeiculoSegurado = PerfilApi.Domain.Entities.VeiculoSegurado;
using PerfilApi.Domain.Validator;
using SeguroApp.Infrastructure;
using SeguroApp.Infrastructure.Base;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SeguroApp.ViewModels.Formularios.Auto
{
    /// <summary>
    /// Members used here but not declared here, such as IsBusy, IsEnabled, SetProperty,
    /// OnPropertyChanged, InternetActive and Navigation, are inherited from BaseViewModel.
    /// </summary>
    public class VeiculoViewModel : BaseViewModel
    {
        /// <summary>
        /// Raised by GetModelos when no manufacturer is selected, so the view can step back to the
        /// manufacturer list.
        /// </summary>
        public event OnPreviousStep OnPreviousStep;
        private string placa = string.Empty;
        /// <summary>
        /// Unlike Placa and CepPernoite, setting this does not change IsEnabled, and CriarVeiculo
        /// does not copy it into the result.
        /// </summary>
        public string NumeroChassi
        {
            get => numeroChassi;
            set
            {
                SetProperty(ref numeroChassi, value);
            }
        }
        private string numeroChassi = string.Empty;

        /// <summary>
        /// These fields hold the option chosen for each key/value question. The loaders compare
        /// them by Key alone, so an instance holding just a Key is enough to mark the matching
        /// option as selected.
        /// </summary>
        private ChaveValorViewModel zeroKm;
        private ChaveValorViewModel combustivel;
        private ChaveValorViewModel kitGas;
        private ChaveValorViewModel alienado;
        private ChaveValorViewModel rastreador;
        private ChaveValorViewModel antifurto;
        private ChaveValorViewModel _possuiPlaca;

        /// <summary>
        /// Placa and CepPernoite both write the same IsEnabled flag, so the flag reflects whichever
        /// of the two was set most recently.
        /// </summary>
        public string Placa
        {
            get => placa;
            set
            {
                SetProperty(ref placa, value);
                // IsEnabled is recomputed on every assignment. This includes the assignment in
                // GetVeiculo, so a restored plate also updates the flag.
                IsEnabled = ValidaPlaca.IsValid(placa);
            }
        }

        /// <summary>
        /// Matched by Descricao in GetModelos, and required as input by GetVersoesVeiculo.
        /// </summary>
        public BaseListItem Modelo
        {
            get => _modelo;
            set
            {
                SetProperty(ref _modelo, value);
            }
        }
        public BaseListItem AnoFabricacao
        {
            get => _anoFabricacao;
            set
            {
                SetProperty(ref _anoFabricacao, value);
            }
        }
        public BaseListItem AnoModelo
        {
            get => _anoModelo;
            set
            {
                SetProperty(ref _anoModelo, value);
            }
        }
        public ChaveValorViewModel Rastreador
        {
            get => rastreador;
            set
            {
                SetProperty(ref rastreador, value);
            }
        }
        public ChaveValorViewModel Antifurto
        {
            get => antifurto;
            set
            {
                SetProperty(ref antifurto, value);
            }
        }
        public ChaveValorViewModel KitGas
        {
            get => kitGas;
            set
            {
                SetProperty(ref kitGas, value);
            }
        }
        public ChaveValorViewModel ZeroKm
        {
            get => zeroKm;
            set
            {
                SetProperty(ref zeroKm, value);
            }
        }
        public ChaveValorViewModel Combustivel
        {
            get => combustivel;
            set
            {
                SetProperty(ref combustivel, value);
            }
        }

        public ChaveValorViewModel Alienado
        {
            get => alienado;
            set
            {
                SetProperty(ref alienado, value);
            }
        }

        /// <summary>
        /// Holds Key "sim" or "nao", the same keys that GetOpcoesPossuiPlaca builds and that
        /// GetVeiculo derives from the saved plate.
        /// </summary>
        public ChaveValorViewModel PossuiPlaca
        {
            get => _possuiPlaca;
            set
            {
                SetProperty(ref _possuiPlaca, value);
            }
        }
        private string cepPernoite = string.Empty;
        public string CepPernoite
        {
            get => cepPernoite;
            set
            {
                SetProperty(ref cepPernoite, value);
                // Enables only for a value exactly 9 characters long, such as "12345-678". For
                // null, the null-conditional gives null, which is not equal to 9, so the result is
                // false.
                IsEnabled = cepPernoite?.Length == 9;
            }
        }
        /// <summary>
        /// Unlike the other properties, the setter assigns the field directly and raises change
        /// notification on every assignment without comparing values. GetFabricantes and GetModelos
        /// read its Nome.
        /// </summary>
        public FabricanteViewModel Fabricante
        {
            get => _fabricante;

            set
            {
                _fabricante = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Only Key is filled, Value stays unset. That is enough because GetOpcoesCarroZero selects
        /// and orders its options by Key alone.
        /// </summary>
        internal void MarcaCarroUsado()
        {
            ZeroKm = new ChaveValorViewModel(new ChaveValor { Key = "0" });
        }
        /// <summary>
        /// Same pattern as MarcaCarroUsado: it sets the choice to Key "0" so the next
        /// GetOpcoesAntiFurto run selects the option with that key.
        /// </summary>
        internal void MarcarAntiFurtoPadrao()
        {
            Antifurto = new ChaveValorViewModel(new ChaveValor { Key = "0" });
        }

        /// <summary>
        /// Sets Alienado to Key "0", which GetOpcoesAlienado then matches by Key.
        /// </summary>
        internal void MarcarFinanciadoPadrao()
        {
            Alienado = new ChaveValorViewModel(new ChaveValor { Key = "0" });
        }

        /// <summary>
        /// Sets KitGas to Key "0", which GetOpcoesKitGas then matches by Key.
        /// </summary>
        internal void MarcarKitGasPadrao()
        {
            KitGas = new ChaveValorViewModel(new ChaveValor { Key = "0" });
        }

        /// <summary>
        /// Sets Rastreador to Key "0", which GetOpcoesRastreador then matches by Key.
        /// </summary>
        internal void MarcarRastreadorPadrao()
        {
            Rastreador = new ChaveValorViewModel(new ChaveValor { Key = "0" });
        }

        /// <summary>
        /// The selected version. Its CodigoFipe puts that version first in GetVersoesVeiculo and is
        /// the key GetAnosModelo uses to query model years.
        /// </summary>
        public VeiculoBaseItem Veiculo
        {
            get => _veiculo;
            set
            {
                _veiculo = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// The constructor creates all of these lists, and the loaders only clear and refill them,
        /// never replace them. Only Dispose sets them to null.
        /// </summary>
        public ObservableCollection<FabricanteViewModel> Fabricantes { get; set; }
        public ObservableCollection<BaseListItem> Modelos { get; set; }
        public ObservableCollection<VeiculoBaseItem> Versoes { get; set; }
        public ObservableCollection<BaseListItem> AnosFabricacao { get; set; }
        public ObservableCollection<BaseListItem> AnosModelo { get; set; }
        public ObservableCollection<ChaveValorViewModel> OpcoesZeroKilometro { get; set; }
        public ObservableCollection<ChaveValorViewModel> Combustiveis { get; set; }
        public ObservableCollection<ChaveValorViewModel> OpcoeskitGas { get; set; }
        public ObservableCollection<ChaveValorViewModel> OpcoesAlienado { get; set; }
        public ObservableCollection<ChaveValorViewModel> OpcoesRastreador { get; set; }
        public ObservableCollection<ChaveValorViewModel> OpcoesAntifurto { get; set; }
        public ObservableCollection<ChaveValorViewModel> OpcoesPossuiPlaca { get; set; }

        private FabricanteViewModel _fabricante;
        private BaseListItem _modelo;
        private VeiculoBaseItem _veiculo;
        private BaseListItem _anoFabricacao;
        private BaseListItem _anoModelo;
        /// <summary>
        /// Passed to the manufacturer, model and version queries so each only returns entries of
        /// this vehicle type.
        /// </summary>
        private TipoVeiculo tipoVeiculo;
        /// <summary>
        /// Only GetAnosModelo calls this injected instance. The manufacturer, model and version
        /// loaders get IVeiculoServices from DependencyService instead.
        /// </summary>
        private readonly IVeiculoServices veiculoServices;

        /// <summary>
        /// Raised by CheckInternet when the user cancels the no-connection dialog.
        /// </summary>
        public event GoBackToMain GoBackToMain;

        /// <summary>
        /// Every collection is created up front, so bindings see an empty list rather than null,
        /// and the loops in Dispose can enumerate them.
        /// </summary>
        public VeiculoViewModel(INavigation navigation, TipoVeiculo tipoVeiculo, IVeiculoServices veiculoServices)
        {
            Navigation = navigation;
            Fabricantes = new ObservableCollection<FabricanteViewModel>();
            Modelos = new ObservableCollection<BaseListItem>();
            Versoes = new ObservableCollection<VeiculoBaseItem>();
            AnosFabricacao = new ObservableCollection<BaseListItem>();
            AnosModelo = new ObservableCollection<BaseListItem>();
            OpcoesZeroKilometro = new ObservableCollection<ChaveValorViewModel>();
            Combustiveis = new ObservableCollection<ChaveValorViewModel>();
            OpcoeskitGas = new ObservableCollection<ChaveValorViewModel>();
            OpcoesAlienado = new ObservableCollection<ChaveValorViewModel>();
            OpcoesRastreador = new ObservableCollection<ChaveValorViewModel>();
            OpcoesAntifurto = new ObservableCollection<ChaveValorViewModel>();
            OpcoesPossuiPlaca = new ObservableCollection<ChaveValorViewModel>();
            this.tipoVeiculo = tipoVeiculo;
            this.veiculoServices = veiculoServices;
        }

        /// <summary>
        /// Clears and refills Fabricantes only after CheckInternet succeeds. Without a connection
        /// the previous list stays as it was. Any exception is logged, and finally resets IsBusy,
        /// so a failed load does not block later ones.
        /// </summary>
        internal async Task GetFabricantes()
        {
            if (IsBusy)
                return;

            try
            {
                IsBusy = true;
                // May show the retry dialog repeatedly while IsBusy stays true. Any other loader
                // called during that time returns without doing anything.
                var hasInternet = await CheckInternet();
                if (hasInternet)
                {
                    Fabricantes.Clear();
                    // OrderByDescending on a bool puts true first, so the current manufacturer
                    // comes first and the rest follow by Ordem. Example: with the current choice X
                    // and entries A(Ordem 1), X(5), B(2), the result is X, A, B.
                    var fabricantes = (await DependencyService.Get<IVeiculoServices>().GetFabricantesPorTipo(tipoVeiculo))
                     .ToList().OrderByDescending(x => x.Nome == Fabricante?.Nome).ThenBy(x => x.Ordem);
                    foreach (var item in fabricantes)
                    {
                        Fabricantes.Add(new FabricanteViewModel(item, item.Nome == Fabricante?.Nome));
                    }
                    return;
                }

                return;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro buscando os fabricantes");
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Models depend on the chosen manufacturer, so a null Fabricante logs an analytics note
        /// and raises OnPreviousStep instead of loading. IsBusy is still reset in finally.
        /// </summary>
        internal async Task GetModelos()
        {
            if (IsBusy)
                return;
            try
            {

                IsBusy = true;
                if (Fabricante == null)
                {
                    DependencyService.Get<IAnalyticsService>().TrackInfo("Fabricante era nulo no momento do carregamento dos modelos, voltou para a tela de Fabricantes.");
                    OnPreviousStep?.Invoke();
                    return;
                }
                var hasInternet = await CheckInternet();
                if (hasInternet)
                {
                    Modelos.Clear();
                    // The current model comes first, then the rest in alphabetical order by
                    // Descricao. Each item is a new BaseListItem whose IsSelected marks the
                    // current model.
                    var modelos = (await DependencyService.Get<IVeiculoServices>()
                      .GetModelosPorFabricante(tipoVeiculo, Fabricante.Nome))
                  .ToList().OrderByDescending(x => x.Descricao == Modelo?.Descricao).ThenBy(x => x.Descricao);
                    foreach (var item in modelos)
                    {
                        Modelos.Add(new BaseListItem { Descricao = item.Descricao, IsSelected = Modelo?.Descricao == item.Descricao });
                    }
                    return;
                }

                return;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro buscando os modelos");
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Needs both Fabricante and Modelo. There is no null check here: if either is null, the
        /// dereference throws after Versoes has been cleared, and the catch logs it, so the list
        /// stays empty.
        /// </summary>
        internal async Task GetVersoesVeiculo()
        {
            if (IsBusy)
                return;

            try
            {
                IsBusy = true;
                var hasInternet = await CheckInternet();
                if (hasInternet)
                {
                    Versoes.Clear();
                    // The version whose CodigoFipe equals the current Veiculo's comes first, then
                    // the rest by Descricao. The list holds wrappers, with IsSelected set on the
                    // match.
                    var versoes = (await DependencyService.Get<IVeiculoServices>()
                        .GetVersoesPorFabricanteModelo(Fabricante.Nome, Modelo.Descricao, tipoVeiculo))
                    .ToList().OrderByDescending(x=>x.CodigoFipe == Veiculo?.CodigoFipe).ThenBy(x=>x.Descricao);
                    foreach (var item in versoes)
                    {
                        Versoes.Add(new VeiculoBaseItem(item) { IsSelected = item.CodigoFipe == Veiculo?.CodigoFipe });
                    }
                    return;
                }

                return;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro buscando as versoes");
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Public, unlike the other loaders. It skips the internet check and goes straight to
        /// veiculoServices. Without a version CodigoFipe, or when the service returns nothing, it
        /// falls back to a generated range of years.
        /// </summary>
        public async Task GetAnosModelo()
        {
            if (IsBusy)
                return;
            try
            {
                IsBusy = true;
                AnosModelo.Clear();
                if (!string.IsNullOrEmpty(Veiculo?.CodigoFipe))
                {
                    var anosModeloVeiculo = await veiculoServices.GetVeiculosAno(Veiculo.CodigoFipe);
                    foreach (var item in anosModeloVeiculo)
                    {
                        // The service can return several entries with the same model year. This
                        // keeps the first one, so each year appears only once.
                        if (AnosModelo?.Any(x => x.Descricao == item.AnoModelo.ToString()) == false)
                            AnosModelo.Add(new BaseListItem { Descricao = item.AnoModelo.ToString(), IsSelected = $"{item.AnoModelo}" == AnoModelo?.Descricao });
                    }
                }

                // The fallback also runs when the service returns an empty list, but not when it
                // throws, because the catch skips this block. With current year Y it lists Y+1
                // down to Y-19, which is 21 entries, newest first.
                if (AnosModelo.Count == 0)
                {
                    var anoAtual = DateTime.Now.Year;
                    var anoLimite = anoAtual - 20;
                    for (var i = anoAtual + 1; i > anoLimite; i--)
                    {
                        AnosModelo.Add(new BaseListItem { Descricao = $"{i}", IsSelected = $"{i}" == AnoModelo?.Descricao });
                    }
                }
                await Task.CompletedTask;
                return;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro buscando os Anos Fabricacao");
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Needs AnoModelo to be non-null. A Descricao that is not numeric makes int.Parse throw,
        /// which is logged and leaves the list empty.
        /// </summary>
        internal async Task GetAnosFabricacao()
        {
            if (IsBusy)
                return;

            try
            {
                IsBusy = true;
                AnosFabricacao.Clear();
                // Offers the year before the model year, and the model year itself if it is not
                // later than the current year. Example: with current year Y, model year Y+1 gives
                // only Y, and model year Y gives Y-1 and Y.
                if (!string.IsNullOrEmpty(AnoModelo.Descricao))
                {
                    var anoModelo = int.Parse(AnoModelo.Descricao);
                    var anoAnterior = anoModelo - 1;
                    AnosFabricacao.Add(new BaseListItem { Descricao = $"{anoAnterior}", IsSelected = $"{anoAnterior}" == AnoFabricacao?.Descricao });
                    if (anoModelo <= DateTime.Now.Year)
                        AnosFabricacao.Add(new BaseListItem { Descricao = $"{anoModelo}", IsSelected = $"{anoModelo}" == AnoFabricacao?.Descricao });
                }
                await Task.CompletedTask;
                return;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro buscando os Anos Fabricacao");
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// The option loaders that follow share one pattern. They fetch the configured options for
        /// a key id, put the option whose Key matches the current choice first, and mark it
        /// IsSelected. None of them calls CheckInternet.
        /// </summary>
        internal async Task GetOpcoesCarroZero()
        {
            if (IsBusy)
                return;

            try
            {
                IsBusy = true;
                OpcoesZeroKilometro.Clear();
                var chaveValor = await DependencyService.Get<IChaveValorService>()
                    .GetConfiguracaoByKeyId("ZeroKm");

                // When nothing is chosen, ZeroKm?.Key is null, so no option matches.
                // OrderByDescending is stable, so the service order is kept.
                var c = chaveValor.ToList().OrderByDescending(x => x.Key == ZeroKm?.Key);
                foreach (var item in c)
                {
                    OpcoesZeroKilometro.Add(new ChaveValorViewModel(item) { IsSelected = ZeroKm?.Key == item.Key });
                }
                return;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro buscando as versoes");
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Same pattern with the "Combustivel" configuration key, matched against Combustivel.Key.
        /// </summary>
        internal async Task GetOpcoesCombustiveis()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                Combustiveis.Clear();
                var chaveValor = await DependencyService.Get<IChaveValorService>()
                    .GetConfiguracaoByKeyId("Combustivel");
                var c = chaveValor.ToList().OrderByDescending(x => x.Key == Combustivel?.Key);
                foreach (var item in c)
                {
                    Combustiveis.Add(new ChaveValorViewModel(item) { IsSelected = Combustivel?.Key == item.Key });
                }
                return;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro buscando os Combustíveis");
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Same pattern with the "KitGas" configuration key, matched against KitGas.Key.
        /// </summary>
        internal async Task GetOpcoesKitGas()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                OpcoeskitGas.Clear();
                var chaveValor = await DependencyService.Get<IChaveValorService>()
                    .GetConfiguracaoByKeyId("KitGas");
                var c = chaveValor.ToList().OrderByDescending(x => x.Key == KitGas?.Key);
                foreach (var item in c)
                {
                    OpcoeskitGas.Add(new ChaveValorViewModel(item) { IsSelected = KitGas?.Key == item.Key });
                }
                return;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro buscando os kitGas");
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Same pattern with the "Alienado" configuration key, matched against Alienado.Key.
        /// </summary>
        internal async Task GetOpcoesAlienado()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                OpcoesAlienado.Clear();
                var chaveValor = await DependencyService.Get<IChaveValorService>()
                    .GetConfiguracaoByKeyId("Alienado");
                var c = chaveValor.ToList().OrderByDescending(x => x.Key == Alienado?.Key);
                foreach (var item in c)
                {
                    OpcoesAlienado.Add(new ChaveValorViewModel(item) { IsSelected = Alienado?.Key == item.Key });
                }
                return;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro buscando opções Alienado");
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Same pattern with the "Rastreador" configuration key, matched against Rastreador.Key.
        /// </summary>
        internal async Task GetOpcoesRastreador()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                OpcoesRastreador.Clear();
                var chaveValor = await DependencyService.Get<IChaveValorService>()
                    .GetConfiguracaoByKeyId("Rastreador");
                var c = chaveValor.ToList().OrderByDescending(x => x.Key == Rastreador?.Key);
                foreach (var item in c)
                {
                    OpcoesRastreador.Add(new ChaveValorViewModel(item) { IsSelected = Rastreador?.Key == item.Key });
                }
                return;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro buscando as OpcoesRastreador ");
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Same pattern with the "Antifurto" configuration key, matched against Antifurto.Key.
        /// </summary>
        internal async Task GetOpcoesAntiFurto()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                OpcoesAntifurto.Clear();
                var chaveValor = await DependencyService.Get<IChaveValorService>()
                    .GetConfiguracaoByKeyId("Antifurto");
                var c = chaveValor.ToList().OrderByDescending(x => x.Key == Antifurto?.Key);
                foreach (var item in c)
                {
                    OpcoesAntifurto.Add(new ChaveValorViewModel(item) { IsSelected = Antifurto?.Key == item.Key });
                }
                return;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro buscando as OpcoesAntifurto ");
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Builds the two options locally instead of fetching them. The keys "sim" and "nao" must
        /// stay equal to the ones GetVeiculo assigns to PossuiPlaca, or a restored choice would not
        /// show as selected.
        /// </summary>
        internal async Task GetOpcoesPossuiPlaca()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                OpcoesPossuiPlaca.Clear();
                OpcoesPossuiPlaca.Add(new ChaveValorViewModel(new ChaveValor() { Key = "sim", Value = "SIM" }) { IsSelected = PossuiPlaca?.Key == "sim" });
                OpcoesPossuiPlaca.Add(new ChaveValorViewModel(new ChaveValor() { Key = "nao", Value = "NÃO" }) { IsSelected = PossuiPlaca?.Key == "nao" });

                await Task.CompletedTask;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesUsadoFaculdade");
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Restores the form from a saved profile and returns its VeiculoSegurado, or a new empty
        /// one when there is none. If the inner Veiculo is null, only Placa is restored.
        /// </summary>
        internal VeiculoSegurado GetVeiculo(Perfil perfilNaoTerminado)
        {
            var objVeiculo = perfilNaoTerminado.VeiculoSegurado;
            if (objVeiculo != null)
            {
                Placa = objVeiculo.Placa;
                if (objVeiculo.Veiculo != null)
                {
                    Veiculo = new VeiculoBaseItem(objVeiculo.Veiculo);
                    if (objVeiculo.Veiculo.Fabricante != null)
                    {
                        // Built from the manufacturer name alone. GetFabricantes later finds and
                        // selects the full entry by comparing Nome.
                        Fabricante = new FabricanteViewModel(objVeiculo.Veiculo.Fabricante.Nome);
                    }
                    Modelo = new BaseListItem { Descricao = objVeiculo.Veiculo.Modelo };
                    // The saved integer years become strings because the year lists store and
                    // compare years as Descricao text.
                    AnoFabricacao = new BaseListItem { Descricao = objVeiculo.AnoFabricacao.ToString() };
                    AnoModelo = new BaseListItem { Descricao = objVeiculo.AnoModelo.ToString() };
                    ZeroKm = new ChaveValorViewModel(objVeiculo.ZeroKM);
                    Combustivel = new ChaveValorViewModel(objVeiculo.Combustivel);
                    KitGas = new ChaveValorViewModel(objVeiculo.KitGas);
                    Alienado = new ChaveValorViewModel(objVeiculo.Alienado);
                    Rastreador = new ChaveValorViewModel(objVeiculo.Rastreador);
                    Antifurto = new ChaveValorViewModel(objVeiculo.Antifurto);
                    // Set after Placa, so after a restore IsEnabled reflects the CEP length rather
                    // than the plate check.
                    CepPernoite = objVeiculo.CepPernoite;
                    // An empty or null plate maps to "nao", and anything else to "sim". Example:
                    // Placa "" gives PossuiPlaca Key "nao".
                    if (string.IsNullOrEmpty(Placa))
                    {
                        PossuiPlaca = new ChaveValorViewModel(new ChaveValor { Key = "nao" });
                    }
                    else
                    {
                        PossuiPlaca = new ChaveValorViewModel(new ChaveValor { Key = "sim" });
                    }
                }
            }
            else
                objVeiculo = new VeiculoSegurado();
            return objVeiculo;
        }
        /// <summary>
        /// Builds a new VeiculoSegurado from the current choices, linked to a profile by id and
        /// chave. Unselected years become 0. PossuiPlaca and NumeroChassi are not copied into it.
        /// </summary>
        internal VeiculoSegurado CriarVeiculo(long id, Guid chave)
        {
            return new VeiculoSegurado()
            {
                Veiculo = Veiculo?.GetVeiculo(),
                Placa = Placa,
                AnoFabricacao = AnoFabricacao != null ? Convert.ToInt32(AnoFabricacao.Descricao) : 0,
                AnoModelo = AnoModelo != null ? Convert.ToInt32(AnoModelo.Descricao) : 0,
                ZeroKM = ZeroKm?.GetChaveValor(),
                Combustivel = Combustivel?.GetChaveValor(),
                KitGas = KitGas?.GetChaveValor(),
                Alienado = Alienado?.GetChaveValor(),
                Rastreador = Rastreador?.GetChaveValor(),
                Antifurto = Antifurto?.GetChaveValor(),
                CepPernoite = CepPernoite,
                PerfilId = id,
                Chave = chave,
            };
        }

        /// <summary>
        /// Returns true when the manufacture year is within two years of the current UTC year.
        /// Example: with current year Y, Y-2 gives true and Y-3 gives false. A null AnoFabricacao
        /// or a non-numeric year is logged and also yields true.
        /// </summary>
        public bool MostraVeiculoZero()
        {
            try
            {
                var ano = Int32.Parse(AnoFabricacao.Descricao);
                return ano > DateTime.UtcNow.Year - 3;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex);
            }
            return true;
        }
        /// <summary>
        /// Shows the dialog only while InternetActive is false. Each "Tentar Novamente" tap returns
        /// true and rechecks the flag. "Cancelar" returns false, raises GoBackToMain, and makes the
        /// calling loader skip its refresh.
        /// </summary>
        public async Task<bool> CheckInternet()
        {
            var hasInternet = true;
            while (hasInternet && !InternetActive)
                hasInternet = await Application.Current.MainPage.DisplayAlert("Atenção", "Sua internet parece inativa, não é possível seguir com seu cadastro sem uma conexão de internet.", "Tentar Novamente", "Cancelar");
            if (!hasInternet)
                GoBackToMain?.Invoke();

            return hasInternet;
        }

        #region IDisposable Support

        /// <summary>
        /// Makes sure the cleanup below runs at most once, even if Dispose is called again.
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// Disposes each current choice and every list item, then sets them to null. Setting them
        /// through the properties raises change notifications. base.Dispose is called on every
        /// call, including repeated ones.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !_disposed)
            {
                _disposed = true;
                ZeroKm?.Dispose(); ZeroKm = null;
                Combustivel?.Dispose(); Combustivel = null;
                KitGas?.Dispose(); KitGas = null;
                Alienado?.Dispose(); Alienado = null;
                Rastreador?.Dispose(); Rastreador = null;
                Antifurto?.Dispose(); Antifurto = null;
                PossuiPlaca?.Dispose(); PossuiPlaca = null;
                Fabricante?.Dispose(); Fabricante = null;
                Modelo?.Dispose(); Modelo = null;
                Veiculo?.Dispose(); Veiculo = null;
                AnoFabricacao?.Dispose(); AnoFabricacao = null;
                AnoModelo?.Dispose(); AnoModelo = null;

                foreach (var item in Fabricantes) { item?.Dispose(); }; Fabricantes = null;
                foreach (var item in Modelos) { item?.Dispose(); }; Modelos = null;
                foreach (var item in Versoes) { item?.Dispose(); }; Versoes = null;
                foreach (var item in AnosFabricacao) { item?.Dispose(); }; AnosFabricacao = null;
                foreach (var item in AnosModelo) { item?.Dispose(); }; AnosModelo = null;
                foreach (var item in OpcoesZeroKilometro) { item?.Dispose(); }; OpcoesZeroKilometro = null;
                foreach (var item in Combustiveis) { item?.Dispose(); }; Combustiveis = null;
                foreach (var item in OpcoeskitGas) { item?.Dispose(); }; OpcoeskitGas = null;
                foreach (var item in OpcoesAlienado) { item?.Dispose(); }; OpcoesAlienado = null;
                foreach (var item in OpcoesRastreador) { item?.Dispose(); }; OpcoesRastreador = null;
                foreach (var item in OpcoesAntifurto) { item?.Dispose(); }; OpcoesAntifurto = null;
                foreach (var item in OpcoesPossuiPlaca) { item?.Dispose(); }; OpcoesPossuiPlaca = null;
                Placa = null;
                NumeroChassi = null;
                // Setting this to null also sets IsEnabled to false, because null?.Length is not
                // 9.
                CepPernoite = null;
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
