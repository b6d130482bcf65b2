/*
 * Holds the fields of an auto-insurance main-driver form and loads its relationship, gender and
 * marital-status choice lists from IChaveValorService. It also converts between these fields and a
 * CondutorPrincipal entity: GetCondutorPrincipal fills the fields from a saved Perfil, and
 * CriarCondutorPrincipal builds a new entity from them. The three loaders share the IsBusy flag,
 * so they must be awaited one after another; a call made while another is running returns without
 * loading anything. The text, date and licence-age setters each overwrite IsEnabled with their own
 * check only. Dispose releases the selected values and every list item.
 */
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Model;
using Perfil = PerfilApi.Domain.Entities.Perfil;
using PerfilApi.Domain.Validator;
using SeguroApp.Infrastructure.Base;
using SeguroApp.Services.Interfaces;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SeguroApp.ViewModels.Formularios.Auto
{
    public class CondutorPrincipalViewModel : BaseViewModel
    {
        private string cpf = string.Empty;
        private string nome = string.Empty;
        private string dataNascimento = string.Empty;
        private int idadePrimeiraHabilitacao = 18;
        private ChaveValorViewModel relacaoSegurado;
        private ChaveValorViewModel genero;
        private ChaveValorViewModel estadoCivil;
        private bool _disposed;

        public string Cpf
        {
            get => cpf;
            set
            {
                SetProperty(ref cpf, value);
                // IsEnabled now holds only this check and replaces whatever an earlier setter put
                // there. A masked CPF such as 000.000.000-00 has 14 characters, so it passes; 11
                // bare digits fail, and null gives false.
                IsEnabled = cpf?.Length == 14;
            }
        }

        public string Nome
        {
            get => nome;
            set
            {
                SetProperty(ref nome, value);
                // ValidaNome alone decides the flag, again replacing any earlier check.
                IsEnabled = ValidaNome.IsValid(nome);
            }
        }

        public string DataNascimento
        {
            get => dataNascimento;
            set
            {
                SetProperty(ref dataNascimento, value);
                IsEnabled = ValidaDataNascimento.IsBornDate(dataNascimento);
            }
        }

        internal void MudarRelacaoParaEmpregado()
        {
            // Picks the option whose Key is "3". If the list hasn't been loaded or has no such
            // key, FirstOrDefault leaves RelacaoSegurado null.
            RelacaoSegurado = OpcoesRelacaoSegurado.Where(x => x.Key == "3").FirstOrDefault();
        }

        public ChaveValorViewModel Genero { get => genero; set => SetProperty(ref genero, value); }

        public ChaveValorViewModel EstadoCivil { get => estadoCivil; set => SetProperty(ref estadoCivil, value); }

        public ChaveValorViewModel RelacaoSegurado { get => relacaoSegurado; set => SetProperty(ref relacaoSegurado, value); }

        public int IdadePrimeiraHabilitacao
        {
            get => idadePrimeiraHabilitacao;
            set
            {
                SetProperty(ref idadePrimeiraHabilitacao, value);
                // The default of 18 passes; 17 or less turns IsEnabled off.
                IsEnabled = idadePrimeiraHabilitacao > 17;
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<ChaveValorViewModel> OpcoesRelacaoSegurado { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<ChaveValorViewModel> OpcoesGenero { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<ChaveValorViewModel> OpcoesEstadoCivil { get; set; }

        public CondutorPrincipalViewModel(INavigation navigation)
        {
            Navigation = navigation;
            OpcoesRelacaoSegurado = new System.Collections.ObjectModel.ObservableCollection<ChaveValorViewModel>();
            OpcoesGenero = new System.Collections.ObjectModel.ObservableCollection<ChaveValorViewModel>();
            OpcoesEstadoCivil = new System.Collections.ObjectModel.ObservableCollection<ChaveValorViewModel>();
        }

        /// <summary>
        /// isCnpj chooses the legal-entity configuration list instead of the individual one. Both
        /// branches fill the list in the same way.
        /// </summary>
        internal async Task GetOpcoesRelacaoSegurado(bool isCnpj)
        {
            // IsBusy is shared by all three loaders, so an overlapping call returns at once and
            // leaves its list as it was.
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                OpcoesRelacaoSegurado.Clear();
                if (isCnpj)
                {
                    var listaRelacaoCondutor = await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("RelacaoSeguradoCondutorJuridica");
                    // OrderByDescending on a bool puts the current selection first. Because it is
                    // a stable sort, the other items keep the service's order: with keys 1, 2 and
                    // 3 and key 2 selected, the list becomes 2, 1, 3.
                    foreach (var item in listaRelacaoCondutor.OrderByDescending(x => x.Key == RelacaoSegurado?.Key))
                    {
                        OpcoesRelacaoSegurado.Add(new ChaveValorViewModel(item) { IsSelected = RelacaoSegurado?.Key == item.Key });
                    }
                }
                else
                {
                    var listaRelacaoCondutor = await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("RelacaoSeguradoCondutor");
                    foreach (var item in listaRelacaoCondutor.OrderByDescending(x => x.Key == RelacaoSegurado?.Key))
                    {
                        OpcoesRelacaoSegurado.Add(new ChaveValorViewModel(item) { IsSelected = RelacaoSegurado?.Key == item.Key });
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the list may be left empty or only partly
                // filled and the caller sees no exception.
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesRelacaoSegurado");
            }
            finally
            {
                IsBusy = false;
            }
        }

        internal async Task GetOpcoesGenero()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                OpcoesGenero.Clear();
                var sexoList = await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("Sexo");
                // Uses the same ordering and selection marking as the relationship list, keyed on
                // Genero.
                foreach (var item in sexoList.OrderByDescending(x => x.Key == Genero?.Key))
                {
                    OpcoesGenero.Add(new ChaveValorViewModel(item) { IsSelected = Genero?.Key == item.Key });
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesGenero");
            }
            finally
            {
                IsBusy = false;
            }
        }

        internal async Task GetOpcoesEstadoCivil()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                OpcoesEstadoCivil.Clear();
                var listaEstadoCivil = await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("EstadoCivil");
                foreach (var item in listaEstadoCivil.OrderByDescending(x => x.Key == EstadoCivil?.Key))
                {
                    OpcoesEstadoCivil.Add(new ChaveValorViewModel(item) { IsSelected = EstadoCivil?.Key == item.Key });
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro buscando os Tipos Seguro");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Copies a saved driver into the form fields and returns that driver. When there is no
        /// saved driver, it returns a blank entity and leaves the fields untouched.
        /// </summary>
        internal CondutorPrincipal GetCondutorPrincipal(Perfil perfilNaoTerminado)
        {
            var condutorPrincipal = perfilNaoTerminado.CondutorPrincipal;
            if (condutorPrincipal != null)
            {
                // The setters run in the order DataNascimento, Nome, IdadePrimeiraHabilitacao,
                // then Cpf, so IsEnabled ends up reflecting only the CPF length check.
                DataNascimento = condutorPrincipal.DataNascimento.ToString("dd/MM/yyyy");
                Nome = condutorPrincipal.Nome;
                IdadePrimeiraHabilitacao = condutorPrincipal.IdadePrimeiraHabilitacao;
                Cpf = condutorPrincipal.Cpf;
                // Because the selections are set here, the Opcoes lists loaded afterwards mark the
                // matching key as selected and put it first.
                Genero = new ChaveValorViewModel(condutorPrincipal.Genero);
                EstadoCivil = new ChaveValorViewModel(condutorPrincipal.EstadoCivil);
                RelacaoSegurado = new ChaveValorViewModel(condutorPrincipal.RelacaoSegurado);
            }
            else
            {
                condutorPrincipal = new CondutorPrincipal();
            }

            return condutorPrincipal;
        }

        /// <summary>
        /// Builds a new entity from the current fields and ties it to the given profile id and key.
        /// Choices left unselected become null rather than causing an error.
        /// </summary>
        internal CondutorPrincipal CriarCondutorPrincipal(long id, Guid chave)
        {
            return new CondutorPrincipal()
            {
                Nome = Nome,
                DataNascimento = DataNascimento.ToBrasilianDateTime(),
                EstadoCivil = EstadoCivil?.GetChaveValor(),
                Genero = Genero?.GetChaveValor(),
                IdadePrimeiraHabilitacao = IdadePrimeiraHabilitacao,
                Cpf = Cpf,
                RelacaoSegurado = RelacaoSegurado?.GetChaveValor(),
                PerfilId = id,
                Chave = chave
            };
        }

        protected override void Dispose(bool disposing)
        {
            // _disposed lets the cleanup run only once, but base.Dispose is still called every
            // time.
            if (disposing && !_disposed)
            {
                _disposed = true;

                Genero?.Dispose();
                Genero = null;
                EstadoCivil?.Dispose();
                EstadoCivil = null;
                RelacaoSegurado?.Dispose();
                RelacaoSegurado = null;
                // Each item is disposed one by one, skipping null entries, before the collection
                // reference is dropped.
                foreach (var item in OpcoesGenero)
                {
                    item?.Dispose();
                }
                OpcoesGenero = null;
                foreach (var item in OpcoesEstadoCivil)
                {
                    item?.Dispose();
                }
                OpcoesEstadoCivil = null;
                foreach (var item in OpcoesRelacaoSegurado)
                {
                    item?.Dispose();
                }
                OpcoesRelacaoSegurado = null;
            }
            base.Dispose(disposing);
        }
    }
}
