/*
 * Collects five on/off filter choices and hands them to subscribers when the filter button is
 * pressed. Each CustomSwitch handler copies the switch's IsToggled into the matching view model
 * flag. Filtrar_Clicked then raises OnFilterTapped with all five flags and closes the modal.
 */
using Lottie.Forms;
using SeguroApp.DataStore.Interfaces;
using SeguroApp.Infrastructure;
using SeguroApp.Infrastructure.Controls;
using SeguroApp.Models;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FiltrarResultadoPage : ContentPage
    {
        /// <summary>
        /// Arguments arrive in the order boleto, credit card, debit, CartaoPorto, franquia, and
        /// this event is the only path by which the chosen filters leave the page.
        /// </summary>
        public event OnFilterTapped OnFilterTapped;

        private FiltroResultadoViewModel _viewmodel;

        public FiltrarResultadoPage( )
        {
            InitializeComponent();
            
            BindingContext = _viewmodel = new FiltroResultadoViewModel(Navigation);
           
        }

        private async void Filtrar_Clicked(object sender, EventArgs e)
        {
            // The event is raised before the pop, and with no subscriber the call is skipped but
            // the page still closes.
            this.OnFilterTapped?.Invoke(_viewmodel.BoletoIsChecked, _viewmodel.CartaoCreditoIsChecked, _viewmodel.DebitoIsChecked, _viewmodel.CartaoPortoIsChecked, _viewmodel.FranquiaIsChecked);
            await Navigation.PopModalAsync(true);
        }

        void Franquia_OnToggleChange(System.Object sender, bool e)
        {
            // The value is read from the sender rather than the bool argument, so wiring this
            // handler to anything other than a CustomSwitch would throw InvalidCastException.
            _viewmodel.FranquiaIsChecked = ((CustomSwitch)sender).IsToggled;
        }

        void CartaoPortoa_OnToggleChange(System.Object sender, bool e)
        {

            _viewmodel.CartaoPortoIsChecked = ((CustomSwitch)sender).IsToggled;
        }

        void Debito_OnToggleChange(System.Object sender, bool e)
        {
            _viewmodel.DebitoIsChecked = ((CustomSwitch)sender).IsToggled;
        }

		void CartaoCredito_OnToggleChange(System.Object sender, bool e)
        {
			_viewmodel.CartaoCreditoIsChecked = ((CustomSwitch)sender).IsToggled;
		}

        void Boleto_OnToggleChange(System.Object sender, bool e)
        {

            _viewmodel.BoletoIsChecked = ((CustomSwitch)sender).IsToggled;
        }
    }
}
