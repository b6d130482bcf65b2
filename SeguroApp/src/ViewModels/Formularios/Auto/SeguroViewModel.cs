/*
 * Holds the Seguro part of a Perfil form. For each question it keeps a list of options and the
 * chosen option, fills the lists from IChaveValorService configuration keys or from fixed entries,
 * and converts the choices to and from the Seguro and SeguroRenovacao entities. Every Get loader
 * shares IsBusy and returns at once while another loader is running, so callers must await them
 * one after another. Presets and the restore methods assign selection objects separate from the
 * list items. A loader run afterwards marks the matching option by Key, or by Descricao for the
 * bonus class. CriarSeguro and CriarSeguroRenovacao read the selections back out.
 */
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Model;
using Perfil = PerfilApi.Domain.Entities.Perfil;
using Seguro = PerfilApi.Domain.Entities.Seguro;
using SeguroRenovacao = PerfilApi.Domain.Entities.SeguroRenovacao;
using PerfilApi.Domain.Validator;
using SeguroApp.Infrastructure.Base;
using SeguroApp.Services.Interfaces;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SeguroApp.ViewModels.Formularios.Auto
{
    public class SeguroViewModel : BaseViewModel
    {
        #region Properties

        /// <summary>
        /// Each Opcoes list like this one starts empty in the constructor and is refilled by its
        /// Get loader. The selection property next to it is compared with the items by Key, not by
        /// reference, so it may be an object created elsewhere.
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> OpcoesTipoSeguro { get; set; }

        private ChaveValorViewModel tipoSeguro;
        /// <summary>
        /// IsSeguroNovo is true only while this selection's Key is "0", which is the key
        /// MarcaSeguroNovo assigns. A null selection makes it false.
        /// </summary>
        public ChaveValorViewModel TipoSeguro
        {
            get => tipoSeguro;
            set
            {
                SetProperty(ref tipoSeguro, value);
            }
        }

        /// <summary>
        /// Filled by GetQuantidadeVeiculosResidencia from the "VeiculosResidencia" configuration
        /// key; CriarSeguro copies the selection to QuantidadeVeiculosResidencia.
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> OpcoesQuantidadeVeiculosResidencia { get; set; }
        private ChaveValorViewModel quantidadeVeiculosResidencia;
        public ChaveValorViewModel QuantidadeVeiculosResidencia
        {
            get => quantidadeVeiculosResidencia;
            set
            {
                SetProperty(ref quantidadeVeiculosResidencia, value);
            }
        }

        /// <summary>
        /// Filled by GetOpcoesGaragemResidencia from the "GaragemResidencia" configuration key.
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> OpcoesGaragemResidencia { get; set; }
        private ChaveValorViewModel garagemResidencia;
        public ChaveValorViewModel GaragemResidencia
        {
            get => garagemResidencia;
            set
            {
                SetProperty(ref garagemResidencia, value);
            }
        }

        /// <summary>
        /// Filled by GetOpcoesUsadoTrabalho with the two fixed keys "sim" and "nao"; the selection
        /// is stored as Seguro.UsadoTrabalho.
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> OpcoesUsadoIrAoTrabalho { get; set; }
        private ChaveValorViewModel usadoIrAoTrabalho;
        public ChaveValorViewModel UsadoIrAoTrabalho
        {
            get => usadoIrAoTrabalho;
            set
            {
                SetProperty(ref usadoIrAoTrabalho, value);
            }
        }

        /// <summary>
        /// Filled by GetOpcoesUsadoFaculdade with the fixed keys "sim" and "nao"; the selection is
        /// stored as Seguro.UsadoEstudo, a different name from this property.
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> OpcoesUsadoIrParaFaculdade { get; set; }
        private ChaveValorViewModel usadoIrParaFaculdade;
        public ChaveValorViewModel UsadoIrParaFaculdade
        {
            get => usadoIrParaFaculdade;
            set
            {
                SetProperty(ref usadoIrParaFaculdade, value);
            }
        }

        /// <summary>
        /// Filled by GetOpcoesGaragemTrabalho; MarcarSemUsoTrabalho sets this selection to key "0"
        /// together with the work answer.
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> OpcoesGaragemTrabalho { get; set; }
        private ChaveValorViewModel garagemTrabalho;
        public ChaveValorViewModel GaragemTrabalho
        {
            get => garagemTrabalho;
            set
            {
                SetProperty(ref garagemTrabalho, value);
            }
        }

        /// <summary>
        /// Filled by GetOpcoesGaragemEstudo; MarcarSemUsoFaculdade sets this selection to key "0"
        /// together with the study answer.
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> OpcoesGaragemEstudo { get; set; }
        private ChaveValorViewModel garagemEstudo;
        public ChaveValorViewModel GaragemEstudo
        {
            get => garagemEstudo;
            set
            {
                SetProperty(ref garagemEstudo, value);
            }
        }

        /// <summary>
        /// Filled from the "Profissao" configuration key; MarcaTipoUsoTaxi and
        /// MarcaTipoUsoMotoristaAplicativo overwrite this selection with fixed keys.
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> OpcoesProfissao { get; set; }
        private ChaveValorViewModel profissao;
        public ChaveValorViewModel Profissao
        {
            get => profissao;
            set
            {
                SetProperty(ref profissao, value);
            }
        }

        /// <summary>
        /// Filled from the "DistanciaResidenciaTrabalho" configuration key, whose name differs from
        /// this property's.
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> OpcoesDistanciaAteTrabalho { get; set; }
        private ChaveValorViewModel distanciaAteTrabalho;
        public ChaveValorViewModel DistanciaAteTrabalho
        {
            get => distanciaAteTrabalho;
            set
            {
                SetProperty(ref distanciaAteTrabalho, value);
            }
        }

        /// <summary>
        /// Filled from the "UsoVeiculo" key; MarcaTipoUsoPadrao, MarcaTipoUsoTaxi,
        /// MarcaTipoUsoMotoristaAplicativo and MarcaSeguroRenovacao all write this selection.
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> OpcoesTipoUso { get; set; }
        private ChaveValorViewModel tipoUso;
        public ChaveValorViewModel TipoUso
        {
            get => tipoUso;
            set
            {
                SetProperty(ref tipoUso, value);
            }
        }

        /// <summary>
        /// Filled from the "Pcd" key. MarcaPCDPadrao and MarcaTipoUsoPCD set it to key "0" or "1",
        /// and CriarSeguro stores it as Seguro.PCD.
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> OpcoesPcd { get; set; }
        private ChaveValorViewModel pcd;
        public ChaveValorViewModel Pcd
        {
            get => pcd;
            set
            {
                SetProperty(ref pcd, value);
            }
        }

        /// <summary>
        /// Filled from the "IsencaoFiscal" key; MarcaIsencaoPadrao presets key "0".
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> OpcoesIsencaoFiscal { get; set; }
        private ChaveValorViewModel isencaoFiscal;
        public ChaveValorViewModel IsencaoFiscal
        {
            get => isencaoFiscal;
            set
            {
                SetProperty(ref isencaoFiscal, value);
            }
        }

        /// <summary>
        /// Filled from the "UsoDependentes" key; MarcarSemDependentes presets key "0".
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> OpcoesUsadoResidentes { get; set; }
        private ChaveValorViewModel usadoResidentes;
        public ChaveValorViewModel UsadoResidentes
        {
            get => usadoResidentes;
            set
            {
                SetProperty(ref usadoResidentes, value);
            }
        }

        /// <summary>
        /// Filled by GetOpcoesKmMensal with three fixed entries rather than from the configuration
        /// service.
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> OpcoesKmMensal { get; set; }
        private ChaveValorViewModel kmMensal;
        public ChaveValorViewModel KmMensal
        {
            get => kmMensal;
            set
            {
                SetProperty(ref kmMensal, value);
            }
        }

        /// <summary>
        /// Filled from the "TipoResidencia" configuration key.
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> OpcoesTipoResidencia { get; set; }
        private ChaveValorViewModel tipoResidencia;
        public ChaveValorViewModel TipoResidencia
        {
            get => tipoResidencia;
            set
            {
                SetProperty(ref tipoResidencia, value);
            }
        }

        /// <summary>
        /// Filled from the "FaixaEtariaDependentes" key; both MarcarSemDependentes and
        /// MarcarNaoUsadoResidentes preset key "2".
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> OpcoesFaixaEtariaDependentes { get; set; }
        private ChaveValorViewModel faixaEtariaDependentes;
        public ChaveValorViewModel FaixaEtariaDependentes
        {
            get => faixaEtariaDependentes;
            set
            {
                SetProperty(ref faixaEtariaDependentes, value);
            }
        }

        /// <summary>
        /// Filled from the "SeguradoraAnterior" key. Unlike most selections, this one goes into
        /// SeguroRenovacao.SeguradoraId rather than into Seguro.
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> OpcoesSeguradora { get; set; }
        private ChaveValorViewModel seguradora;
        public ChaveValorViewModel Seguradora
        {
            get => seguradora;
            set
            {
                SetProperty(ref seguradora, value);
            }
        }


        /// <summary>
        /// Filled from the "PeriodoUso" configuration key.
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> OpcoesPeriodoDeUso { get; set; }
        private ChaveValorViewModel periodoDeUso;
        public ChaveValorViewModel PeriodoDeUso
        {
            get => periodoDeUso;
            set
            {
                SetProperty(ref periodoDeUso, value);
            }
        }


        /// <summary>
        /// Filled from the "Associado" configuration key.
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> OpcoesAssociadoMotoClube { get; set; }
        private ChaveValorViewModel associadoMotoClube;
        public ChaveValorViewModel AssociadoMotoClube
        {
            get => associadoMotoClube;
            set
            {
                SetProperty(ref associadoMotoClube, value);
            }
        }

        /// <summary>
        /// Holds BaseListItem entries whose Descricao is a number from "0" to "10".
        /// GetOpcoesClasseBonus builds them in a loop instead of loading them.
        /// </summary>
        public ObservableCollection<BaseListItem> OpcoesClasseBonus { get; set; }
        private BaseListItem classeBonus;
        /// <summary>
        /// Matched to the list by Descricao. CriarSeguroRenovacao parses that Descricao into the
        /// short Bonus value.
        /// </summary>
        public BaseListItem ClasseBonus
        {
            get => classeBonus;
            set
            {
                SetProperty(ref classeBonus, value);
            }
        }

        /// <summary>
        /// Kept as text. GetSeguroRenovacao writes it in dd/MM/yyyy form, and CriarSeguroRenovacao
        /// turns it back into a date with ToBrasilianDateTime.
        /// </summary>
        private string vigenciaFinalAnterior;
        public string VigenciaFinalAnterior
        {
            get => vigenciaFinalAnterior;
            set
            {
                SetProperty(ref vigenciaFinalAnterior, value);
                // IsEnabled is also written by the SinistrosAnoAnterior setter, so whichever of
                // the two properties was set last decides its value.
                IsEnabled = VigenciaFinalAnterior.IsFutureDate();
            }
        }

        private short? sinistrosAnoAnterior;
        public short? SinistrosAnoAnterior
        {
            get => sinistrosAnoAnterior;
            set
            {
                SetProperty(ref sinistrosAnoAnterior, value);
                // True for any value, including 0, and false only for null; the constructor's 0
                // therefore starts IsEnabled as true.
                IsEnabled = sinistrosAnoAnterior is object;
            }
        }

        /// <summary>
        /// Computed on each read from the current TipoSeguro rather than stored.
        /// </summary>
        public bool IsSeguroNovo => TipoSeguro?.Key == "0";
        #endregion

        /// <summary>
        /// Creates every option list empty, so the loaders can clear and fill them and Dispose can
        /// iterate them without null checks.
        /// </summary>
        public SeguroViewModel(INavigation navigation)
        {
            Navigation = navigation;
            OpcoesTipoSeguro = new ObservableCollection<ChaveValorViewModel>();
            OpcoesQuantidadeVeiculosResidencia = new ObservableCollection<ChaveValorViewModel>();
            OpcoesGaragemResidencia = new ObservableCollection<ChaveValorViewModel>();
            OpcoesGaragemTrabalho = new ObservableCollection<ChaveValorViewModel>();
            OpcoesGaragemEstudo = new ObservableCollection<ChaveValorViewModel>();
            OpcoesProfissao = new ObservableCollection<ChaveValorViewModel>();
            OpcoesDistanciaAteTrabalho = new ObservableCollection<ChaveValorViewModel>();
            OpcoesTipoUso = new ObservableCollection<ChaveValorViewModel>();
            OpcoesPcd = new ObservableCollection<ChaveValorViewModel>();
            OpcoesIsencaoFiscal = new ObservableCollection<ChaveValorViewModel>();
            OpcoesUsadoResidentes = new ObservableCollection<ChaveValorViewModel>();
            OpcoesKmMensal = new ObservableCollection<ChaveValorViewModel>();
            OpcoesTipoResidencia = new ObservableCollection<ChaveValorViewModel>();
            OpcoesUsadoIrAoTrabalho = new ObservableCollection<ChaveValorViewModel>();
            OpcoesUsadoIrParaFaculdade = new ObservableCollection<ChaveValorViewModel>();
            OpcoesFaixaEtariaDependentes = new ObservableCollection<ChaveValorViewModel>();
            OpcoesSeguradora = new ObservableCollection<ChaveValorViewModel>();
            OpcoesPeriodoDeUso = new ObservableCollection<ChaveValorViewModel>();
            OpcoesAssociadoMotoClube = new ObservableCollection<ChaveValorViewModel>();
            OpcoesClasseBonus = new ObservableCollection<BaseListItem>();
            // Goes through the property setter, so IsEnabled is set to true here as well;
            // MarcarNaoHaSinistroAnoAnterior restores this same starting value.
            SinistrosAnoAnterior = 0;
        }

        /// <summary>
        /// Builds the eleven bonus classes locally. The only await is on an already completed task,
        /// so the whole method runs synchronously on the caller's thread.
        /// </summary>
        internal async Task GetOpcoesClasseBonus()
        {
            // All loaders share IsBusy. A call made while another loader is running returns at
            // once and leaves its list unchanged, so callers must await each loader before
            // starting the next.
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                // Example: with ClasseBonus.Descricao equal to "4", only the item with Descricao
                // "4" gets IsSelected true. A null ClasseBonus gives a null comparison value, so
                // all eleven stay unselected.
                for (int i = 0; i < 11; i++)
                {
                    OpcoesClasseBonus.Add(new BaseListItem { Descricao = i.ToString(), IsSelected = i.ToString() == (ClasseBonus?.Descricao) });
                }
            }
            catch (Exception e)
            {
                // Errors are reported to IErrorService and swallowed. The caller's await completes
                // normally, and the list may be only partly filled.
                DependencyService.Get<IErrorService>().TrackError(e, "Erro buscando as classes de Bônus");
            }
            finally
            {
                // Reset in finally so that a failure cannot leave every other loader blocked by
                // the busy flag.
                IsBusy = false;
                await Task.CompletedTask;
            }

        }

        /// <summary>
        /// Loads the "SeguradoraAnterior" options and flags the current Seguradora among them.
        /// </summary>
        internal async Task GetOpcoesSeguradora()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                // Cleared first so that repeated calls replace the options rather than adding a
                // second copy.
                OpcoesSeguradora.Clear();
                // OrderByDescending on a bool puts the option whose Key equals the current
                // selection first. The sort is stable, so the rest keep the service's order.
                // Example: keys A, B, C with B selected come out B, A, C; with nothing selected
                // the order is unchanged.
                foreach (var opcao in (await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("SeguradoraAnterior")).OrderByDescending(x => x.Key == Seguradora?.Key))
                {
                    // IsSelected uses the same key comparison, so the item moved to the front is
                    // also the one marked selected.
                    OpcoesSeguradora.Add(new ChaveValorViewModel(opcao) { IsSelected = Seguradora?.Key == opcao.Key });
                }
            }
            catch (Exception e)
            {
                DependencyService.Get<IErrorService>().TrackError(e, "Erro buscando as seguradoras");
            }
            finally
            {
                IsBusy = false;
            }

        }

        /// <summary>
        /// Same pattern as GetOpcoesSeguradora, for the "PeriodoUso" key and the PeriodoDeUso
        /// selection.
        /// </summary>
        internal async Task GetOpcoesPeriodoDeUso()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                OpcoesPeriodoDeUso.Clear();
                foreach (var opcao in (await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("PeriodoUso")).OrderByDescending(x => x.Key == PeriodoDeUso?.Key))
                {
                    OpcoesPeriodoDeUso.Add(new ChaveValorViewModel(opcao) { IsSelected = PeriodoDeUso?.Key == opcao.Key });
                }
            }
            catch (Exception e)
            {
                DependencyService.Get<IErrorService>().TrackError(e, "Erro buscando os períodos de uso");
            }
            finally
            {
                IsBusy = false;
            }

        }

        /// <summary>
        /// Reads the backing field associadoMotoClube, which holds the same value the
        /// AssociadoMotoClube property returns.
        /// </summary>
        internal async Task GetOpcoesAssociadoMotoClube()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                OpcoesAssociadoMotoClube.Clear();
                foreach (var opcao in (await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("Associado")).OrderByDescending(x => x.Key == associadoMotoClube?.Key))
                {
                    OpcoesAssociadoMotoClube.Add(new ChaveValorViewModel(opcao) { IsSelected = associadoMotoClube?.Key == opcao.Key });
                }
            }
            catch (Exception e)
            {
                DependencyService.Get<IErrorService>().TrackError(e, "Erro buscando os períodos de uso");
            }
            finally
            {
                IsBusy = false;
            }

        }

        /// <summary>
        /// Call MarcaSeguroNovo or GetSeguro before this if a choice should appear selected and
        /// first after loading.
        /// </summary>
        internal async Task GetTiposSeguro()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                OpcoesTipoSeguro.Clear();
                // The loop variable tipoSeguro hides the field of the same name, so inside the
                // loop the current selection is read only through the TipoSeguro property.
                foreach (var tipoSeguro in (await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("TipoSeguro")).OrderByDescending(x => x.Key == TipoSeguro?.Key))
                {
                    OpcoesTipoSeguro.Add(new ChaveValorViewModel(tipoSeguro) { IsSelected = TipoSeguro?.Key == tipoSeguro.Key });
                }
            }
            catch (Exception e)
            {
                DependencyService.Get<IErrorService>().TrackError(e, "Erro buscando os Tipos Seguro");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Same pattern for the "VeiculosResidencia" key and the QuantidadeVeiculosResidencia
        /// selection.
        /// </summary>
        internal async Task GetQuantidadeVeiculosResidencia()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                OpcoesQuantidadeVeiculosResidencia.Clear();
                foreach (var quantidadeResidencia in (await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("VeiculosResidencia")).OrderByDescending(x => x.Key == QuantidadeVeiculosResidencia?.Key))
                {
                    OpcoesQuantidadeVeiculosResidencia.Add(new ChaveValorViewModel(quantidadeResidencia) { IsSelected = QuantidadeVeiculosResidencia?.Key == quantidadeResidencia.Key });
                }
            }
            catch (Exception e)
            {
                DependencyService.Get<IErrorService>().TrackError(e, "Erro GetQuantidadeVeiculosResidencia");
            }
            finally
            {
                IsBusy = false;
            }

        }

        /// <summary>
        /// Same pattern for the "GaragemResidencia" key; the loop variable hides the field
        /// garagemResidencia, so the selection is read through the property.
        /// </summary>
        internal async Task GetOpcoesGaragemResidencia()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                OpcoesGaragemResidencia.Clear();
                foreach (var garagemResidencia in (await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("GaragemResidencia")).OrderByDescending(x => x.Key == GaragemResidencia?.Key))
                {
                    OpcoesGaragemResidencia.Add(new ChaveValorViewModel(garagemResidencia) { IsSelected = GaragemResidencia?.Key == garagemResidencia.Key });
                }
            }
            catch (Exception e)
            {
                DependencyService.Get<IErrorService>().TrackError(e, "Erro GetOpcoesGaragemResidencia");
            }
            finally
            {
                IsBusy = false;
            }

        }

        /// <summary>
        /// Same pattern for the "GaragemTrabalho" key; MarcarSemUsoTrabalho's key "0" is marked
        /// here if the service returns that key.
        /// </summary>
        internal async Task GetOpcoesGaragemTrabalho()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                OpcoesGaragemTrabalho.Clear();
                foreach (var garagemTrabalho in (await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("GaragemTrabalho")).OrderByDescending(x => x.Key == GaragemTrabalho?.Key))
                {
                    OpcoesGaragemTrabalho.Add(new ChaveValorViewModel(garagemTrabalho) { IsSelected = GaragemTrabalho?.Key == garagemTrabalho.Key });
                }
            }
            catch (Exception e)
            {
                DependencyService.Get<IErrorService>().TrackError(e, "Erro GetOpcoesGaragemTrabalho");
            }
            finally
            {
                IsBusy = false;
            }

        }

        /// <summary>
        /// Same pattern for the "GaragemEstudo" key; MarcarSemUsoFaculdade's key "0" is marked here
        /// if the service returns that key.
        /// </summary>
        internal async Task GetOpcoesGaragemEstudo()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                OpcoesGaragemEstudo.Clear();
                foreach (var garagemEstudo in (await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("GaragemEstudo")).OrderByDescending(x => x.Key == GaragemEstudo?.Key))
                {
                    OpcoesGaragemEstudo.Add(new ChaveValorViewModel(garagemEstudo) { IsSelected = GaragemEstudo?.Key == garagemEstudo.Key });
                }
            }
            catch (Exception e)
            {
                DependencyService.Get<IErrorService>().TrackError(e, "Erro GetOpcoesGaragemEstudo");
            }
            finally
            {
                IsBusy = false;
            }

        }

        /// <summary>
        /// Same pattern for the "Profissao" key. Keys preset by MarcaTipoUsoTaxi or
        /// MarcaTipoUsoMotoristaAplicativo are marked and moved first when present in the list.
        /// </summary>
        internal async Task GetOpcoesProfissao()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                OpcoesProfissao.Clear();
                foreach (var profissao in (await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("Profissao")).OrderByDescending(x => x.Key == Profissao?.Key))
                {
                    OpcoesProfissao.Add(new ChaveValorViewModel(profissao) { IsSelected = Profissao?.Key == profissao.Key });
                }
            }
            catch (Exception e)
            {
                DependencyService.Get<IErrorService>().TrackError(e, "Erro GetOpcoesProfissao");
            }
            finally
            {
                IsBusy = false;
            }

        }

        /// <summary>
        /// Same pattern; MarcarSemUsoTrabalho's key "0" is marked here if the service returns that
        /// key.
        /// </summary>
        internal async Task GetOpcoesDistanciaAteTrabalho()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                OpcoesDistanciaAteTrabalho.Clear();
                foreach (var opcao in (await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("DistanciaResidenciaTrabalho")).OrderByDescending(x => x.Key == DistanciaAteTrabalho?.Key))
                {
                    OpcoesDistanciaAteTrabalho.Add(new ChaveValorViewModel(opcao) { IsSelected = DistanciaAteTrabalho?.Key == opcao.Key });
                }
            }
            catch (Exception e)
            {
                DependencyService.Get<IErrorService>().TrackError(e, "Erro GetOpcoesDistanciaAteTrabalho");
            }
            finally
            {
                IsBusy = false;
            }

        }

        /// <summary>
        /// After this loader has run, MarcaSeguroRenovacao can pick the item with key "1" from the
        /// filled list.
        /// </summary>
        internal async Task GetOpcoesTipoUso()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                OpcoesTipoUso.Clear();
                foreach (var opcao in (await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("UsoVeiculo")).OrderByDescending(x => x.Key == TipoUso?.Key))
                {
                    OpcoesTipoUso.Add(new ChaveValorViewModel(opcao) { IsSelected = TipoUso?.Key == opcao.Key });
                }
            }
            catch (Exception e)
            {
                DependencyService.Get<IErrorService>().TrackError(e, "Erro GetOpcoesTipoUso");
            }
            finally
            {
                IsBusy = false;
            }

        }

        /// <summary>
        /// Same pattern for the "Pcd" key and the Pcd selection.
        /// </summary>
        internal async Task GetOpcoesPcd()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                OpcoesPcd.Clear();
                foreach (var opcao in (await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("Pcd")).OrderByDescending(x => x.Key == Pcd?.Key))
                {
                    OpcoesPcd.Add(new ChaveValorViewModel(opcao) { IsSelected = Pcd?.Key == opcao.Key });
                }
            }
            catch (Exception e)
            {
                DependencyService.Get<IErrorService>().TrackError(e, "Erro GetOpcoesPcd");
            }
            finally
            {
                IsBusy = false;
            }

        }

        /// <summary>
        /// Same pattern for the "IsencaoFiscal" key; MarcaIsencaoPadrao's key "0" is marked if
        /// present.
        /// </summary>
        internal async Task GetOpcoesIsencaoFiscal()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                OpcoesIsencaoFiscal.Clear();
                foreach (var opcao in (await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("IsencaoFiscal")).OrderByDescending(x => x.Key == IsencaoFiscal?.Key))
                {
                    OpcoesIsencaoFiscal.Add(new ChaveValorViewModel(opcao) { IsSelected = IsencaoFiscal?.Key == opcao.Key });
                }
            }
            catch (Exception e)
            {
                DependencyService.Get<IErrorService>().TrackError(e, "Erro GetOpcoesIsencaoFiscal");
            }
            finally
            {
                IsBusy = false;
            }

        }

        /// <summary>
        /// Same pattern for the "UsoDependentes" key and the UsadoResidentes selection.
        /// </summary>
        internal async Task GetOpcoesUsadoResidentes()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                OpcoesUsadoResidentes.Clear();
                foreach (var opcao in (await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("UsoDependentes")).OrderByDescending(x => x.Key == UsadoResidentes?.Key))
                {
                    OpcoesUsadoResidentes.Add(new ChaveValorViewModel(opcao) { IsSelected = UsadoResidentes?.Key == opcao.Key });
                }
            }
            catch (Exception e)
            {
                DependencyService.Get<IErrorService>().TrackError(e, "Erro GetOpcoesUsadoResidentes");
            }
            finally
            {
                IsBusy = false;
            }

        }

        /// <summary>
        /// Same pattern for the "TipoResidencia" key and the TipoResidencia selection.
        /// </summary>
        internal async Task GetOpcoesTipoResidencia()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                OpcoesTipoResidencia.Clear();
                foreach (var opcao in (await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("TipoResidencia")).OrderByDescending(x => x.Key == TipoResidencia?.Key))
                {
                    OpcoesTipoResidencia.Add(new ChaveValorViewModel(opcao) { IsSelected = TipoResidencia?.Key == opcao.Key });
                }
            }
            catch (Exception e)
            {
                DependencyService.Get<IErrorService>().TrackError(e, "Erro GetOpcoesTipoResidencia");
            }
            finally
            {
                IsBusy = false;
            }

        }

        /// <summary>
        /// Same pattern for the "FaixaEtariaDependentes" key; the key "2" set by the dependant
        /// presets is marked if present.
        /// </summary>
        internal async Task GetOpcoesFaixaEtariaDependentes()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                OpcoesFaixaEtariaDependentes.Clear();
                foreach (var opcao in (await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("FaixaEtariaDependentes")).OrderByDescending(x => x.Key == FaixaEtariaDependentes?.Key))
                {
                    OpcoesFaixaEtariaDependentes.Add(new ChaveValorViewModel(opcao) { IsSelected = FaixaEtariaDependentes?.Key == opcao.Key });
                }
            }
            catch (Exception e)
            {
                DependencyService.Get<IErrorService>().TrackError(e, "Erro GetOpcoesFaixaEtariaDependentes");
            }
            finally
            {
                IsBusy = false;
            }

        }

        /// <summary>
        /// Builds three fixed options instead of calling the configuration service; like the bonus
        /// loader, it completes synchronously.
        /// </summary>
        internal async Task GetOpcoesKmMensal()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                OpcoesKmMensal.Clear();
                // Each IsSelected compares KmMensal's Key with a literal key, so a selection
                // restored by GetSeguro is recognised only if its Key is one of these three
                // strings.
                OpcoesKmMensal.Add(
                            new ChaveValorViewModel(
                            new ChaveValor
                            {
                                Key = "menos-de-15",
                                Value = "Menos de 15 km/dia"
                            })
                            { IsSelected = KmMensal?.Key == "menos-de-15" });

                OpcoesKmMensal.Add(
                            new ChaveValorViewModel(
                            new ChaveValor
                            {
                                Key = "entre-15-e-50",
                                Value = "Entre 15 e 50 km/dia"
                            })
                            { IsSelected = KmMensal?.Key == "entre-15-e-50" });

                OpcoesKmMensal.Add(
                            new ChaveValorViewModel(
                            new ChaveValor
                            {
                                Key = "mais-de-50",
                                Value = "Mais de 50 km/dia"
                            })
                            { IsSelected = KmMensal?.Key == "mais-de-50" });
            }
            catch (Exception e)
            {
                DependencyService.Get<IErrorService>().TrackError(e, "Erro GetOpcoesKmMensal");
            }
            finally
            {
                IsBusy = false;
                await Task.CompletedTask;
            }

        }

        /// <summary>
        /// Offers the fixed keys "sim" and "nao". MarcarSemUsoTrabalho sets "nao", and this loader
        /// then marks that option as selected.
        /// </summary>
        internal async Task GetOpcoesUsadoTrabalho()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                OpcoesUsadoIrAoTrabalho.Clear();
                OpcoesUsadoIrAoTrabalho.Add(
                            new ChaveValorViewModel(
                            new ChaveValor
                            {
                                Key = "sim",
                                Value = "SIM"
                            })
                            { IsSelected = UsadoIrAoTrabalho?.Key == "sim" });

                OpcoesUsadoIrAoTrabalho.Add(
                            new ChaveValorViewModel(
                            new ChaveValor
                            {
                                Key = "nao",
                                Value = "NÃO"
                            })
                            { IsSelected = UsadoIrAoTrabalho?.Key == "nao" });

                // Awaiting an already completed task does not yield, so execution goes straight on
                // to finally.
                await Task.CompletedTask;
            }
            catch (Exception e)
            {
                DependencyService.Get<IErrorService>().TrackError(e, "Erro GetOpcoesUsadoTrabalho");
            }
            finally
            {
                IsBusy = false;
            }

        }

        /// <summary>
        /// Same fixed "sim"/"nao" pair for UsadoIrParaFaculdade; MarcarSemUsoFaculdade sets the
        /// "nao" key.
        /// </summary>
        internal async Task GetOpcoesUsadoFaculdade()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                OpcoesUsadoIrParaFaculdade.Clear();
                OpcoesUsadoIrParaFaculdade.Add(
                            new ChaveValorViewModel(
                            new ChaveValor
                            {
                                Key = "sim",
                                Value = "SIM"
                            })
                            { IsSelected = UsadoIrParaFaculdade?.Key == "sim" });

                OpcoesUsadoIrParaFaculdade.Add(
                            new ChaveValorViewModel(
                            new ChaveValor
                            {
                                Key = "nao",
                                Value = "NÃO"
                            })
                            { IsSelected = UsadoIrParaFaculdade?.Key == "nao" });

                await Task.CompletedTask;
            }
            catch (Exception e)
            {
                DependencyService.Get<IErrorService>().TrackError(e, "Erro GetOpcoesUsadoFaculdade");
            }
            finally
            {
                IsBusy = false;
            }

        }

        /// <summary>
        /// Presets assign new objects with only a Key set; loaders run afterwards find and flag the
        /// option with that Key. Here UsadoResidentes gets "0" and FaixaEtariaDependentes gets "2".
        /// </summary>
        internal void MarcarSemDependentes()
        {
            UsadoResidentes = new ChaveValorViewModel(new ChaveValor { Key = "0" });
            FaixaEtariaDependentes = new ChaveValorViewModel(new ChaveValor { Key = "2" });
        }

        internal void MarcaTipoUsoPadrao()
        {
            TipoUso = new ChaveValorViewModel(new ChaveValor { Key = "0" });
        }

        /// <summary>
        /// Sets TipoUso and Profissao together, so later runs of GetOpcoesTipoUso and
        /// GetOpcoesProfissao mark keys "2" and "1257".
        /// </summary>
        internal void MarcaTipoUsoTaxi()
        {
            TipoUso = new ChaveValorViewModel(new ChaveValor { Key = "2" });
            Profissao = new ChaveValorViewModel(new ChaveValor { Key = "1257" });
        }

        /// <summary>
        /// Sets TipoUso and Profissao together, with keys "3" and "1140", replacing any earlier
        /// choice in both.
        /// </summary>
        internal void MarcaTipoUsoMotoristaAplicativo()
        {
            TipoUso = new ChaveValorViewModel(new ChaveValor { Key = "3" });
            Profissao = new ChaveValorViewModel(new ChaveValor { Key = "1140" });
        }

        /// <summary>
        /// Unlike the other presets, this takes the existing item from OpcoesTipoUso, so
        /// GetOpcoesTipoUso must have run first. If the list is empty or has no key "1", TipoUso
        /// becomes null.
        /// </summary>
        internal void MarcaSeguroRenovacao()
        {
            TipoUso = OpcoesTipoUso.Where(x => x.Key == "1").FirstOrDefault();
        }

        internal void MarcaPCDPadrao()
        {
            Pcd = new ChaveValorViewModel(new ChaveValor { Key = "0" });
        }

        /// <summary>
        /// Changes only Pcd, to key "1"; TipoUso is left as it is.
        /// </summary>
        internal void MarcaTipoUsoPCD()
        {
            Pcd = new ChaveValorViewModel(new ChaveValor { Key = "1" });
        }

        internal void MarcaIsencaoPadrao()
        {
            IsencaoFiscal = new ChaveValorViewModel(new ChaveValor { Key = "0" });
        }

        /// <summary>
        /// After this preset, IsSeguroNovo reads true.
        /// </summary>
        internal void MarcaSeguroNovo()
        {
            TipoSeguro = new ChaveValorViewModel(new ChaveValor { Key = "0" });
        }

        /// <summary>
        /// Sets only FaixaEtariaDependentes; unlike MarcarSemDependentes, it leaves UsadoResidentes
        /// unchanged.
        /// </summary>
        internal void MarcarNaoUsadoResidentes()
        {
            FaixaEtariaDependentes = new ChaveValorViewModel(new ChaveValor { Key = "2" });
        }

        /// <summary>
        /// Sets the study answer and its garage follow-up together, so the two stay consistent.
        /// </summary>
        internal void MarcarSemUsoFaculdade()
        {
            UsadoIrParaFaculdade = new ChaveValorViewModel(new ChaveValor { Key = "nao" });
            GaragemEstudo = new ChaveValorViewModel(new ChaveValor { Key = "0" });
        }
        /// <summary>
        /// Sets the work answer to "nao" and both work follow-ups to key "0" in one step.
        /// </summary>
        internal void MarcarSemUsoTrabalho()
        {
            UsadoIrAoTrabalho = new ChaveValorViewModel(new ChaveValor { Key = "nao" });
            GaragemTrabalho = new ChaveValorViewModel(new ChaveValor { Key = "0" });
            DistanciaAteTrabalho = new ChaveValorViewModel(new ChaveValor { Key = "0" });
        }

        /// <summary>
        /// Builds the Seguro entity from the current selections. GetChaveValor takes each
        /// ChaveValor from its view model, and ?. turns an unanswered question into null.
        /// Seguradora, ClasseBonus and VigenciaFinalAnterior are left out; they go into
        /// CriarSeguroRenovacao. The id and chave arguments become PerfilId and Chave.
        /// </summary>
        internal Seguro CriarSeguro(long id, Guid chave) =>
                                   new Seguro
                                   {
                                       DistanciaAteTrabalho = DistanciaAteTrabalho?.GetChaveValor(),
                                       GaragemEstudo = GaragemEstudo?.GetChaveValor(),
                                       GaragemResidencia = GaragemResidencia?.GetChaveValor(),
                                       GaragemTrabalho = GaragemTrabalho?.GetChaveValor(),
                                       KmMensal = KmMensal?.GetChaveValor(),
                                       PCD = Pcd?.GetChaveValor(),
                                       IsencaoFiscal = IsencaoFiscal?.GetChaveValor(),
                                       Profissao = Profissao?.GetChaveValor(),
                                       QuantidadeVeiculosResidencia = QuantidadeVeiculosResidencia?.GetChaveValor(),
                                       TipoSeguro = TipoSeguro?.GetChaveValor(),
                                       TipoUso = TipoUso?.GetChaveValor(),
                                       TipoResidencia = TipoResidencia?.GetChaveValor(),
                                       UsadoResidentes = UsadoResidentes?.GetChaveValor(),
                                       UsadoEstudo = UsadoIrParaFaculdade?.GetChaveValor(),
                                       UsadoTrabalho = UsadoIrAoTrabalho?.GetChaveValor(),
                                       AssociadoMotoClube = AssociadoMotoClube?.GetChaveValor(),
                                       PeriodoDeUso = PeriodoDeUso?.GetChaveValor(),
                                       FaixaEtariaDependentes = FaixaEtariaDependentes?.GetChaveValor(),
                                       PerfilId = id,
                                       SinistrosAnoAnterior = SinistrosAnoAnterior,
                                       Chave = chave,
                                   };

        /// <summary>
        /// Returns the count to 0, which also sets IsEnabled to true through the setter.
        /// </summary>
        internal void MarcarNaoHaSinistroAnoAnterior()
        {
            SinistrosAnoAnterior = 0;
        }

        /// <summary>
        /// Restores the form from a saved, unfinished Perfil and returns its Seguro, or a new empty
        /// Seguro when it has none. perfilNaoTerminado must not be null, because it is dereferenced
        /// first.
        /// </summary>
        internal Seguro GetSeguro(Perfil perfilNaoTerminado)
        {
            Seguro seguro = perfilNaoTerminado.Seguro;
            // When no Seguro is stored, the current selections are left untouched.
            if (seguro is object)
            {
                // Each stored ChaveValor is wrapped in a new view model; running the loaders
                // afterwards marks the matching options by Key.
                DistanciaAteTrabalho = new ChaveValorViewModel(seguro.DistanciaAteTrabalho);
                GaragemEstudo = new ChaveValorViewModel(seguro.GaragemEstudo);
                GaragemResidencia = new ChaveValorViewModel(seguro.GaragemResidencia);
                GaragemTrabalho = new ChaveValorViewModel(seguro.GaragemTrabalho);
                KmMensal = new ChaveValorViewModel(seguro.KmMensal);
                Pcd = new ChaveValorViewModel(seguro.PCD);
                Profissao = new ChaveValorViewModel(seguro.Profissao);
                QuantidadeVeiculosResidencia = new ChaveValorViewModel(seguro.QuantidadeVeiculosResidencia);
                TipoSeguro = new ChaveValorViewModel(seguro.TipoSeguro);
                TipoUso = new ChaveValorViewModel(seguro.TipoUso);
                TipoResidencia = new ChaveValorViewModel(seguro.TipoResidencia);
                UsadoResidentes = new ChaveValorViewModel(seguro.UsadoResidentes);
                UsadoIrParaFaculdade = new ChaveValorViewModel(seguro.UsadoEstudo);
                UsadoIrAoTrabalho = new ChaveValorViewModel(seguro.UsadoTrabalho);
                // Setting this through the property also recalculates IsEnabled: true when a count
                // was stored, false when it is null.
                SinistrosAnoAnterior = seguro.SinistrosAnoAnterior;
                AssociadoMotoClube = new ChaveValorViewModel(seguro.AssociadoMotoClube);
                FaixaEtariaDependentes = new ChaveValorViewModel(seguro.FaixaEtariaDependentes);
                IsencaoFiscal = new ChaveValorViewModel(seguro.IsencaoFiscal);
                PeriodoDeUso = new ChaveValorViewModel(seguro.PeriodoDeUso);
            }
            else
            {
                // The new Seguro is not attached to perfilNaoTerminado; the caller receives it
                // only as the return value.
                seguro = new Seguro();
            }
            return seguro;
        }

        /// <summary>
        /// Builds the SeguroRenovacao entity from the renewal fields: bonus class, Seguradora and
        /// end date. As in CriarSeguro, id and chave become PerfilId and Chave.
        /// </summary>
        internal SeguroRenovacao CriarSeguroRenovacao(long id, Guid chave)
        {

            SeguroRenovacao seguroRenovacao = new SeguroRenovacao();
            // With no bonus chosen the value is 0; otherwise the Descricao text is parsed, so "7"
            // becomes 7. Convert.ToInt16 returns 0 for a null string and throws FormatException
            // for non-numeric text, which is not caught here.
            seguroRenovacao.Bonus = ClasseBonus is null ? 0 : Convert.ToInt16(ClasseBonus.Descricao);
            seguroRenovacao.SeguradoraId = Seguradora?.GetChaveValor();
            // ToBrasilianDateTime converts the text back into a date; GetSeguroRenovacao produces
            // that text in dd/MM/yyyy form.
            seguroRenovacao.VigenciaFinalAnterior = VigenciaFinalAnterior.ToBrasilianDateTime();
            seguroRenovacao.PerfilId = id;
            seguroRenovacao.Chave = chave;
            return seguroRenovacao;
        }

        /// <summary>
        /// Restores the renewal fields from the saved Perfil and returns its SeguroRenovacao.
        /// Unlike GetSeguro, it returns null when none was stored instead of creating an empty
        /// object.
        /// </summary>
        internal SeguroRenovacao GetSeguroRenovacao(Perfil perfilNaoTerminado)
        {
            SeguroRenovacao seguroRenovacao = perfilNaoTerminado.SeguroRenovacao;
            if (seguroRenovacao is object)
            {
                // Only Descricao is set; GetOpcoesClasseBonus then marks the item with the same
                // number, so a stored Bonus of 3 selects item "3".
                ClasseBonus = new BaseListItem { Descricao = seguroRenovacao.Bonus.ToString() };
                Seguradora = new ChaveValorViewModel(seguroRenovacao.SeguradoraId);
                // The / in this format is replaced by the current culture's date separator.
                // Assigning through the property also recomputes IsEnabled from IsFutureDate,
                // replacing the value derived from SinistrosAnoAnterior.
                VigenciaFinalAnterior = seguroRenovacao.VigenciaFinalAnterior.ToString("dd/MM/yyyy");
            }
            return seguroRenovacao;
        }

        #region IDisposable Support
        /// <summary>
        /// Guards against repeating the release work when Dispose runs more than once.
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// Releases every selection and every item in every option list, then drops the references.
        /// After this, a loader would hit the null lists and report the error through
        /// IErrorService.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the release work depends on this condition; base.Dispose is still called every
            // time.
            if (disposing && !_disposed)
            {
                // Set before the release work, so a call that re-enters during it skips the work.
                _disposed = true;
                QuantidadeVeiculosResidencia?.Dispose(); QuantidadeVeiculosResidencia = null;
                quantidadeVeiculosResidencia?.Dispose(); quantidadeVeiculosResidencia = null;
                GaragemResidencia?.Dispose(); GaragemResidencia = null;
                garagemResidencia?.Dispose(); garagemResidencia = null;
                UsadoIrAoTrabalho?.Dispose(); UsadoIrAoTrabalho = null;
                usadoIrAoTrabalho?.Dispose(); usadoIrAoTrabalho = null;
                UsadoIrParaFaculdade?.Dispose(); UsadoIrParaFaculdade = null;
                usadoIrParaFaculdade?.Dispose(); usadoIrParaFaculdade = null;
                GaragemTrabalho?.Dispose(); GaragemTrabalho = null;
                garagemTrabalho?.Dispose(); garagemTrabalho = null;
                GaragemEstudo?.Dispose(); GaragemEstudo = null;
                garagemEstudo?.Dispose(); garagemEstudo = null;
                Profissao?.Dispose(); Profissao = null;
                profissao?.Dispose(); profissao = null;
                DistanciaAteTrabalho?.Dispose(); DistanciaAteTrabalho = null;
                distanciaAteTrabalho?.Dispose(); distanciaAteTrabalho = null;
                TipoUso?.Dispose(); TipoUso = null;
                tipoUso?.Dispose(); tipoUso = null;
                Pcd?.Dispose(); Pcd = null;
                pcd?.Dispose(); pcd = null;
                IsencaoFiscal?.Dispose(); IsencaoFiscal = null;
                isencaoFiscal?.Dispose(); isencaoFiscal = null;
                UsadoResidentes?.Dispose(); UsadoResidentes = null;
                usadoResidentes?.Dispose(); usadoResidentes = null;
                KmMensal?.Dispose(); KmMensal = null;
                kmMensal?.Dispose(); kmMensal = null;
                FaixaEtariaDependentes?.Dispose(); FaixaEtariaDependentes = null;
                faixaEtariaDependentes?.Dispose(); faixaEtariaDependentes = null;
                Seguradora?.Dispose(); Seguradora = null;
                seguradora?.Dispose(); seguradora = null;
                PeriodoDeUso?.Dispose(); PeriodoDeUso = null;
                periodoDeUso?.Dispose(); periodoDeUso = null;
                AssociadoMotoClube?.Dispose(); AssociadoMotoClube = null;
                associadoMotoClube?.Dispose(); associadoMotoClube = null;
                ClasseBonus?.Dispose(); ClasseBonus = null;
                classeBonus?.Dispose(); classeBonus = null;
                TipoSeguro?.Dispose(); TipoSeguro = null;
                tipoSeguro?.Dispose(); tipoSeguro = null;
                TipoResidencia?.Dispose(); TipoResidencia = null;
                tipoResidencia?.Dispose(); tipoResidencia = null;
                // Items are disposed before the list reference is dropped. foreach has no null
                // check, so this relies on the constructor having created every list.
                foreach (var item in OpcoesTipoSeguro)
                {
                    item?.Dispose();
                }
                OpcoesTipoSeguro = null;
                foreach (var item in OpcoesQuantidadeVeiculosResidencia)
                {
                    item?.Dispose();
                }
                OpcoesQuantidadeVeiculosResidencia = null;
                foreach (var item in OpcoesGaragemResidencia)
                {
                    item?.Dispose();
                }
                OpcoesGaragemResidencia = null;
                foreach (var item in OpcoesGaragemTrabalho)
                {
                    item?.Dispose();
                }
                OpcoesGaragemTrabalho = null;
                foreach (var item in OpcoesGaragemEstudo)
                {
                    item?.Dispose();
                }
                OpcoesGaragemEstudo = null;
                foreach (var item in OpcoesProfissao)
                {
                    item?.Dispose();
                }
                OpcoesProfissao = null;
                foreach (var item in OpcoesDistanciaAteTrabalho)
                {
                    item?.Dispose();
                }
                OpcoesDistanciaAteTrabalho = null;
                foreach (var item in OpcoesTipoUso)
                {
                    item?.Dispose();
                }
                OpcoesTipoUso = null;
                foreach (var item in OpcoesPcd)
                {
                    item?.Dispose();
                }
                OpcoesPcd = null;
                foreach (var item in OpcoesIsencaoFiscal)
                {
                    item?.Dispose();
                }
                OpcoesIsencaoFiscal = null;
                foreach (var item in OpcoesUsadoResidentes)
                {
                    item?.Dispose();
                }
                OpcoesUsadoResidentes = null;
                foreach (var item in OpcoesKmMensal)
                {
                    item?.Dispose();
                }
                OpcoesKmMensal = null;
                foreach (var item in OpcoesTipoResidencia)
                {
                    item?.Dispose();
                }
                OpcoesTipoResidencia = null;
                foreach (var item in OpcoesUsadoIrAoTrabalho)
                {
                    item?.Dispose();
                }
                OpcoesUsadoIrAoTrabalho = null;
                foreach (var item in OpcoesUsadoIrParaFaculdade)
                {
                    item?.Dispose();
                }
                OpcoesUsadoIrParaFaculdade = null;
                foreach (var item in OpcoesFaixaEtariaDependentes)
                {
                    item?.Dispose();
                }
                OpcoesFaixaEtariaDependentes = null;
                foreach (var item in OpcoesSeguradora)
                {
                    item?.Dispose();
                }
                OpcoesSeguradora = null;
                foreach (var item in OpcoesPeriodoDeUso)
                {
                    item?.Dispose();
                }
                OpcoesPeriodoDeUso = null;
                foreach (var item in OpcoesAssociadoMotoClube)
                {
                    item?.Dispose();
                }
                OpcoesAssociadoMotoClube = null;
                foreach (var item in OpcoesClasseBonus)
                {
                    item?.Dispose();
                }
                OpcoesClasseBonus = null;
            }
            // Runs whether or not the block above ran, so the base class always gets its own
            // chance to release resources.
            base.Dispose(disposing);
        }
        #endregion
    }
}
