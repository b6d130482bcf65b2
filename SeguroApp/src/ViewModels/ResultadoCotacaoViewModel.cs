/*
 * Loads the quote results for a profile and key, shows the non-expired ones as CotacaoResultado
 * items, and enables comparison once at least two are selected. GetCotacoes fetches from the quote
 * service once, then rebuilds the list inside a loop that repeats only while the user agrees to
 * retry after an error. Chave and PerfilId must be set before GetCotacoes runs; PerfilId may be
 * filled in from the results.
 */
using PerfilApi.Domain.Model;
using Plugin.Connectivity;
using SeguroApp.Infrastructure.Extensions;
using SeguroApp.Models;
using SeguroApp.Services.Interfaces;
using SeguroApp.Views;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SeguroApp.ViewModels
{
    public class ResultadoCotacaoViewModel : BaseViewModel
    {
        public ICommand VoltarCommand { get; set; }

        /// <summary>
        /// Subscribed in the constructor; every CollectionChanged it raises makes the handler
        /// recount the selected items.
        /// </summary>
        public TrulyObservableCollection<CotacaoResultado> Cotacoes { get; set; }

        public string Chave { get; set; }

        public long PerfilId { get; set; }
        private bool isCompararEnabled;
        public bool IsCompararEnabled
        {
            get => isCompararEnabled; set
            {
                SetProperty(ref isCompararEnabled, value);
            }
        }

        private string fraseTotalCotacoes;
        public string FraseTotalCotacoes
        {
            get => fraseTotalCotacoes; set
            {
                SetProperty(ref fraseTotalCotacoes, value);
            }
        }
        /// <summary>
        /// IsEnabled starts false, and nothing in this class sets it to true.
        /// </summary>
        public ResultadoCotacaoViewModel()
        {           
            VoltarCommand = new Command(async () => await Voltar());
            Cotacoes = new TrulyObservableCollection<CotacaoResultado>();
            Cotacoes.CollectionChanged += Cotacoes_CollectionChanged;
            IsEnabled = false;
        }

        /// <summary>
        /// Sets the flag from the number of selected items: with three quotes and one selected it
        /// is false, and with two or more selected it is true.
        /// </summary>
        private void Cotacoes_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (Cotacoes.Where(x=> x.IsSelected).Count() >= 2)
            {
                IsCompararEnabled = true;
            }
            else
            {
                IsCompararEnabled = false;
            }
        }

        public async Task GetCotacoes()
        {
            // IsBusy is cleared in finally, so it is reset after an early return, a success or a
            // logged failure.
            IsBusy = true;
            // tentativas numbers the attempts in the error log: the first failure is logged as
            // attempt 1, the next as 2, and so on.
            var tryAgain = true;
            int tentativas = 1;
            try
            {
                var cotacaoService = DependencyService.Get<ICotacaoServices>(DependencyFetchTarget.GlobalInstance);
                // The service is called once; the retries below reuse this result and only rebuild
                // the list.
                var cotacoes = await cotacaoService.GetCotacoes(PerfilId, Chave, false);

                // A null result returns at once and leaves the current list and message untouched.
                if (cotacoes == null)
                    return;

                // When no profile was given, it is taken from the first quote; with an empty
                // result PerfilId stays 0.
                if (PerfilId == 0)
                    PerfilId = cotacoes.FirstOrDefault()?.PerfilId ?? PerfilId;

                do
                {
                    try
                    {
                        Cotacoes.Clear();

                        // Expired quotes are dropped and the rest are ordered by Ordem, with ties
                        // broken by Seguradora. For example, (Ordem 1, "B"), (1, "A") and (0, "C")
                        // come out as C, A, B.
                        foreach (Cotacao item in cotacoes.Where(x => !x.CotacaoExpirada).OrderBy(x => x.Ordem).ThenBy(x => x.Seguradora))
                        {
                            // Copies the fields one by one. The four Eh flags come from the keys
                            // of the default payment methods: a dictionary holding the Boleto and
                            // Credito keys sets EhBoleto and EhCredito true and the other two
                            // false, and a null dictionary makes all four false.
                            Cotacoes.Add(new CotacaoResultado()
                            {
                                Assistencia = item.Assistencia,
                                CarroReserva = item.CarroReserva,
                                Cobertura = item.Cobertura,
                                Chave = item.Chave,
                                DanosCorporais = item.DanosCorporais,
                                DanosMateriais = item.DanosMateriais,
                                DanosMorais = item.DanosMorais,
                                Franquia = item.Franquia,
                                FranquiaReduzida = item.FranquiaReduzida,
                                Id=item.Id,
                                MorteInvalidez = item.MorteInvalidez,
                                Ordem = item.Ordem,
                                PerfilId = item.PerfilId,
                                Preco = item.Preco,
                                Seguradora = item.Seguradora,
                                TipoPlano = item.TipoPlano,
                                Vidros = item.Vidros,
                                CotacaoExpirada = item.CotacaoExpirada,
                                DataExpiracao =  item.DataExpiracao,
                                EhCarroReserva = item.EhCarroReserva,
                                FormasPagamentoPadrao = item.FormasPagamentoPadrao,
                                EhBoleto = item.FormasPagamentoPadrao?.ContainsKey((int)FormaPagamentoEnum.Boleto) ?? false,
                                EhCartaoPorto = item.FormasPagamentoPadrao?.ContainsKey((int)FormaPagamentoEnum.PortoBank) ?? false,
                                EhCredito = item.FormasPagamentoPadrao?.ContainsKey((int)FormaPagamentoEnum.Credito) ?? false,
                                EhDebito = item.FormasPagamentoPadrao?.ContainsKey((int)FormaPagamentoEnum.Debito) ?? false,
                                NumeroParcelaSemJurosCartaoPorto = item.NumeroParcelaSemJurosCartaoPorto,
                                NumeroParcelaSemJurosCartaoDeCredito = item.NumeroParcelaSemJurosCartaoDeCredito,
                                NumeroParcelaSemJurosDebitoEmConta = item.NumeroParcelaSemJurosDebitoEmConta,
                                NumeroParcelaSemJurosBoleto = item.NumeroParcelaSemJurosBoleto,
                                ParcelasCartaoDeCredito = item.ParcelasCartaoDeCredito,
                                ParcelasBoleto = item.ParcelasBoleto,
                                ParcelasCartaoPorto = item.ParcelasCartaoPorto,
                                ParcelasDebito = item.ParcelasDebito,                            
                                IdReplaceEmail = item.IdReplaceEmail,
                                IdSeguradora = item.IdSeguradora,
                                ImagemEmail = item.ImagemEmail,
                                LogoSeguradora = item.LogoSeguradora,
                                NomeSeguradora = item.NomeSeguradora,
                                NomeSeguradoraRelacaoBanco = item.NomeSeguradoraRelacaoBanco,
                                EnviarApoliceSeguradoraAtual = item.EnviarApoliceSeguradoraAtual,
                                ValorAhVistaConvertido = item.ValorAhVistaConvertido,
                                ValorAVista = item.ValorAVista,
                                TipoCotacao = item.TipoCotacao,
                                ApoliceEnviada = item.ApoliceEnviada
                            });
                        }

                        // Counts only the items that reached the list, so expired quotes are left
                        // out of the number shown.
                        FraseTotalCotacoes = $"Encontramos as {Cotacoes.Count} cotações para seu perfil.";

                        // Ends the loop after a successful rebuild.
                        tryAgain = false;
                    }
                    catch (Exception e)
                    {
                        DependencyService.Get<IErrorService>(DependencyFetchTarget.GlobalInstance).TrackError(e, $"Erro Buscando as cotações- Tentativa:{tentativas}");
                        // Answering SIM returns true and repeats the rebuild. Answering NÂO
                        // returns false and leaves the loop with whatever the list held when the
                        // exception was thrown.
                        tryAgain = await Application.Current.MainPage.DisplayAlert("Suas Cotações", "Houve um erro carregando suas cotações, podemos tentar buscar novamente?", "SIM", "NÂO");
                        tentativas++;
                    }
                } while (tryAgain);
            }
            catch (Exception e)
            {
                // Failures outside the rebuild loop, such as the service call, are logged with the
                // key and are neither retried nor shown to the user.
                DependencyService.Get<IErrorService>(DependencyFetchTarget.GlobalInstance).TrackError(e, $"Erro Buscando as cotações: https://cotacoes-api.example/api/GetResultadoCotacao?chave=" + Chave);
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Uses the inherited Navigation, which this constructor does not set, so the caller must
        /// assign it before the back command runs.
        /// </summary>
        private async Task Voltar()
        {           
            await Navigation.PopModalAsync(true);
        }
    }
}
