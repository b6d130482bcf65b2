/*
 * Holds the state of the policyholder form. Every validated setter writes the shared IsEnabled
 * from BaseViewModel, so IsEnabled reflects whichever field was set last. The constructor creates
 * the four option collections and fills name, phone and e-mail from storage. GetOpcoesGenero and
 * GetOpcoesEstadoCivil fill two of them from the key-value service, and GetOpcoesContato and
 * GetOpcoesHorario fill the other two from fixed lists. GetSegurado restores a saved record, and
 * it should run before the service loaders so they can put the restored choices first.
 * CriarSegurado reads the fields and the IsSelected flags of every collection, so it must run
 * before Dispose, which sets the collections to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Model;
using Perfil = PerfilApi.Domain.Entities.Perfil;
using Segurado = PerfilApi.Domain.Entities.Segurado;
using Usuario = PerfilApi.Domain.Entities.Usuario;
using PerfilApi.Domain.Validator;
using SeguroApp.DataStore.Interfaces;
using SeguroApp.Services.Interfaces;
using Xamarin.Forms;

namespace SeguroApp.ViewModels.Formularios.Auto
{
    /// <summary>
    /// View model for the policyholder form, which holds either a person (CPF) or a company (CNPJ).
    /// It preloads name, phone and e-mail from the stored user and builds the Segurado to save.
    /// </summary>
    public class SeguradoViewModel : BaseViewModel
    {
        private bool isCnpj;
        private string cpfCnpj = string.Empty;
        private string nome = string.Empty;
        private string maskSegurado = string.Empty;
        private string cepResidencia = string.Empty;
        private string dataNascimento = string.Empty;
        private string email = string.Empty;
        private string celular = string.Empty;
        /// <summary>
        /// Only CriarSegurado writes this field. It is reset there on each call, so it never
        /// carries hours over from an earlier call.
        /// </summary>
        private string horarioAgendado = string.Empty;
        private bool condutorPrincipalEhOutraPessoa = true;
        /// <summary>
        /// The default of 18 passes the setter's rule of more than 17.
        /// </summary>
        private short idadePrimeiraHabilitacao = 18;
        private ChaveValorViewModel genero;
        private ChaveValorViewModel estadoCivil;
        /// <summary>
        /// Only the constructor reads this store, to prefill the contact fields.
        /// </summary>
        private IDataStore<Usuario> UsuarioDB;
        private bool _disposed;

        public string CpfCnpj
        {
            get => cpfCnpj;
            set
            {
                SetProperty(ref cpfCnpj, value);
                // The length check follows the active mask: 14 characters for "000.000.000-00" and
                // 18 for "00.000.000/0000-00", followed by check-digit validation.
                if (!IsCnpj)
                {
                    // The && stops evaluation early, so ValidaCPF.IsCpf runs only on a
                    // 14-character value. A null value gives false, because null?.Length == 14 is
                    // false.
                    IsEnabled = cpfCnpj?.Length == 14 && ValidaCPF.IsCpf(cpfCnpj);
                }
                else
                {
                    IsEnabled = cpfCnpj?.Length == 18 && ValidaCNPJ.IsCnpj(cpfCnpj);
                }
            }
        }

        public short IdadePrimeiraHabilitacao
        {
            get => idadePrimeiraHabilitacao;
            set
            {
                SetProperty(ref idadePrimeiraHabilitacao, value);
                // For example, 17 disables the form and 18 enables it.
                IsEnabled = idadePrimeiraHabilitacao > 17;
            }
        }

        public bool CondutorPrincipalEhOutraPessoa
        {
            get => condutorPrincipalEhOutraPessoa;
            set => SetProperty(ref condutorPrincipalEhOutraPessoa, value);
        }

        public string MaskSegurado
        {
            get => maskSegurado;
            set => SetProperty(ref maskSegurado, value);
        }

        public string Email
        {
            get => email;
            set
            {
                SetProperty(ref email, value);
                IsEnabled = ValidaEmail.IsValidEmail(email);
            }
        }

        public string Nome
        {
            get => nome;
            set
            {
                SetProperty(ref nome, value);
                IsEnabled = ValidaNome.IsValid(nome);
            }
        }

        public string CepResidencia
        {
            get => cepResidencia;
            set
            {
                SetProperty(ref cepResidencia, value);
                // A masked CEP "00000-000" is 9 characters, so only a complete value enables the
                // form.
                IsEnabled = cepResidencia?.Length == 9;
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

        public string Celular
        {
            get => celular;
            set
            {
                SetProperty(ref celular, value);
                IsEnabled = ValidaCelular.IsCellNumberValid(celular);
            }
        }

        public bool IsCnpj
        {
            get => isCnpj;
            set
            {
                SetProperty(ref isCnpj, value);
                // Changing IsCnpj swaps the input mask but does not recheck CpfCnpj, so IsEnabled
                // can lag until the next edit.
                if (isCnpj)
                {
                    // This mask is 18 characters long and the CPF mask below is 14, which are the
                    // lengths the CpfCnpj setter checks for.
                    MaskSegurado = "XX.XXX.XXX/XXXX-XX";
                }
                else
                {
                    MaskSegurado = "XXX.XXX.XXX-XX";
                }
            }
        }

        public ChaveValorViewModel Genero { get => genero; set => SetProperty(ref genero, value); }

        public ChaveValorViewModel EstadoCivil { get => estadoCivil; set => SetProperty(ref estadoCivil, value); }

        public System.Collections.ObjectModel.ObservableCollection<ChaveValorViewModel> OpcoesGenero { get; set; }

        public System.Collections.ObjectModel.ObservableCollection<ChaveValorViewModel> OpcoesEstadoCivil { get; set; }
        /// <summary>
        /// These two collections hold fixed options. CriarSegurado reads only their IsSelected
        /// flags, which the view sets.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ChaveValorViewModel> OpcoesEntrarEmContato { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<ChaveValorViewModel> OpcoesHorario { get; set; }

        public SeguradoViewModel(INavigation navigation, IDataStore<Usuario> usuarioDB)
        {
            Navigation = navigation;
            UsuarioDB = usuarioDB;

            // Setting IsCnpj here, rather than in the field initialiser, runs the setter so
            // MaskSegurado starts with the CPF mask.
            IsCnpj = false;
            // The collections must exist before any loader or CriarSegurado runs, because none of
            // those methods checks for null.
            OpcoesGenero = new System.Collections.ObjectModel.ObservableCollection<ChaveValorViewModel>();
            OpcoesEstadoCivil = new System.Collections.ObjectModel.ObservableCollection<ChaveValorViewModel>();

            // Only the first stored user is used. With none, the fields stay empty.
            var usuario = UsuarioDB.GetItems().FirstOrDefault();
            if (usuario != null)
            {
                // Each assignment runs its setter's validator. With the order Nome, Celular,
                // Email, IsEnabled ends up holding only ValidaEmail's result for the stored
                // e-mail.
                Nome = usuario.Nome;
                Celular = usuario.Telefone;
                Email = usuario.Email;
            }

            // These collections start empty, and the fixed-option loaders fill them only while
            // they are still empty.
            OpcoesEntrarEmContato = new System.Collections.ObjectModel.ObservableCollection<ChaveValorViewModel>();
            OpcoesHorario = new System.Collections.ObjectModel.ObservableCollection<ChaveValorViewModel>();
        }

        /// <summary>
        /// IsBusy is shared with GetOpcoesEstadoCivil. If both are started without awaiting the
        /// first, the second returns at once and its list stays as it was.
        /// </summary>
        internal async Task GetOpcoesGenero()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                OpcoesGenero.Clear();
                var sexoList = await DependencyService.Get<IChaveValorService>().GetConfiguracaoByKeyId("Sexo");
                // OrderByDescending on the bool puts the item matching the current Genero first.
                // The sort is stable, so the service's order is kept for the rest.
                foreach (var item in sexoList.OrderByDescending(x => x.Key == Genero?.Key))
                {
                    // The flag marks a restored choice as selected. When Genero is null, only an
                    // item whose Key is null could match.
                    OpcoesGenero.Add(new ChaveValorViewModel(item) { IsSelected = Genero?.Key == item.Key });
                }
            }
            catch (Exception ex)
            {
                // The failure is only logged. The list keeps whatever was added before it, which
                // is nothing if the service call threw.
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesGenero");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// This follows GetOpcoesGenero, using the "EstadoCivil" configuration key and the current
        /// EstadoCivil selection.
        /// </summary>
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
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesEstadoCivil");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Unlike the service loaders, this has no IsBusy guard, so it can run while another loader
        /// is busy.
        /// </summary>
        internal async Task GetOpcoesContato()
        {
            // The contact options are fixed and loaded once; a non-empty list means they are
            // already present and keeps the user's current selection.
            if (OpcoesEntrarEmContato.Count > 0)
                return;
            try
            {
                OpcoesEntrarEmContato.Clear();
                // CriarSegurado matches these keys exactly to set the contact flags. No option
                // here is keyed "sms", so ContatarViaSms stays false for a list built here.
                var opcoes = new List<ChaveValor>()
                {
                    new ChaveValor() { Key="whatsapp", Value="WhatsApp" },
                    new ChaveValor() { Key="email", Value="E-mail" },
                    new ChaveValor() { Key="ligacao-qualquer-horario", Value="Ligação em qualquer horário" },
                    new ChaveValor() { Key="ligacao-horario-agendado", Value="Ligação em horário agendado" }
                };
                foreach (var item in opcoes)
                {
                    OpcoesEntrarEmContato.Add(new ChaveValorViewModel(item));
                }

                // The method runs synchronously; awaiting a completed task only satisfies the
                // async signature.
                await Task.CompletedTask;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesContato");
            }
        }

        /// <summary>
        /// Loads thirteen hourly slots from 09:00 to 21:00, once only. Key and Value are equal, so
        /// the Value text CriarSegurado joins is the same as the key.
        /// </summary>
        internal async Task GetOpcoesHorario()
        {
            if (OpcoesHorario.Count > 0)
                return;
            try
            {
                OpcoesHorario.Clear();
                var opcoes = new List<ChaveValor>()
                {
                    new ChaveValor() { Key="09:00", Value="09:00" },
                    new ChaveValor() { Key="10:00", Value="10:00" },
                    new ChaveValor() { Key="11:00", Value="11:00" },
                    new ChaveValor() { Key="12:00", Value="12:00" },
                    new ChaveValor() { Key="13:00", Value="13:00" },
                    new ChaveValor() { Key="14:00", Value="14:00" },
                    new ChaveValor() { Key="15:00", Value="15:00" },
                    new ChaveValor() { Key="16:00", Value="16:00" },
                    new ChaveValor() { Key="17:00", Value="17:00" },
                    new ChaveValor() { Key="18:00", Value="18:00" },
                    new ChaveValor() { Key="19:00", Value="19:00" },
                    new ChaveValor() { Key="20:00", Value="20:00" },
                    new ChaveValor() { Key="21:00", Value="21:00" }
                };
                foreach (var item in opcoes)
                {
                    OpcoesHorario.Add(new ChaveValorViewModel(item));
                }

                await Task.CompletedTask;
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex, "Erro GetOpcoesContato");
            }
        }

        /// <summary>
        /// Restores the fields from the unfinished profile. IsCnpj is set first so the CpfCnpj
        /// setter checks against the right document type.
        /// </summary>
        internal Segurado GetSegurado(Perfil perfilNaoTerminado)
        {
            // perfilNaoTerminado must not be null, because its Segurado is read directly.
            var segurado = perfilNaoTerminado.Segurado;
            if (segurado != null)
            {
                IsCnpj = segurado.IsCnpj;
                CpfCnpj = segurado.CpfCnpj;
                Nome = segurado.Nome;
                CepResidencia = segurado.CepResidencia;
                // The date is written in the dd/MM/yyyy text form that DataNascimento holds and
                // that CriarSegurado turns back into a date.
                DataNascimento = segurado.DataNascimento.ToString("dd/MM/yyyy");
                Email = segurado.Email;
                Celular = segurado.Celular;
                CondutorPrincipalEhOutraPessoa = segurado.CondutorPrincipalEhOutraPessoa;
                // Wrapping the stored choices lets a later GetOpcoesGenero or GetOpcoesEstadoCivil
                // call put them first and flag them.
                Genero = new ChaveValorViewModel(segurado.Genero);
                EstadoCivil = new ChaveValorViewModel(segurado.EstadoCivil);
                // Because this setter runs last, IsEnabled after a restore reflects only the age.
                // For example, an age of 18 leaves the form enabled even with an invalid CpfCnpj.
                IdadePrimeiraHabilitacao = segurado.IdadePrimeiraHabilitacao;
            }
            else
            {
                // The fields are left as they were, including the values prefilled from the stored
                // user.
                segurado = new Segurado();
            }

            return segurado;
        }

        /// <summary>
        /// This needs OpcoesHorario and OpcoesEntrarEmContato to be non-null. Empty lists give an
        /// empty HorarioAgendado and every contact flag false.
        /// </summary>
        internal Segurado CriarSegurado(long id, Guid chave)
        {
            // Builds a ';'-terminated list of the selected hours, e.g. 09:00 and 14:00 give
            // "09:00;14:00;", and "" when none are picked.
            horarioAgendado = string.Empty;
            foreach (var item in OpcoesHorario.Where(x => x.IsSelected))
            {
                // The hour is taken from Value, which equals Key for the fixed slots.
                horarioAgendado += item.Value + ";";
            }

            // Each contact flag is true when an item with that key is selected, so several
            // channels can be true at once. DataNascimento goes through ToBrasilianDateTime from
            // its dd/MM/yyyy text.
            return new Segurado()
            {
                Nome = Nome,
                CpfCnpj = CpfCnpj,
                Celular = Celular,
                CepResidencia = CepResidencia,
                CondutorPrincipalEhOutraPessoa = CondutorPrincipalEhOutraPessoa,
                DataNascimento = DataNascimento.ToBrasilianDateTime(),
                Email = Email,
                IsCnpj = IsCnpj,
                EstadoCivil = EstadoCivil?.GetChaveValor(),
                Genero = Genero?.GetChaveValor(),
                PerfilId = id,
                Chave = chave,
                IdadePrimeiraHabilitacao = IdadePrimeiraHabilitacao,
                ContatarViaEmail = OpcoesEntrarEmContato.Where(x => x.Key == "email" && x.IsSelected).Any(),
                ContatarViaLigacaoQualquerHorario = OpcoesEntrarEmContato.Where(x => x.Key == "ligacao-qualquer-horario" && x.IsSelected).Any(),
                ContatarViaSms = OpcoesEntrarEmContato.Where(x => x.Key == "sms" && x.IsSelected).Any(),
                ContatarViaWhatsApp = OpcoesEntrarEmContato.Where(x => x.Key == "whatsapp" && x.IsSelected).Any(),
                ContatarViaLigacaoHorarioAgendado = OpcoesEntrarEmContato.Where(x => x.Key == "ligacao-horario-agendado" && x.IsSelected).Any(),
                HorarioAgendado = horarioAgendado
            };
        }

        /// <summary>
        /// Disposes the selections and every option item, then sets the collections to null; the
        /// loaders and CriarSegurado would then hit null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !_disposed)
            {
                _disposed = true;
                Genero?.Dispose();
                Genero = null;
                EstadoCivil?.Dispose();
                EstadoCivil = null;
                // Each collection's items are disposed before the collection is dropped, because
                // setting it to null does not dispose them.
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
                foreach (var item in OpcoesEntrarEmContato)
                {
                    item?.Dispose();
                }
                OpcoesEntrarEmContato = null;
                foreach (var item in OpcoesHorario)
                {
                    item?.Dispose();
                }
                OpcoesHorario = null;
            }

            // The base cleanup is still called on every call, including repeat calls that skip the
            // block above.
            base.Dispose(disposing);
        }
    }
}
