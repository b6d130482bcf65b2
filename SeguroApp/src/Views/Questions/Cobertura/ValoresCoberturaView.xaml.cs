/*
 * Shows coverage values bound to a view model supplied by the caller, and opens the coverage help
 * modal when OpenGenericModal fires.
 */
using System;
using SeguroApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Cobertura
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValoresCoberturaView : ContentView
    {
        /// <summary>
        /// This is the caller's instance, not a copy, so edits through bindings land in that view
        /// model.
        /// </summary>
        private CoberturaCustomizadaPageViewModel _viewModel;
        public ValoresCoberturaView(CoberturaCustomizadaPageViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = _viewModel = viewModel;
        }
        private async void OpenGenericModal(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new HelpCoberturaModalPage());
        }
    }
}
