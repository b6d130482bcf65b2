/*
 * Runs the final step of the auto form: on initialization it checks once whether online quoting is
 * available, then saves the collected data through the shared view model, but only if the stored
 * profile is still a draft. After saving, it either connects to the quote hub or, when offline,
 * switches this view to a "received" message. The finally block enables OK whether saving
 * succeeded or failed.
 */
using PerfilApi.Domain.Entities;
using PerfilApi.Domain.Entities.Enums;
using SeguroApp.DataStore.Interfaces;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.SucessSteps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuccessPerfilAutoStep : ContentView, IPageWithoutContent, IInitializeView, IRemoveToolbar
    {
        private readonly FormularioAutoPageViewModel _viewModel;

        public SuccessPerfilAutoStep(FormularioAutoPageViewModel viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
        }

        public async Task Initialize()
        {
            try
            {
                _viewModel.MessageStatusCotacao = "Enviando sua Cotação..";
                // The online result is read only after every save has finished.
                var online = await _viewModel.CheckCotacaoOnLine();
                _viewModel.IsBusy = true;
                _viewModel.CotacaoEmAndamento = true;

                var perfil = DependencyService.Get<IPerfilDB>().GetById(_viewModel.Id);
                // The null-conditional means a missing profile, like a non-draft one, skips all
                // saving.
                if (perfil?.Status == Status.Rascunho)
                {
                    _viewModel.IsBusy = true;
                    // Renewal data is saved only for non-new insurance, and truck data only for
                    // Caminhao.
                    if (!_viewModel.SeguroViewModel.IsSeguroNovo)
                        await _viewModel.SaveRenovacao();

                    if (_viewModel.TipoVeiculo == TipoVeiculo.Caminhao)
                        await _viewModel.SaveCaminhao();

                    await _viewModel.SaveSeguro();
                    DependencyService.Get<IEventTracker>().SendEvent("preencheu_dados_seguro");
                    await _viewModel.SaveFormasContato();
                    await _viewModel.SalvarPerfil();
                    DependencyService.Get<IEventTracker>().SendEvent("terminou_formulario");

                    // The offline branch edits labels and animations directly instead of going
                    // through the view model.
                    if (online)
                        await _viewModel.ConectarHubCotacao();
                    else
                    {
                        lblTextoPrincipal.Text =
                        $"Recebemos sua cotação!{Environment.NewLine}" +
                        $" Muito em breve te enviaremos o resultado, geralmente demora 5 minutos!";
                        animacaoAndamento.IsVisible = false;
                        animacaoCotacao.IsVisible = true;
                    }
                }
            }
            catch (Exception e)
            {
                // Any failing save stops the remaining ones, and the exception is tracked but not
                // rethrown.
                DependencyService.Get<IErrorService>().TrackError(e, "Erro Salvando o Seguro");
            }
            finally
            {
                _viewModel.IsEnabledOK = true;
            }
        }
    }
}
