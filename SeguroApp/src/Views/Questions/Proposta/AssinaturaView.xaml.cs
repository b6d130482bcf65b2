/*
 * Hosts the proposal-signing step: a web view loads the view model's Url, and a loading indicator
 * is shown while a page is navigating and hidden once it has arrived. When the step flow asks,
 * ChangeStep reports which follow-up steps apply, based on the view model's Concordou flag.
 * Initialize and OnFinished only send analytics events for entering and leaving the screen.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using SeguroApp.Views.SucessSteps;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Proposta
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssinaturaView : ContentView, IInitializeView, IPageWithoutContent, IFinishedView, IChangeStep
    {
        readonly AssinarPropostaViewModel _viewModel;

        public AssinaturaView(AssinarPropostaViewModel viewModel)
        {
            InitializeComponent();

            // The web view address is taken straight from the constructor argument, so it is set
            // before BindingContext is assigned.
            web_view.Uri = viewModel.Url;

            BindingContext = _viewModel = viewModel;
        }

        public IDictionary<Type, bool> ChangeStep()
        {
            // The same three step types are always returned, with only their flags differing.
            var list = new Dictionary<Type, bool>();
            // If Concordou is true, only the signing success step is flagged true. Otherwise the
            // refusal-reason view and the refusal success step are both flagged true, and the
            // signing success step is flagged false.
            if (_viewModel.Concordou)
            {
                list.Add(typeof(MotivoRecusaView), false);
                list.Add(typeof(SuccessRecusarPropostaStep), false);
                list.Add(typeof(SuccessAssinarPropostaStep), true);
            }
            else
            {
                list.Add(typeof(MotivoRecusaView), true);
                list.Add(typeof(SuccessRecusarPropostaStep), true);
                list.Add(typeof(SuccessAssinarPropostaStep), false);
            }
            return list;
        }

        public Task Initialize()
        {
            DependencyService.Get<IAnalyticsService>().TrackInfo("Entrou em Assinatura de Proposta", new System.Collections.Generic.Dictionary<string, string>
            {
                {"Tela", "AssinaturaView"},{"Evento", "Initialize"}
            });
            return Task.CompletedTask;
        }

        public Task OnFinished()
        {
            DependencyService.Get<IAnalyticsService>().TrackInfo("Saiu em Assinatura de Proposta", new System.Collections.Generic.Dictionary<string, string>
            {
                {"Tela", "AssinaturaView"}, {"Evento", "OnFinished"}
            });
            return Task.CompletedTask;
        }

        private void CustomView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // Paired with the Navigating handler, this toggles the indicator on and off once for
            // each page load.
            loading.IsVisible = false;
        }

        private void CustomView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            loading.IsVisible = true;
        }
    }
}
