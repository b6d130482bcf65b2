/*
 * Hosts the main driver's birth-date question in the shared auto form. Initialize and OnFinished
 * mark the step's entry and exit: the first sets the driver view model's IsEnabled from the stored
 * date and focuses the entry, and the second removes focus. Each logs an analytics event tagged
 * with the screen and event names, and a help button opens a modal explaining why the data is
 * requested.
 */
using PerfilApi.Domain.Validator;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.CondutorPrincipal {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DataNascimentoCondutorView : ContentView, IInitializeView, IFinishedView {

        private readonly FormularioAutoPageViewModel _viewModel;

        public DataNascimentoCondutorView(FormularioAutoPageViewModel viewModel) {
            InitializeComponent();
            // Uses the same instance as both the field and the binding context, so XAML bindings
            // and code work on one shared form state.
            BindingContext = _viewModel = viewModel;
        }

        public Task Initialize() {
            var data = _viewModel.CondutorPrincipalViewModel.DataNascimento;
            // IsEnabled is recomputed on entry, so a date kept from an earlier visit counts at
            // once, as judged by ValidaData.IsDate.
            _viewModel.CondutorPrincipalViewModel.IsEnabled = ValidaData.IsDate(data);

            txtDataNascimento.Focus();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Entrou do Campo DataNascimento CondutorPrincipal",
                new Dictionary<string, string> {
                    { "Tela", "DataNascimentoView" },
                    { "Evento", nameof(Initialize) }
                });

            // Nothing here is asynchronous, so a completed task is returned to satisfy the
            // interface.
            return Task.CompletedTask;
        }

        public Task OnFinished() {
            txtDataNascimento.Unfocus();
            DependencyService.Get<IAnalyticsService>().TrackInfo("Saiu do Campo DataNascimento CondutorPrincipal",
                new Dictionary<string, string> {
                    { "Tela", "DataNascimentoView" },
                    { "Evento", nameof(OnFinished) }
                });

            return Task.CompletedTask;
        }

        async void OpenGenericModal(object sender, EventArgs e) {
            await Navigation.PushModalAsync(new HelpModalPage(
                "Porque preciso preencher esse dado e como ele será usado?",
                "Esse dado é necessário para que a seguradora nos retorne com a precificação adequada as informações prestadas e para que possamos nos comunicar com você, lhe enviando os orçamentos, propostas, documentações pertinentes a suas solicitações, bem como, lhe ajudar com eventuais dúvidas."));
        }
    }
}
