/*
 * Builds the view model from the profile id and key, binds it to the page, and copies the Franquia
 * switch state into that same view model whenever it toggles.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SeguroApp.Infrastructure.Controls;
using SeguroApp.ViewModels;

namespace SeguroApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CoberturaCustomizadaPage : ContentPage
    {
        CoberturaCustomizadaPageViewModel _viewmodel;

        public CoberturaCustomizadaPage(long perfilId, Guid chave)
        {
            InitializeComponent();

            BindingContext = _viewmodel = new CoberturaCustomizadaPageViewModel(Navigation,
                perfilId, chave);
        }

        private void Franquia_OnToggleChange(object sender, bool e)
        {
            // Reads IsToggled from the sender instead of using e, so it throws if another control
            // type is wired to this handler.
            _viewmodel.FranquiaIsChecked = ((CustomSwitch)sender).IsToggled;
        }
    }
}
