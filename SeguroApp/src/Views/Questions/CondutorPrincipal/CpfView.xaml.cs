/*
 * Handles the main-driver CPF step of a form, reading and writing the CPF on the shared
 * FormularioAutoPageViewModel. Initialize sets the step's IsEnabled flag from a ValidaCPF.IsCpf
 * check on the stored CPF, focuses the entry and logs an analytics event. Validate repeats that
 * check on demand. OnFinished removes focus and logs the exit. Tapping the field refocuses it, and
 * a help modal explains why the data is requested.
 */
using PerfilApi.Domain.Validator;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SeguroApp.Services.Interfaces;
using System.Collections.Generic;

namespace SeguroApp.Views.Questions.CondutorPrincipal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CpfView : ContentView, IValidate, IInitializeView, IFinishedView
    {
        FormularioAutoPageViewModel _viewModel;
        public CpfView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            // The binding context and _viewModel are the same object, so XAML bindings and this
            // code read and write the same Cpf.
            BindingContext = _viewModel = viewModel;
        }

        public Task Initialize()
        {
            var cpf = _viewModel.CondutorPrincipalViewModel.Cpf;
            // Recomputed on every entry, so a CPF that already passes the check enables the step
            // at once, while an empty or failing one disables it.
            _viewModel.CondutorPrincipalViewModel.IsEnabled = ValidaCPF.IsCpf(cpf);
            txtCPFCNPJ.Focus();
            var insights = DependencyService.Get<IAnalyticsService>();
            insights.TrackInfo("Entrou no Campo CPF CondutorPrincipal", new Dictionary<string, string> { { "Tela", nameof(CpfView) }, { "Evento", nameof(Initialize) } });

            return Task.CompletedTask;
        }

        public bool Validate()
        {
            // Reads Cpf at call time, so edits made after Initialize are what get checked.
            return ValidaCPF.IsCpf(_viewModel.CondutorPrincipalViewModel.Cpf);
        }

        public Task OnFinished()
        {
            txtCPFCNPJ.Unfocus();
            var insights = DependencyService.Get<IAnalyticsService>();
            insights.TrackInfo("Saiu do Campo CPF CondutorPrincipal", new Dictionary<string, string> { { "Tela", nameof(CpfView) }, { "Evento", nameof(OnFinished) } });

            return Task.CompletedTask;
        }
        private void SetFocusOnTapped(object sender, EventArgs e)
        {
            // Skips Focus when the entry already has focus.
            if (!txtCPFCNPJ.IsFocused)
                txtCPFCNPJ.Focus();
        }
        /// <summary>
        /// This is an async void event handler, so an exception from PushModalAsync has no caller
        /// to reach.
        /// </summary>
        private async void OpenGenericModal(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new HelpModalPage("Porque preciso preencher esse dado e como ele será usado?",
                                                              "Esse dado é necessário para que a seguradora nos retorne com a precificação adequada as informações prestadas e para que possamos nos comunicar com você, lhe enviando os orçamentos, propostas, documentações pertinentes a suas solicitações, bem como, lhe ajudar com eventuais dúvidas."));
        }
    }
}
