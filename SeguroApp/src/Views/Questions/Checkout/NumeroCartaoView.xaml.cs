/*
 * Hosts the card number entry of checkout, bound to the shared checkout view model. Initialize
 * lets the user continue only when the stored card number passes ValidaNumeroCartao, then focuses
 * the entry txtNome and logs an entry event. OnFinished unfocuses the entry and logs the exit.
 * Each event is tracked through the analytics service obtained from DependencyService and is also
 * sent as a conversion metric on a background task.
 */
using Microsoft.AppCenter.Crashes;
using PerfilApi.Domain.Validator;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Infrastructure.Renderers;
using SeguroApp.Services;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NumeroCartaoView : ContentView, IInitializeView, IFinishedView
    {
        private readonly CheckoutPageViewModel _viewModel;
        public NumeroCartaoView(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public Task Initialize()
        {
            var value = _viewModel.NumeroCartao;
            // The enabled state comes from the number already stored, so returning to this step
            // with a valid number lets the user continue without retyping it.
            _viewModel.IsEnabled = ValidaNumeroCartao.IsValid(value);
            this.txtNome.Focus();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Entrou no Número do Cartão", new Dictionary<string, string>
            {
                {"Tela","NumeroCartaoView" },
                {"Evento","Initialize" }
            });

            Task.Run(() => _viewModel.SendMetricaConversao("Entrou no Número do Cartão"));
            return Task.CompletedTask;
        }
        public Task OnFinished()
        {
            this.txtNome.Unfocus();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Saiu do Campo Número do Cartão", new Dictionary<string, string>
            {
                {"Tela","NumeroCartaoView" },
                {"Evento","OnFinished" }
            });
            // Queued without awaiting, so OnFinished returns a completed task at once.
            Task.Run(() => _viewModel.SendMetricaConversao("Saiu do Campo Número do Cartão"));
            return Task.CompletedTask;
        }

        private void SetFocusOnTapped(object sender, EventArgs e)
        {
            // Focus is requested only when the entry lacks it.
            if (!this.txtNome.IsFocused)
            {
                this.txtNome.Focus();
            }
        }

        private async void OpenGenericModal(object sender, EventArgs e)
        {
            // The help modal is pushed onto this view's navigation stack and awaited.
            await this.Navigation.PushModalAsync(new HelpModalPage("Porque preciso preencher esse dado e como ele será usado?", $"Esse dado é necessário para efetuar o pagamento junto a seguradora sem interferência humana. Os dados são criptografados e não solicitamos confirmações por outro meio que não seja o aplicativo ou o whatsapp oficial do Grupo Exemplo. "));
        }
    }
}
