/*
 * Collects the description step of an attendance request: it binds the given AtendimentoViewModel,
 * sets IsEnabled from DescricaoAtendimento and logs an analytics event on each appearance, then
 * logs again and pushes NomeAtendimento with the same model when Próximo is tapped.
 */
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Pages;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Pages.Atendimento
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DescricaoAtendimento : ContentPage
    {
        private AtendimentoViewModel _viewModel;

        public DescricaoAtendimento(AtendimentoViewModel viewModel)
        {
            InitializeComponent();
            this.BindingContext = _viewModel = viewModel;
            this.txtDescricao.Completed += TxtDescricao_Completed;
        }

        private void TxtDescricao_Completed(object sender, EventArgs e)
        {
            // Only on iOS, focus is handed back to the entry after Completed;
            // BeginInvokeOnMainThread queues the call so it runs after the current event has
            // finished rather than inside the handler.
            if (Device.RuntimePlatform == "iOS")
            {
                Device.BeginInvokeOnMainThread(() => {
                    this.txtDescricao.Focus();

                });
            }
        }

        protected override void OnAppearing()
        {
            this._viewModel.IsEnabled = !string.IsNullOrEmpty(_viewModel.DescricaoAtendimento);
            // The analytics service is resolved through DependencyService on every appearance, so
            // an IAnalyticsService registration is needed before this page is shown.
            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou o Campo Descrição Atendimento", new Dictionary<string, string>() {
                { "Tela", "TipoDocumentoView" }, { "Evento", "LoadAsync" }
            });
            base.OnAppearing();

            if (Device.RuntimePlatform == "iOS")
            {
                Device.BeginInvokeOnMainThread(() => {
                    this.txtDescricao.Focus();

                });
            }
        }

        private async void Button_Proximo_Clicked(object sender, EventArgs e)
        {
            DependencyService.Get<IAnalyticsService>().TrackInfo("Saiu da tela Descição do Atendimento", new Dictionary<string, string>() {
                { "Tela", "DescricaoAtendimento" }, { "Evento", "Button_Proximo_Clicked" }
            });
            await Navigation.PushAsync(new NomeAtendimento(_viewModel));
        }
    }
}
