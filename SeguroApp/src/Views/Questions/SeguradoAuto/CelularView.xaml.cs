/*
 * Captures the insured's mobile number as one question step. Initialize reads the number already
 * stored, logs entry to analytics, enables the step only if ValidaCelular accepts that number and
 * focuses the entry. OnFinished drops focus and logs the exit. Tapping the surrounding area
 * focuses the entry, and a help handler opens a modal that explains why the number is asked for.
 */
using PerfilApi.Domain.Validator;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.SeguradoAuto
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CelularView : ContentView, IInitializeView, IFinishedView
    {
        private readonly FormularioAutoPageViewModel _viewModel;

        public CelularView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = this._viewModel = viewModel;
        }

        public Task Initialize()
        {
            var cel = _viewModel.SeguradoViewModel.Celular;

            DependencyService.Get<IAnalyticsService>().TrackInfo("Entrou no Campo Celular Segurado", new Dictionary<string, string>()
            {
                {"Tela","CelularView" },
                {"Evento","Initialize"}
            });

            // Enablement is computed from the value present when the step is shown, so returning
            // to this step with a number already accepted by ValidaCelular leaves it enabled at
            // once.
            _viewModel.SeguradoViewModel.IsEnabled = ValidaCelular.IsCellNumberValid(cel);

            txtCelular.Focus();


            return Task.CompletedTask;
        }

        public Task OnFinished()
        {
            txtCelular.Unfocus();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Saiu do Campo Celular Segurado", new Dictionary<string, string>()
            {
                {"Tela","CelularView" },
                {"Evento","OnFinished"}
            });
            return Task.CompletedTask;
        }

        private void SetFocusOnTapped(object sender, EventArgs e)
        {
            // The guard avoids calling Focus again on an entry that already has focus.
            if (!txtCelular.IsFocused)
                txtCelular.Focus();
        }

        /// <summary>
        /// Pushes a modal page onto this view's Navigation stack with a Portuguese title and text
        /// explaining why the number is needed and how it is used.
        /// </summary>
        private async void OpenGenericModal(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new HelpModalPage("Porque preciso preencher esse dado e como ele será usado?", "Esse dado é necessário para que a seguradora nos retorne com a precificação adequada as informações prestadas e para que possamos nos comunicar com você, lhe enviando os orçamentos, propostas, documentações pertinentes a suas solicitações, bem como, lhe ajudar com eventuais dúvidas."));
        }

    }
}
