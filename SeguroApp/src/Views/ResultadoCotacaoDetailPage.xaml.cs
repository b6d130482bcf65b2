/*
 * Shows the details of one insurance quote (Cotacao) through a view model built from it and
 * handles the page's taps. The buy button passes the quote bound to it to a checkout navigation
 * service resolved from DependencyService. The customize button sends two analytics events without
 * waiting for them, then opens a modal keyed by the quote's profile id and parsed Chave. Each help
 * button opens the same help modal with a title and a dictionary of heading-to-text entries. All
 * navigation uses this page's Navigation, which the view model also receives in the constructor.
 */
using System;
using PerfilApi.Domain.Model;
using SeguroApp.Models;
using SeguroApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using SeguroApp.Views.Formularios;
using System.Collections.Generic;
using System.Threading.Tasks;
using SeguroApp.Services.Interfaces;

namespace SeguroApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResultadoCotacaoDetailPage : ContentPage
    {
        /// <summary>
        /// The view model set as BindingContext; the customize handler reads the current quote from
        /// its Cotacao property.
        /// </summary>
        private ResultadoCotacaoDetailPageViewModel _viewmodel;
        public ResultadoCotacaoDetailPage(Cotacao cotacao)
        {
            // InitializeComponent must run first so the XAML elements exist before the binding
            // context is attached to them.
            InitializeComponent();

            // The same instance is both the binding source and the field, so the handlers see the
            // same quote the XAML displays.
            BindingContext = _viewmodel = new ResultadoCotacaoDetailPageViewModel(Navigation, cotacao);
        }

        private async void Comprar_Clicked(object sender, EventArgs e)
        {
            // The quote comes from the tapped button's own BindingContext, not from the view
            // model, so it is whatever object the XAML binds to that button.
            Cotacao cotacao = ((Button)sender).BindingContext as Cotacao;
            // Any other binding context, or none, makes the tap do nothing.
            if (cotacao == null) return;

            // The checkout service is looked up again on every tap rather than cached; it gets
            // this page's Navigation so it can push its own pages.
            var compraNavigation = DependencyService.Get<SeguroApp.Infrastructure.Interfaces.Navigation.ICompraNavigation>();
            await compraNavigation.InicializarCheckout(Navigation, cotacao);
        }

        private Color SetColor()
        {
            if (_viewmodel.Cotacao.Seguradora.ToUpper().Contains("AZUL"))
                return Color.FromHex("#004994");

            if (_viewmodel.Cotacao.Seguradora.ToUpper().Contains("ALIRO"))
                return Color.FromHex("#0ab39c");

            return SeguroApp.Infrastructure.AppSettings.GreenPrimaryColor;
        }

        private async void WhatsApp_Tapped(object sender, EventArgs e)
        {
            // Hands a fixed support address, with a prefilled message in its text parameter, to
            // the platform launcher; the result and any failure to open are not handled here.
            await Launcher.OpenAsync(new Uri("https://suporte.example/api/GetWhatsApp?code=<FUNCTION_KEY>&texto=Olá, Gostaria de tirar dúvidas sobre o meu seguro:"));
        }

        private async void Customizar_Clicked(object sender, EventArgs e)
        {
            // Fire-and-forget: the discarded task is not awaited, so navigation does not wait for
            // analytics. An exception inside it, including a FormatException from Guid.Parse,
            // stays in that task.
            _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().SendTag("Clicou em Customizar", _viewmodel.Cotacao.PerfilId, Guid.Parse(_viewmodel.Cotacao.Chave)));
            // Runs in parallel with the tag above, so the two events can arrive in either order;
            // the timestamp is local time taken when the task runs.
            _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().TrackMetricaConversao(new MetricaConversao("Clicou em Customizar", Guid.Parse(_viewmodel.Cotacao.Chave), DateTime.Now)));
            // This Guid.Parse runs on the calling thread, so a Chave that is not a valid GUID
            // throws here and the modal is not opened, even though the analytics tasks were
            // already started.
            await Navigation.PushModalAsync(new CustomizarCoberturaPage(_viewmodel.Cotacao.PerfilId, Guid.Parse(_viewmodel.Cotacao.Chave)));
        }

        private async void HelpTipoSeguro_clicked(object sender, EventArgs e)
        {
            // The collection initializer calls Add, so a repeated key throws ArgumentException
            // when the dictionary is built. Each key is the bold heading and each value is its
            // explanation.
            Dictionary<string, string> cardapio = new Dictionary<string, string>
            {
                {"Compreensiva: ", "O seguro com essa cobertura indeniza, colisão, incêndio, roubo/furto e danos da natureza (enchentes, vendavais, queda de árvore)."},
                {"Roubo/Furto: ", "Essa cobertura indenizará apenas eventos de roubo e/ou furto."},
                {"Colisão perda total: ", "Essa cobertura indenizará somente quando o veículo na colisão der perda total garantindo o valor total contratado do veículo de volta."},
                {"Responsabilidade Civil (RCF-V) - Terceiros: ", "O seguro de responsabilidade civil (RCF-V) protege o segurado contra qualquer dano que ele possa causar a algum terceiro te ajuda se você bater no carro dos outros."},
            };

            // Opened modally, so the help page must close itself with a modal pop to return here.
            await Navigation.PushModalAsync(new HelpCoberturaModalPage("Tipo do Seguro", cardapio));
        }

        private async void HelpAssistencia_clicked(object sender, EventArgs e)
        {
            // The empty-string key holds an introductory paragraph without a heading; because keys
            // must be unique, each dictionary can hold only one such entry.
            var cardapio = new Dictionary<string, string>
            {
                {"", "Além das coberturas básicas, você pode contratar coberturas adicionais ao seguro do seu automóvel. Para cada uma delas, é cobrado um prêmio adicional, ou seja, um pagamento um pouco maior, e definido um limite máximo de indenização e de utilizações."},
                {"Assistência 24h: ", "Cada seguradora possui uma variedade distinta de serviços gratuitos. Os mais comuns são o socorro mecânico, reboque em caso de acidente, despachante, chaveiro, eletricista e diversos outros. Aqui você pode contratar assistência de guincho por exemplo limitada a 300km, 500km e até sem limite de KM no território Brasileiro."},
                {"Blindagem: ", "No caso de veículo blindado, você sempre precisará informar, mas pode optar em contratar ou não a cobertura também para a blindagem do veículo. "},
                {"Kit gás: ", "Da mesma forma que a blindagem, sempre que o veículo possuir o kit gás, é necessário informar. Optando em contratar essa cobertura estará protegido contra os danos causados ao equipamento de kit gás, decorrentes de eventos causados por colisão, incêndio e roubo."},
            };

            await Navigation.PushModalAsync(new HelpCoberturaModalPage("Coberturas e serviços adicionais do Seguro Auto", cardapio));
        }

        private async void HelpFranquia_clicked(object sender, EventArgs e)
        {
            // Same layout as the assistance help: an untitled intro under the empty key, then one
            // entry per deductible type.
            var cardapio = new Dictionary<string, string>
            {
                {"", "A franquia de seguro é o valor que o segurado deve pagar em caso de sinistro para acionar o seguro (exceto os serviços que são considerados gratúitos pela seguradora). O valor da franquia sempre estará discriminado em sua apólice."},
                {"Normal/Básica/Obrigatória:  ", "Neste tipo de franquia, o segurado deve contribuir financeiramente nos prejuízos que são indenizáveis de acordo com a apólice e é o tipo mais comum. "},
                {"Reduzida: ", "Quem opta pela franquia reduzida paga 50% do valor da versão básica. No entanto, por conta da redução da franquia, o valor do seguro é um pouco mais alto."},
                {"Majorada: ", "Esse tipo de franquia já não é tão comum, mas é possível de ser contratada. Esse modelo de franquia, a majorada, tem um valor acima da franquia normal, o que impacta em um valor de seguro mais baixo."},
            };

            // Only the title and entries differ between the help handlers; all of them open
            // HelpCoberturaModalPage the same way.
            await Navigation.PushModalAsync(new HelpCoberturaModalPage("Franquia – O que é?", cardapio));
        }

        private async void CarroReserva_clicked(object sender, EventArgs e)
        {
            // A single untitled entry, so the modal shows just one paragraph under the title.
            var cardapio = new Dictionary<string, string>
            {
                {"", "Ao sofrer um acidente com conserto maior que o valor da franquia, ou em casos de roubo ou furto, você pode acionar o carro reserva, com aluguel pago pela seguradora pelo período estipulado na apólice, geralmente 7,15 ou 30 dias."}
            };

            await Navigation.PushModalAsync(new HelpCoberturaModalPage("Carro reserva", cardapio));
        }

        private async void Vidros_clicked(object sender, EventArgs e)
        {
            // Here the single entry has a heading, unlike the other one-entry dictionaries that
            // use the empty key.
            var cardapio = new Dictionary<string, string>
            {
                { "Danos a vidros, lanternas, faróis e retrovisores: ", "Relacionado ao reparo ou reposição de para-brisa, vidros laterais e traseiros, além de retrovisores, faróis e lanternas. Conta com proteção em casos de quebra, trinca, ou demais danos. A diferença da cobertura para vidros para a proteção já abrangida pela cobertura básica é a ausência do pagamento de franquia para o primeiro caso."}
            };

            await Navigation.PushModalAsync(new HelpCoberturaModalPage("Vidros", cardapio));
        }

        private async void Cobertura_clicked(object sender, EventArgs e)
        {
            // The example text inside this value is content shown to the user and is not parsed by
            // the code.
            var cardapio = new Dictionary<string, string>
            {
                {"", "Geralmente nesse campo vem resumido um pouco o tipo de seguro e o percentual de cobertura referente a tabela fipe. Ex. 'Colisão, Incêndio,Roubo/Furto e 100,00% da Tabela FIPE.', isso quer dizer que é um seguro compreensivo que em caso de perda total por incêndio, roubo ou furto etc.. cobre o segurado 100% da tabela Fipe, sendo o segurado responsável por somente pagar a franquia. "}
            };

            await Navigation.PushModalAsync(new HelpCoberturaModalPage("Cobertura", cardapio));
        }

        private async void DanosCorporais_clicked(object sender, EventArgs e)
        {
            // The one-paragraph help handlers that follow differ only in title and text.
            var cardapio = new Dictionary<string, string>
            {
                {"", "Essa cobertura paga despesas médicas quando necessário, ou ainda indeniza em casos de morte ou invalidez do terceiro envolvido em um acidente ocasionado por sua responsabilidade."}
            };

            await Navigation.PushModalAsync(new HelpCoberturaModalPage("Danos Corporais", cardapio));
        }

        private async void DanosMateriais_clicked(object sender, EventArgs e)
        {
            var cardapio = new Dictionary<string, string>
            {
                {"", "Se você causar um acidente, como por exemplo bater na traseira de um veículo parado, o seguro cobre as despesas necessárias para consertar o carro do terceiro envolvido no sinistro. O mesmo acontece para objetos materiais de terceiros: se o motorista colidir com o portão de uma casa, o RCF-V vai cobrir as despesas do portão."}
            };

            await Navigation.PushModalAsync(new HelpCoberturaModalPage("Danos Materiais", cardapio));
        }

        private async void DanosMorais_clicked(object sender, EventArgs e)
        {
            var cardapio = new Dictionary<string, string>
            {
                {"", "Caso o terceiro envolvido no acidente sofra algum dano moral e solicite uma indenização por isso, essa cobertura vai arcar com o valor da indenização que deverá ser paga a essa pessoa."}
            };

            await Navigation.PushModalAsync(new HelpCoberturaModalPage("Danos Morais", cardapio));
        }

        private async void AcidentesPessoaisPassageiros_clicked(object sender, EventArgs e)
        {
            var cardapio = new Dictionary<string, string>
            {
                {"", "Indeniza em caso de morte ou invalidez todos os passageiros, incluindo o motorista, que estiverem dentro do veículo segurado durante o acidente."}
            };

            // As with the other help handlers, no guard stops repeated taps from stacking several
            // copies of the modal.
            await Navigation.PushModalAsync(new HelpCoberturaModalPage("Acidentes Pessoais de Passageiros (APP)", cardapio));
        }
    }
}
