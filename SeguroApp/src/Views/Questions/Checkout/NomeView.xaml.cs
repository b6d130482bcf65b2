/*
 * Hosts the entry for the name printed on the card, bound to the shared checkout view model. When
 * the step appears, Initialize lets the user continue only if the stored name passes ValidaNome,
 * then focuses the field and records an entry event. OnFinished removes focus and records the
 * exit. Each event goes to the analytics service and also, on a background task, to the view
 * model's conversion metric.
 */
using SeguroApp.Infrastructure.Renderers;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Crashes;
using SeguroApp.Infrastructure.Templates;
using SeguroApp.Services.Interfaces;
using System.Collections.Generic;
using SeguroApp.Services;
using SeguroApp.Infrastructure.Interfaces;
using PerfilApi.Domain.Validator;

namespace SeguroApp.Views.Questions.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NomeView : ContentView, IInitializeView, IFinishedView
    {
        private readonly CheckoutPageViewModel _viewModel;
        public NomeView(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public Task Initialize()
        {
            var value = _viewModel.NomeImpressoCartao;
            // Enablement comes from the value already stored, before anything is typed here, so a
            // valid name entered earlier lets the user continue at once.
            _viewModel.IsEnabled = ValidaNome.IsValid(value);
            this.txtNome.Focus();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Entrou no Campo Nome Impresso Cartão", new Dictionary<string, string>
            {
                {"Tela","NomeView" },
                {"Evento","Initialize" }
            });
            
            // The metric task is not awaited, so Initialize completes without waiting for it.
            Task.Run(() => _viewModel.SendMetricaConversao("Entrou no Campo Nome Impresso Cartão"));
            return Task.CompletedTask;
        }
        public Task OnFinished()
        {
            this.txtNome.Unfocus();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Saiu do Campo Nome Impresso Cartão", new Dictionary<string, string>
            {
                {"Tela","NomeView" },
                {"Evento","OnFinished" }
            });
            Task.Run(() => _viewModel.SendMetricaConversao("Saiu do Campo Nome Impresso Cartão"));
            return Task.CompletedTask;
        }

        private void SetFocusOnTapped(object sender, EventArgs e)
        {
            // Tapping the surrounding area moves focus to the entry, and the check skips the Focus
            // call when the entry already has it.
            if (!this.txtNome.IsFocused)
            {
                this.txtNome.Focus();
            }
        }

        private async void OpenGenericModal(object sender, EventArgs e)
        {
            // Opens a help modal that explains why the field is needed and how the data is used.
            await this.Navigation.PushModalAsync(new HelpModalPage("Porque preciso preencher esse dado e como ele será usado?", $"Esse dado é necessário para efetuar o pagamento junto a seguradora sem interferência humana. Os dados são criptografados e não solicitamos confirmações por outro meio que não seja o aplicativo ou o whatsapp oficial do Grupo Exemplo. "));
        }
    }
}
