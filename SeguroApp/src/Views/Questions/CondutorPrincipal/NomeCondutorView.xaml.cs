/*
 * Code-behind for the main driver's name entry, bound to the shared form view model. The form
 * calls Initialize when this field is shown and OnFinished when it is left. Each call moves focus
 * on the entry and logs an analytics event. Initialize also sets the IsEnabled flag from the name
 * already stored. A help tap opens a modal page that explains why the name is requested.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.ViewModels.Formularios;
using SeguroApp.Views.Questions.CondutorPrincipal;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SeguroApp.Services.Interfaces;
using PerfilApi.Domain.Validator;

namespace SeguroApp.Views.Questions.CondutorPrincipal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NomeCondutorView : ContentView, IInitializeView, IFinishedView
    {
        private readonly FormularioAutoPageViewModel _viewModel;

        public NomeCondutorView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        public Task Initialize()
        {
            var text = _viewModel.CondutorPrincipalViewModel.Nome;

            // This checks the name already held in the view model, so a valid name kept from an
            // earlier visit leaves IsEnabled true without retyping. A name that fails ValidaNome
            // sets it to false.
            _viewModel.CondutorPrincipalViewModel.IsEnabled = ValidaNome.IsValid(text);

            txtNome.Focus();

            DependencyService.Get<IAnalyticsService>().TrackInfo("Entrou no Campo Nome CondutorPrincipal", new System.Collections.Generic.Dictionary<string, string>
                {
                    { "Tela", "NomeView" },
                    { "Evento", "Initialize" }
                });

            return Task.CompletedTask;
        }

        public Task OnFinished()
        {
            // Focus is released when the form moves on, so this entry no longer takes input.
            txtNome.Unfocus();

            DependencyService.Get<IAnalyticsService>().TrackInfo("Saiu do Campo Nome CondutorPrincipal", new System.Collections.Generic.Dictionary<string, string>
                {
                    { "Tela", "NomeView" },
                    { "Evento", "OnFinished" }
                });

            return Task.CompletedTask;
        }

        private void SetFocusOnTapped(object sender, EventArgs e)
        {
            // Focus is requested only when the entry is not already focused, so repeated taps
            // don't send repeated focus requests.
            if (!txtNome.IsFocused)
            {
                txtNome.Focus();
            }
        }

        private async void OpenGenericModal(object sender, EventArgs e)
        {
            // The awaited push completes once the modal page is shown, not when it is closed.
            await Navigation.PushModalAsync(new HelpModalPage("Porque preciso preencher esse dado e como ele será usado?", "Esse dado é necessário para que a seguradora nos retorne com a precificação adequada as informações prestadas e para que possamos nos comunicar com você, lhe enviando os orçamentos, propostas, documentações pertinentes a suas solicitações, bem como, lhe ajudar com eventuais dúvidas."));
        }
    }
}
