/*
 * Lets the user pick a vehicle kind for a quote and passes that choice to the page's view model.
 * The constructor builds the view model with this page's Navigation and makes it the binding
 * context, so the XAML bindings and the tap handlers share one instance. Each vehicle tap handler
 * follows the same order: animate the tapped Frame, log an analytics entry, send a tracker event,
 * then await GoToTipoSeguroPage with a TipoVeiculo and two flags. The back handler instead pops to
 * the navigation root.
 */
using PerfilApi.Domain.Entities.Enums;
using SeguroApp.Infrastructure;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Models;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TipoVeiculoPage : ContentPage
    {
        /// <summary>
        /// Kept as a field so the tap handlers call GoToTipoSeguroPage on the same instance that
        /// serves as BindingContext.
        /// </summary>
        private TipoVeiculoPageViewModel tipoVeiculoPageViewModel;

        public TipoVeiculoPage()
        {
            InitializeComponent();
            // With the navigation bar hidden, Voltar_Tapped on closeButton is the page's own way
            // back.
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = tipoVeiculoPageViewModel = new TipoVeiculoPageViewModel(this.Navigation);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private async void Voltar_Tapped(object sender, EventArgs e)
        {
            await BaseAnimation.ButtonEffect(closeButton);
            // Pops every page above the root, not just this one, and the analytics entry is sent
            // only after the pop has finished.
            await this.Navigation.PopToRootAsync();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou Voltar", new Dictionary<string, string>()
            {
                {"Tela","TipoVeiculoPage" },
                {"Evento","Voltar_Tapped" }
            });            
        }

        private async void Uber_Tapped(object sender, EventArgs e)
        {
            // The cast requires the handler to be wired to a Frame; any other sender type throws
            // InvalidCastException inside this async void handler.
            await BaseAnimation.ButtonEffect((Frame)sender);
            DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou em Uber", new Dictionary<string, string>()
            {
                {"Tela","TipoVeiculoPageViewModel" },
                {"Evento","Uber_Tapped" }
            });

            DependencyService.Get<IEventTracker>().SendEvent("escolheu_cotacao_uber");

            // Uber and Taxi both go on as TipoVeiculo.Carro and differ only in the flags: Uber
            // passes (false, true), Taxi passes (true, false), and plain Carro passes (false,
            // false).
            await tipoVeiculoPageViewModel.GoToTipoSeguroPage(TipoVeiculo.Carro, false, true);
        }

        private async void Taxi_Tapped(object sender, EventArgs e)
        {
            await BaseAnimation.ButtonEffect((Frame)sender);
            DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou em Taxi", new Dictionary<string, string>()
            {
                {"Tela","TipoVeiculoPageViewModel" },
                {"Evento","Taxi_Tapped" }
            });

            DependencyService.Get<IEventTracker>().SendEvent("escolheu_cotacao_taxi");
            // The mirror of Uber_Tapped: the first flag is set and the second is cleared.
            await tipoVeiculoPageViewModel.GoToTipoSeguroPage(TipoVeiculo.Carro, true, false);
        }

        private async void Carro_Tapped(object sender, EventArgs e)
        {
            await BaseAnimation.ButtonEffect((Frame)sender);
            DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou em Carro", new Dictionary<string, string>()
            {
                {"Tela","TipoVeiculoPageViewModel" },
                {"Evento","GoToTipoSeguroPage" }
            });

            DependencyService.Get<IEventTracker>().SendEvent("escolheu_cotacao_carro");
            await tipoVeiculoPageViewModel.GoToTipoSeguroPage(TipoVeiculo.Carro, false, false);
        }

        private async void Moto_Tapped(object sender, EventArgs e)
        {
            await BaseAnimation.ButtonEffect((Frame)sender);
            DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou em Moto", new Dictionary<string, string>()
            {
                {"Tela","TipoVeiculoPageViewModel" },
                {"Evento","Moto_Tapped" }
            });

            DependencyService.Get<IEventTracker>().SendEvent("escolheu_cotacao_moto");
            await tipoVeiculoPageViewModel.GoToTipoSeguroPage(TipoVeiculo.Moto, false, false);
        }

        private async void Caminhao_Tapped(object sender, EventArgs e)
        {
            await BaseAnimation.ButtonEffect((Frame)sender);
            DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou em Caminhão", new Dictionary<string, string>()
            {
                {"Tela","TipoVeiculoPageViewModel" },
                {"Evento","Caminhao_Tapped" }
            });

            DependencyService.Get<IEventTracker>().SendEvent("escolheu_cotacao_caminhao");
            // Moto and Caminhao pass their own TipoVeiculo with both flags false.
            await tipoVeiculoPageViewModel.GoToTipoSeguroPage(TipoVeiculo.Caminhao, false, false);
        }
    }
}
