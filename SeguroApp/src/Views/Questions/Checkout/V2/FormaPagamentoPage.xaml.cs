/*
 * Lets the user pick a payment option from a list loaded through a CheckoutPageViewModel, then
 * opens a page for that option. The page creates one view model, binds it and hands that same
 * instance to whichever follow-up page opens, so quote and choice carry forward. Appearing
 * requests the options and sends tracking; tapping an option marks it and sends tracking; the
 * button routes on the chosen key.
 */
using PerfilApi.Domain.Model;
using SeguroApp.DataStore.Interfaces;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Models;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Checkout.V2
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class FormaPagamentoPage : ContentPage
    {
        private CheckoutPageViewModel _viewModel;
        public FormaPagamentoPage(Cotacao cotacao, TesteAB versionA)
        {
            InitializeComponent();
            this.BindingContext = _viewModel = new CheckoutPageViewModel(Navigation, cotacao, DependencyService.Get<IPerfilDB>(), versionA);
        }

        protected override async void OnAppearing()
        {
            // Computed before options load, so a FormaPagamento already set, as when navigating
            // back here, is reflected at once.
            _viewModel.IsEnabled = (_viewModel.FormaPagamento != null);
            await  _viewModel.GetOpcoesFormaPagamento();
            // Tracking runs fire-and-forget on the thread pool, so it never delays the page; a
            // failure, such as Guid.Parse rejecting Chave, stays inside the discarded task.
            _ = Task.Run(() =>  _viewModel.SendMetricaConversao("Entrou na Tela Formas de Pagamento"));
            _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().SendTag("Entrou em Dados Pagamento", _viewModel.Cotacao.PerfilId, Guid.Parse(_viewModel.Cotacao.Chave)));

            base.OnAppearing();
        }


        private void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // ToList forces the lazy Select to run, clearing every option's IsSelected before the
            // new one is marked.
            _viewModel.OpcoesFormaPagamento.Select(c => { c.IsSelected = false; return c; }).ToList();
            var opcao = (ChaveValorViewModel)e.CurrentSelection.FirstOrDefault();
            if(opcao != null)
            {
                opcao.IsSelected = true;
            }
            // opcao is null when the selection is cleared, so the metric text and the event
            // property carry a null value.
            _ = Task.Run(() => _viewModel.SendMetricaConversao($"Selecionou Forma de Pagamento {opcao?.Value}"));
            var propriedades = new Dictionary<string, string> { { "FormaPagamento", opcao?.Value } };
            DependencyService.Get<IEventTracker>().SendEvent("preencheu_dados_pagamento_checkout", propriedades);
            _viewModel.IsEnabled = (_viewModel.FormaPagamento != null);
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // Keys "1" and "4" both open the card page; any other key, or no FormaPagamento,
            // leaves the user here.
            if (_viewModel.FormaPagamento?.Key == "1")
            {
                await Navigation.PushAsync(new PagamentoCartaoPage(_viewModel));
            }
            else if (_viewModel.FormaPagamento?.Key == "2")
            {
                await Navigation.PushAsync(new PagamentoBoletoPage(_viewModel));
            }
            else if (_viewModel.FormaPagamento?.Key == "3")
            {
                await Navigation.PushAsync(new BancoDebitoEmContaPage(_viewModel));
            }
            else if (_viewModel.FormaPagamento?.Key == "4")
            {
                await Navigation.PushAsync(new PagamentoCartaoPage(_viewModel));
            }
        }
    }

}
