/*
 * Backs a support request form. The text fields and the chosen request type feed
 * EnviarAtendimento, which builds an Atendimento, attaches the stored profiles and hands it to the
 * support service resolved through DependencyService. GetAtendimentos fills the selectable request
 * types, and the back command closes the modal page. Each text setter recomputes IsEnabled from
 * its own field only.
 */
using PerfilApi.Domain.Model;
using SeguroApp.DataStore.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SeguroApp.ViewModels.Pages
{
    public class AtendimentoViewModel : BaseViewModel
    {
        /// <summary>
        /// IsEnabled reflects only the field edited last. For example, typing a name and then
        /// clearing the phone sets it to false even though the name is still filled.
        /// </summary>
        public string CpfCnpj {
            get => cpfCnpj; set
            {
                SetProperty(ref cpfCnpj, value);
                IsEnabled = !string.IsNullOrEmpty(cpfCnpj);
            } }

        public string Celular
        {
            get => celular; set
            {
                SetProperty(ref celular, value);
                IsEnabled = !string.IsNullOrEmpty(celular);
            }
        }

        public string DescricaoAtendimento
        {
            get => descricao; set
            {
                SetProperty(ref descricao, value);
                IsEnabled = !string.IsNullOrEmpty(descricao);
            }
        }

        public string Nome {
            get => nome; set
            {
                SetProperty(ref nome, value);
                IsEnabled = !string.IsNullOrEmpty(nome);
            } }

        public ObservableCollection<ChaveValorViewModel> OpcoesAtendimento { get; set; }

        public ICommand VoltarCommand { get; set; }

        /// <summary>
        /// Stays null until the user picks an option; a request sent in that state carries a null
        /// type.
        /// </summary>
        ChaveValorViewModel tipoAtendimento;

        string cpfCnpj;
        string celular;
        string descricao;
        string nome;

        /// <summary>
        /// The navigation passed in goes to the inherited Navigation property, which GoToMainPage
        /// uses to pop the modal page. The option list starts empty until GetAtendimentos runs.
        /// </summary>
        public AtendimentoViewModel(INavigation navigation)
        {
            Navigation = navigation;

            VoltarCommand = new Command(async () => await GoToMainPage());

            OpcoesAtendimento = new ObservableCollection<ChaveValorViewModel>();
        }

        internal async Task GoToMainPage()
        {
            await Navigation.PopModalAsync();
        }

        public ChaveValorViewModel TipoAtendimento
        {
            get => tipoAtendimento; set
            {
                SetProperty(ref tipoAtendimento, value);
            }
        }

        /// <summary>
        /// Clears before adding, so repeated calls leave exactly seven options instead of appending
        /// duplicates. Key is the code sent with the request, Value is the label shown, and all
        /// seven share the same KeyId.
        /// </summary>
        internal void GetAtendimentos()
        {
            OpcoesAtendimento.Clear();
            OpcoesAtendimento.Add(new ChaveValorViewModel(new ChaveValor() { Key = "Endosso", Value = "Alterar meu Seguro (Endosso)", KeyId = "TiposAtendimento" }));
            OpcoesAtendimento.Add(new ChaveValorViewModel(new ChaveValor() { Key = "SegundaVia", Value = "2ª via de apólice ou cartão do usuário", KeyId = "TiposAtendimento" }));
            OpcoesAtendimento.Add(new ChaveValorViewModel(new ChaveValor() { Key = "Pagamento", Value = "Verificar status de pagamento, boletos e informações financeiras", KeyId = "TiposAtendimento" }));
            OpcoesAtendimento.Add(new ChaveValorViewModel(new ChaveValor() { Key = "Cotação", Value = "Dúvidas sobre cotações, valor do seguro", KeyId = "TiposAtendimento" }));
            OpcoesAtendimento.Add(new ChaveValorViewModel(new ChaveValor() { Key = "Sinistro", Value = "Abrir chamado para sinistro", KeyId = "TiposAtendimento" }));
            OpcoesAtendimento.Add(new ChaveValorViewModel(new ChaveValor() { Key = "Bugs", Value = "Reportar problemas no aplicativo", KeyId = "TiposAtendimento" }));
            OpcoesAtendimento.Add(new ChaveValorViewModel(new ChaveValor() { Key = "Outros", Value = "Outras opções", KeyId = "TiposAtendimento" }));
        }

        /// <summary>
        /// Sends the request. Failures are logged and rethrown, so the caller does not report success.
        /// </summary>
        internal async Task EnviarAtendimento()
        {
            // Declared outside the try so the catch block can log it; if building it throws, the
            // logged JSON is the serialization of null.
            Atendimento atendimento = null;

            try
            {
                 // UltimosPerfis is read from the global profile data store, so the request
                 // carries whatever profiles are stored there at send time.
                 atendimento = new Atendimento()
                {
                    Celular = Celular,
                    CpfCnpj = CpfCnpj,
                    Descricao = DescricaoAtendimento,
                    Nome = Nome,
                    TipoAtendimento = TipoAtendimento?.GetChaveValor(),
                    UltimosPerfis = DependencyService.Get<IDataStore<PerfilChave>>(DependencyFetchTarget.GlobalInstance).GetItems()
                };
                var atendimentoService = DependencyService.Get<Services.Interfaces.IAtendimentoService>(DependencyFetchTarget.GlobalInstance);
                await atendimentoService.GerarNovoAtendimento(atendimento);
            }
            catch (Exception e)
            {
                // Two entries are tracked, first the exception with a message and then the request
                // as JSON, before the bare throw rethrows the original exception with its stack
                // trace intact.
                DependencyService.Get<Services.Interfaces.IErrorService>(DependencyFetchTarget.GlobalInstance).TrackError(e, "Erro abrindo um novo atendimento ");
                DependencyService.Get<Services.Interfaces.IErrorService>(DependencyFetchTarget.GlobalInstance).TrackError(Newtonsoft.Json.JsonConvert.SerializeObject(atendimento));
                throw;
            }
        }        
    }
}
