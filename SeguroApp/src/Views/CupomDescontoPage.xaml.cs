/*
 * Drives a five-entry coupon screen in which each of the first four digit entries passes focus to
 * the next when its text changes. Tapping the screen or the page appearing puts focus back on the
 * first entry. Each appearance also asks the view model to check for an existing coupon. The back
 * button animates, closes the modal and then logs an analytics event.
 */
using SeguroApp.Infrastructure;
using SeguroApp.Infrastructure.Renderers;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CupomDescontoPage : ContentPage
    {
        /// <summary>
        /// Set in the constructor and also used as the BindingContext.
        /// </summary>
        private CupomDescontoViewModel _viewModel;

        public CupomDescontoPage()
        {
            InitializeComponent();
            // The view model is handed this page's Navigation, and the same instance is kept in
            // the field so OnAppearing can call it without casting BindingContext.
            BindingContext = _viewModel = new CupomDescontoViewModel(Navigation);
        }
        
        private async void Voltar_Tapped(object sender, EventArgs e)
        {
            // The press animation completes before the modal is popped, and the analytics event is
            // sent only after the pop finishes.
            await BaseAnimation.ButtonEffect(back_button);
            await Navigation.PopModalAsync();

            DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou Voltar", new Dictionary<string, string>()
            {
                { "Tela", "CupomDescontoPage" },
                { "Evento", nameof(Voltar_Tapped) }
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!txtDigito1.IsFocused)
            {
                txtDigito1.Focus();
            }

            // This runs on every appearance, not just the first, and comes after the focus
            // request.
            _viewModel.CheckCupomExistente();
        }

        private void SetFocusOnTapped(object sender, EventArgs e)
        {
            if (!txtDigito1.IsFocused)
            {
                txtDigito1.Focus();
            }
        }

        private void TxtDigito1_TextChanged(object sender, TextChangedEventArgs e)
        {
            // TextChanged fires on any edit, including deleting the digit, so focus moves forward
            // in either case.
            txtDigito2.Focus();
        }

        private void TxtDigito2_TextChanged(object sender, TextChangedEventArgs e)
        {
            txtDigito3.Focus();
        }

        private void TxtDigito3_TextChanged(object sender, TextChangedEventArgs e)
        {
            txtDigito4.Focus();
        }

        private void TxtDigito4_TextChanged(object sender, TextChangedEventArgs e)
        {
            txtDigito5.Focus();
        }
    }
}
