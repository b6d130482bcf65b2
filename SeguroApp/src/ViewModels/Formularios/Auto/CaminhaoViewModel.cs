/*
 * Holds the answers for a truck form: ten option lists, each filled from the key-value
 * configuration service, and ten matching selected values. A page calls one GetOpcoes method per
 * list. Each method clears its list, fetches the options for one fixed key, moves the current
 * selection to the top and flags it. All ten methods share the base IsBusy flag, so only one load
 * runs at a time. CriarCaminhao then copies the selections into a Caminhao entity, and Dispose
 * releases the selections, every listed option and the collections themselves.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PerfilApi.Domain.Entities;
using SeguroApp.Services.Interfaces;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace SeguroApp.ViewModels.Formularios.Auto
{
    public class CaminhaoViewModel : BaseViewModel
    {
        /// <summary>
        /// Creates all ten option collections up front and empty, so the loaders can call Clear and
        /// Add and a page can bind to them before any data arrives; the selected values stay null
        /// until something sets them.
        /// </summary>
        public CaminhaoViewModel(INavigation navigation)
        {
            // Stored on the base class property; no member of this class reads it.
            this.Navigation = navigation;

            OpcoesCarga = new ObservableCollection<ChaveValorViewModel>();
            OpcoesCarroceria = new ObservableCollection<ChaveValorViewModel>();
            OpcoesEquipamento = new ObservableCollection<ChaveValorViewModel>();
            OpcoesGerenciamentoRisco = new ObservableCollection<ChaveValorViewModel>();
            OpcoesUso = new ObservableCollection<ChaveValorViewModel>();
            OpcoesRegiaoCirculacao = new ObservableCollection<ChaveValorViewModel>();
            OpcoesSeguroCarga = new ObservableCollection<ChaveValorViewModel>();
            OpcoesGaragem = new ObservableCollection<ChaveValorViewModel>();
            OpcoesProprioEstado = new ObservableCollection<ChaveValorViewModel>();
            OpcoesPeriodo = new ObservableCollection<ChaveValorViewModel>();
        }

        /// <summary>
        /// The selected option for the "Carga" list; like the nine selections below, it starts null
        /// and is written through the base SetProperty helper. Null means no choice yet, and
        /// CriarCaminhao turns it into a null Carga on the entity.
        /// </summary>
        ChaveValorViewModel carga;
        public ChaveValorViewModel Carga
        {
            get => carga;
            set => SetProperty(ref carga, value);
        }

        ChaveValorViewModel carroceria;
        public ChaveValorViewModel Carroceria
        {
            get => carroceria;
            set => SetProperty(ref carroceria, value);
        }

        ChaveValorViewModel equipamento;
        public ChaveValorViewModel Equipamento
        {
            get => equipamento;
            set => SetProperty(ref equipamento, value);
        }

        ChaveValorViewModel gerenciamentoRisco;
        public ChaveValorViewModel GerenciamentoRisco
        {
            get => gerenciamentoRisco;
            set => SetProperty(ref gerenciamentoRisco, value);
        }

        ChaveValorViewModel uso;
        public ChaveValorViewModel Uso
        {
            get => uso;
            set => SetProperty(ref uso, value);
        }

        ChaveValorViewModel regiaoCirculacao;
        public ChaveValorViewModel RegiaoCirculacao
        {
            get => regiaoCirculacao;
            set => SetProperty(ref regiaoCirculacao, value);
        }

        ChaveValorViewModel seguroCarga;
        public ChaveValorViewModel SeguroCarga
        {
            get => seguroCarga;
            set => SetProperty(ref seguroCarga, value);
        }

        ChaveValorViewModel garagem;
        public ChaveValorViewModel Garagem
        {
            get => garagem;
            set => SetProperty(ref garagem, value);
        }

        ChaveValorViewModel proprioEstado;
        public ChaveValorViewModel ProprioEstado
        {
            get => proprioEstado;
            set => SetProperty(ref proprioEstado, value);
        }

        ChaveValorViewModel periodo;
        public ChaveValorViewModel Periodo
        {
            get => periodo;
            set => SetProperty(ref periodo, value);
        }

        /// <summary>
        /// The option lists are plain auto-properties, so assigning a new collection raises no
        /// change notification; the loaders only change the existing instance with Clear and Add,
        /// and only Dispose assigns null.
        /// </summary>
        public ObservableCollection<ChaveValorViewModel> OpcoesCarga
        {
            get;
            set;
        }

        public ObservableCollection<ChaveValorViewModel> OpcoesCarroceria
        {
            get;
            set;
        }

        public ObservableCollection<ChaveValorViewModel> OpcoesEquipamento
        {
            get;
            set;
        }

        public ObservableCollection<ChaveValorViewModel> OpcoesGerenciamentoRisco
        {
            get;
            set;
        }

        public ObservableCollection<ChaveValorViewModel> OpcoesUso
        {
            get;
            set;
        }

        public ObservableCollection<ChaveValorViewModel> OpcoesRegiaoCirculacao
        {
            get;
            set;
        }

        public ObservableCollection<ChaveValorViewModel> OpcoesSeguroCarga
        {
            get;
            set;
        }

        public ObservableCollection<ChaveValorViewModel> OpcoesGaragem
        {
            get;
            set;
        }

        public ObservableCollection<ChaveValorViewModel> OpcoesProprioEstado
        {
            get;
            set;
        }

        public ObservableCollection<ChaveValorViewModel> OpcoesPeriodo
        {
            get;
            set;
        }


        /// <summary>
        /// Refills OpcoesCarga from the service and marks the current Carga choice. The other nine
        /// loaders below repeat these steps exactly, each with its own key, list and selection.
        /// </summary>
        internal async Task GetOpcoesCarga()
        {
            // IsBusy is shared by all ten loaders, so if two are started together, the second
            // returns at once and loads nothing; callers need to await one before starting the
            // next. This return comes before the try, so it leaves IsBusy untouched.
            if (IsBusy) return;
            try
            {
                IsBusy = true;
                // The list is cleared before the fetch, so if the service call throws, the list is
                // left empty rather than holding the old options.
                OpcoesCarga.Clear();

                var opcoes = await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("Carga", false);

                // Ordering by a bool in descending order puts true first, and LINQ ordering is
                // stable, so only the selected option moves. For example, keys A, B, C with
                // Carga.Key == B come out as B, A, C. When Carga is null and every key is
                // non-null, the comparison is false for all options, so the service order is kept.
                foreach (var opcao in opcoes.OrderByDescending(x => x.Key == Carga?.Key))
                {
                    // Each load wraps every option in a new ChaveValorViewModel, so the flagged
                    // item is a new object and not the Carga instance itself; only the Key is
                    // matched.
                    OpcoesCarga.Add(new ChaveValorViewModel(opcao) { IsSelected = Carga?.Key == opcao.Key });
                }
            }
            catch (Exception ex)
            {
                // The exception is reported and swallowed, so the awaiting caller finishes
                // normally with whatever the list holds at that point.
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesCarga");
            }
            finally
            {
                // Runs on success and on failure, which lets the next loader pass the IsBusy
                // check.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Same steps as GetOpcoesCarga, using the "Carroceria" key, OpcoesCarroceria and the
        /// Carroceria selection.
        /// </summary>
        internal async Task GetOpcoesCarroceria()
        {
            if (IsBusy) return;
            try
            {
                IsBusy = true;
                OpcoesCarroceria.Clear();

                var opcoes = await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("Carroceria", false);

                foreach (var opcao in opcoes.OrderByDescending(x => x.Key == Carroceria?.Key))
                {
                    OpcoesCarroceria.Add(new ChaveValorViewModel(opcao) { IsSelected = Carroceria?.Key == opcao.Key });
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesCarroceria");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Same steps as GetOpcoesCarga, using the "Equipamento" key and the Equipamento selection.
        /// </summary>
        internal async Task GetOpcoesEquipamento()
        {
            if (IsBusy) return;
            try
            {
                IsBusy = true;
                OpcoesEquipamento.Clear();

                var opcoes = await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("Equipamento", false);

                foreach (var opcao in opcoes.OrderByDescending(x => x.Key == Equipamento?.Key))
                {
                    OpcoesEquipamento.Add(new ChaveValorViewModel(opcao) { IsSelected = Equipamento?.Key == opcao.Key });
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesEquipamento");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Same steps as GetOpcoesCarga, using the "GerenciamentoRisco" key and the
        /// GerenciamentoRisco selection.
        /// </summary>
        internal async Task GetOpcoesGerenciamentoRisco()
        {
            if (IsBusy) return;
            try
            {
                IsBusy = true;
                OpcoesGerenciamentoRisco.Clear();

                var opcoes = await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("GerenciamentoRisco", false);

                foreach (var opcao in opcoes.OrderByDescending(x => x.Key == GerenciamentoRisco?.Key))
                {
                    OpcoesGerenciamentoRisco.Add(new ChaveValorViewModel(opcao) { IsSelected = GerenciamentoRisco?.Key == opcao.Key });
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesGerenciamentoRisco");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Same steps as GetOpcoesCarga, using the "Uso" key and the Uso selection.
        /// </summary>
        internal async Task GetOpcoesUso()
        {
            if (IsBusy) return;
            try
            {
                IsBusy = true;
                OpcoesUso.Clear();

                var opcoes = await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("Uso", false);

                foreach (var opcao in opcoes.OrderByDescending(x => x.Key == Uso?.Key))
                {
                    OpcoesUso.Add(new ChaveValorViewModel(opcao) { IsSelected = Uso?.Key == opcao.Key });
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesUso");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Same steps as GetOpcoesCarga, using the "RegiaoCirculacao" key and the RegiaoCirculacao
        /// selection.
        /// </summary>
        internal async Task GetOpcoesRegiaoCirculacao()
        {
            if (IsBusy) return;
            try
            {
                IsBusy = true;
                OpcoesRegiaoCirculacao.Clear();

                var opcoes = await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("RegiaoCirculacao", false);

                foreach (var opcao in opcoes.OrderByDescending(x => x.Key == RegiaoCirculacao?.Key))
                {
                    OpcoesRegiaoCirculacao.Add(new ChaveValorViewModel(opcao) { IsSelected = RegiaoCirculacao?.Key == opcao.Key });
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetRegiaoCirculacao");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Same steps as GetOpcoesCarga, using the "SeguroCarga" key and the SeguroCarga selection.
        /// </summary>
        internal async Task GetOpcoesSeguroCarga()
        {
            if (IsBusy) return;
            try
            {
                IsBusy = true;
                OpcoesSeguroCarga.Clear();

                var opcoes = await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("SeguroCarga", false);

                foreach (var opcao in opcoes.OrderByDescending(x => x.Key == SeguroCarga?.Key))
                {
                    OpcoesSeguroCarga.Add(new ChaveValorViewModel(opcao) { IsSelected = SeguroCarga?.Key == opcao.Key });
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesSeguroCarga");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Same steps as GetOpcoesCarga, using the "Garagem" key and the Garagem selection.
        /// </summary>
        internal async Task GetOpcoesGaragem()
        {
            if (IsBusy) return;
            try
            {
                IsBusy = true;
                OpcoesGaragem.Clear();

                var opcoes = await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("Garagem", false);

                foreach (var opcao in opcoes.OrderByDescending(x => x.Key == Garagem?.Key))
                {
                    OpcoesGaragem.Add(new ChaveValorViewModel(opcao) { IsSelected = Garagem?.Key == opcao.Key });
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesGaragem");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Same steps as GetOpcoesCarga, using the "ProprioEstado" key and the ProprioEstado
        /// selection.
        /// </summary>
        internal async Task GetOpcoesProprioEstado()
        {
            if (IsBusy) return;
            try
            {
                IsBusy = true;
                OpcoesProprioEstado.Clear();

                var opcoes = await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("ProprioEstado", false);

                foreach (var opcao in opcoes.OrderByDescending(x => x.Key == ProprioEstado?.Key))
                {
                    OpcoesProprioEstado.Add(new ChaveValorViewModel(opcao) { IsSelected = ProprioEstado?.Key == opcao.Key });
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesProprioEstado");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Same steps as GetOpcoesCarga, using the "Periodo" key and the Periodo selection.
        /// </summary>
        internal async Task GetOpcoesPeriodo()
        {
            if (IsBusy) return;
            try
            {
                IsBusy = true;
                OpcoesPeriodo.Clear();

                var opcoes = await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("Periodo", false);

                foreach (var opcao in opcoes.OrderByDescending(x => x.Key == Periodo?.Key))
                {
                    OpcoesPeriodo.Add(new ChaveValorViewModel(opcao) { IsSelected = Periodo?.Key == opcao.Key });
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesPeriodo");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Builds the entity from the current selections; the caller supplies the profile id and
        /// the Guid. Each selection is converted with GetChaveValor, and any selection still null
        /// gives a null field instead of an exception, so a partly filled form still yields an
        /// entity.
        /// </summary>
        internal Caminhao CriarCaminhao(long id, Guid chave)
        {
            return new Caminhao()
            {
                PerfilId = id,
                Chave = chave,
                Carga = Carga?.GetChaveValor(),
                Carroceria = Carroceria?.GetChaveValor(),
                Equipamento = Equipamento?.GetChaveValor(),
                Garagem = Garagem?.GetChaveValor(),
                GerenciamentoRisco = GerenciamentoRisco?.GetChaveValor(),
                Periodo = Periodo?.GetChaveValor(),
                ProprioEstado = ProprioEstado?.GetChaveValor(),
                RegiaoCirculacao = RegiaoCirculacao?.GetChaveValor(),
                SeguroCarga = SeguroCarga?.GetChaveValor(),
                Uso = Uso?.GetChaveValor(),
            };
        }

        /// <summary>
        /// Set on the first disposing call, so releasing the selections and option lists happens at
        /// most once.
        /// </summary>
        bool _disposed;
        /// <summary>
        /// Runs the release steps only when called with disposing true and not yet disposed; a
        /// finalizer-style call with false goes straight to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !_disposed)
            {
                _disposed = true;
                // Each selection is disposed and cleared through its property, then its backing
                // field gets the same treatment. The ?. calls skip selections that were never set.
                Carga?.Dispose(); Carga = null;
                carga?.Dispose(); carga = null;
                Carroceria?.Dispose(); Carroceria = null;
                carroceria?.Dispose(); carroceria = null;
                Equipamento?.Dispose(); Equipamento = null;
                equipamento?.Dispose(); equipamento = null;
                GerenciamentoRisco?.Dispose(); GerenciamentoRisco = null;
                gerenciamentoRisco?.Dispose(); gerenciamentoRisco = null;
                Uso?.Dispose(); Uso = null;
                uso?.Dispose(); uso = null;
                RegiaoCirculacao?.Dispose(); RegiaoCirculacao = null;
                regiaoCirculacao?.Dispose(); regiaoCirculacao = null;
                SeguroCarga?.Dispose(); SeguroCarga = null;
                seguroCarga?.Dispose(); seguroCarga = null;
                Garagem?.Dispose(); Garagem = null;
                garagem?.Dispose(); garagem = null;
                ProprioEstado?.Dispose(); ProprioEstado = null;
                proprioEstado?.Dispose(); proprioEstado = null;
                Periodo?.Dispose(); Periodo = null;
                periodo?.Dispose(); periodo = null;

                // Every option wrapper in each list is disposed before the collection reference is
                // dropped. After this, any loader call fails at Clear inside its try, and the
                // error is reported through IErrorService rather than thrown to the caller.
                foreach (var item in OpcoesCarga) item?.Dispose();
                OpcoesCarga = null;
                foreach (var item in OpcoesCarroceria) item?.Dispose();
                OpcoesCarroceria = null;
                foreach (var item in OpcoesEquipamento) item?.Dispose();
                OpcoesEquipamento = null;
                foreach (var item in OpcoesGerenciamentoRisco) item?.Dispose();
                OpcoesGerenciamentoRisco = null;
                foreach (var item in OpcoesUso) item?.Dispose();
                OpcoesUso = null;
                foreach (var item in OpcoesRegiaoCirculacao) item?.Dispose();
                OpcoesRegiaoCirculacao = null;
                foreach (var item in OpcoesSeguroCarga) item?.Dispose();
                OpcoesSeguroCarga = null;
                foreach (var item in OpcoesGaragem) item?.Dispose();
                OpcoesGaragem = null;
                foreach (var item in OpcoesProprioEstado) item?.Dispose();
                OpcoesProprioEstado = null;
                foreach (var item in OpcoesPeriodo) item?.Dispose();
                OpcoesPeriodo = null;
            }
            // Called outside the guard, so the base class sees every Dispose call, repeated ones
            // included.
            base.Dispose(disposing);
        }
    }
}
