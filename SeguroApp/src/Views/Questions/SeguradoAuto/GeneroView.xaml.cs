/*
 * Shows the insured person's gender question in the auto form and binds it to the shared form view
 * model. LoadAsync fetches the gender options and logs the load. A tap marks the tapped option as
 * the only selected one, records analytics and tracking events, then always moves the form to its
 * next step. A help button opens a modal explaining why the data is needed.
 */
using System;
using System.Linq;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.SeguradoAuto
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GeneroView : ContentView, ILoadDataAsync
    {
        private readonly FormularioAutoPageViewModel _viewModel;

        public GeneroView(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();

            // The same view model instance serves as the binding source and backs every handler
            // below.
            BindingContext = _viewModel = viewModel;
        }

        public async System.Threading.Tasks.Task LoadAsync()
        {
            await _viewModel.SeguradoViewModel.GetOpcoesGenero();

            DependencyService.Get<Services.Interfaces.IAnalyticsService>().TrackInfo("Carregou as Opções do Campo Genero Segurado", new System.Collections.Generic.Dictionary<string, string>
            {
                { "Tela", "GeneroView" },
                { "Evento", "LoadAsync" }
            });
        }

        async void ItemsListView_ItemTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            // The handler does nothing while Genero is null or while a previous tap is still being
            // handled.
            if (_viewModel.SeguradoViewModel.Genero == null || _viewModel.SeguradoViewModel.IsBusy) return;

            try
            {
                _viewModel.SeguradoViewModel.IsBusy = true;

                // ToList forces the lazy Select to run, so every option gets its IsSelected
                // cleared before the tapped one is set.
                _viewModel.SeguradoViewModel.OpcoesGenero.Select(c =>
                {
                    c.IsSelected = false;
                    return c;
                }).ToList();

                // A tapped item that is not a ChaveValorViewModel throws here, and the catch below
                // logs it.
                var genero = (ChaveValorViewModel)e.Item;

                if (genero != null)
                    genero.IsSelected = true;

                DependencyService.Get<Services.Interfaces.IAnalyticsService>().TrackInfo("Selecionou o Genero Segurado", new System.Collections.Generic.Dictionary<string, string>
                {
                    { "Tela", "GeneroView" },
                    { "Evento", "ItemsListView_ItemTapped" },
                    { "OpcaoEscolhida", $"{genero?.Key}-{genero?.Value}-{genero?.Descricao}" }
                });

                // The event parameter is keyed by the current Genero Key, so a null Key makes this
                // initializer throw into the catch.
                System.Collections.Generic.IDictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>
                {
                    { _viewModel?.SeguradoViewModel?.Genero?.Key, _viewModel?.SeguradoViewModel?.Genero?.Value }
                };

                DependencyService.Get<IEventTracker>().SendEvent("escolheu_genero_segurado", parameters);
            }
            catch (Exception ex)
            {
                DependencyService.Get<Services.Interfaces.IErrorService>().TrackError(ex, "Erro Selecionando Genero");
            }
            finally
            {
                // The busy flag is cleared before NextStep, and the form advances even when an
                // error was caught.
                _viewModel.SeguradoViewModel.IsBusy = false;

                await _viewModel.NextStep();
            }
        }

        async void OpenGenericModal(System.Object sender, System.EventArgs e)
        {
            await Navigation.PushModalAsync(new HelpModalPage("Porque preciso preencher esse dado e como ele será usado?", "Esse dado é necessário para que a seguradora nos retorne com a precificação adequada as informações prestadas e para que possamos nos comunicar com você, lhe enviando os orçamentos, propostas, documentações pertinentes a suas solicitações, bem como, lhe ajudar com eventuais dúvidas."));
        }
    }
}
