/*
 * Lets the user enter a five-character discount coupon one character per field, checks it against
 * the coupon service and keeps a valid one in the local coupon store, with a live countdown to its
 * expiry. Setting the fifth character triggers VerificarCodigo, which returns early while a coupon
 * is already valid. CheckCupomExistente restores an active stored coupon when the page opens and
 * starts a one-second timer whose callback, CheckClock, rewrites the countdown text and stops once
 * the coupon expires or going back clears the contador flag.
 */
using System;
using System.Linq;
using System.Windows.Input;
using SeguroApp.DataStore.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.Views.Questions;
using PerfilApi.Domain.Entities;
using Xamarin.Forms;
using System.Collections.Generic;
using PerfilApi.Domain.Extensions;
using System.Threading.Tasks;

namespace SeguroApp.ViewModels
{
    public class CupomDescontoViewModel : BaseViewModel
    {
        public ICommand PreviousCommand { get; set; }
        public ICommand VerificaCodigo { get; }
        public ICommand NextCommand { get; }

        public string _digito1;
        public string _digito2;
        public string _digito3;
        public string _digito4;
        public string _digito5;
        public string tempoExpiracao;
        bool isValidCupom = true;
        /// <summary>
        /// Timer keep-alive flag: CheckClock returns it, and Device.StartTimer stops repeating as
        /// soon as the callback returns false.
        /// </summary>
        bool contador;

        public string Digito1
        {
            get => _digito1;
            set => SetProperty(ref _digito1, value);
        }

        public string Digito2
        {
            get => _digito2;
            set => SetProperty(ref _digito2, value);
        }
        public string Digito3
        {
            get => _digito3;
            set => SetProperty(ref _digito3, value);
        }
        public string Digito4
        {
            get => _digito4;
            set => SetProperty(ref _digito4, value);
        }
        public string Digito5
        {
            get => _digito5;
            // Filling the last field runs the check at once, so the code is verified without a
            // button press; the command must already exist when this setter runs.
            set
            {
                SetProperty(ref _digito5, value);
                VerificaCodigo.Execute(null);
            }
        }
        public string TempoExpiracao
        {
            get => tempoExpiracao;
            set
            {
                SetProperty(ref tempoExpiracao, value);
            }
        }

        public DateTime DataValidade
        {
            get;
            set;
        }


        public bool IsValidCupom
        {
            get => isValidCupom;
            set
            {
                SetProperty(ref isValidCupom, value);
            }
        }
        public CupomDescontoViewModel(INavigation navigation)
        {
            Navigation = navigation;

            PreviousCommand = new Command(async () => await PreviousStep());
            VerificaCodigo = new Command(async () => await VerificarCodigo());
            NextCommand = new Command(async () => await Prosseguir());

            // The page starts with no valid coupon, so the check can run once five characters are
            // entered.
            IsValidCupom = false;
        }

        async Task Prosseguir()
        {
            await Navigation.PushAsync(new TipoVeiculoPage());
        }

        /// <summary>
        /// Restores the first active, unexpired stored coupon into the five fields; its Codigo
        /// needs at least five characters or the indexing throws.
        /// </summary>
        internal void CheckCupomExistente()
        {
            var c = DependencyService.Get<IDataStore<CupomDesconto>>().GetItems();

            if (c.Any(x => x.Ativo && x.DataValidade > Clock.UtcNow()))
            {
                var cup = c.FirstOrDefault(x => x.Ativo && x.DataValidade > Clock.UtcNow());

                // IsValidCupom is set before the digits so that the verification run by the
                // Digito5 setter returns early and does not query the service for a coupon already
                // accepted.
                IsValidCupom = true;
                Digito1 = cup.Codigo[0].ToString();
                Digito2 = cup.Codigo[1].ToString();
                Digito3 = cup.Codigo[2].ToString();
                Digito4 = cup.Codigo[3].ToString();
                Digito5 = cup.Codigo[4].ToString();
                DataValidade = cup.DataValidade;
                contador = true;
                CriarCountDown();
            }
        }

        public async Task VerificarCodigo()
        {
            try
            {
                // Unset fields join as empty strings, so with only "A" and "B" entered the code is
                // "AB", length 2, and the method returns without calling the service.
                string code = Digito1 + Digito2 + Digito3 + Digito4 + Digito5;

                if (code?.Length < 5) return;
                if (IsValidCupom) return;

                IsBusy = true;
                DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou VerificarCodigo", new Dictionary<string, string>
                {
                    { "Tela", "CupomDescontoViewModel" },
                    { "Evento", "VerificarCodigo" },
                });


                var cupons = await DependencyService.Get<ICupomDescontoService>().GetCupomByCode(code);
                if (cupons.Count() > 0)
                {
                    // The first returned coupon that is active and not yet expired is accepted; if
                    // all matches are inactive or expired, control falls through to the invalid
                    // path.
                    if (cupons.FirstOrDefault(x => x.Ativo && x.DataValidade > Clock.UtcNow()) != null)
                    {
                        var cupom = cupons.FirstOrDefault(x => x.Ativo && x.DataValidade > Clock.UtcNow());
                        IsEnabled = false;
                        IsValidCupom = true;
                        contador = true;
                        DataValidade = cupom.DataValidade;
                        // Saving the coupon locally is what lets CheckCupomExistente restore it
                        // later; IsEnabled false stops the fields from being edited.
                        DependencyService.Get<IDataStore<CupomDesconto>>().AddItem(cupom);
                        return;
                    }
                }

                // Reached when the service returns no coupons or none is usable; the typed code is
                // sent with the event.
                DependencyService.Get<IAnalyticsService>().TrackInfo("Digitou Código Errado", new Dictionary<string, string>
                {
                    { "Tela", "CupomDescontoViewModel" },
                    { "Evento", "VerificarCodigo" },
                    { "Código", code },
                });

                IsEnabled = true;
                IsValidCupom = false;
                // The alert is posted to the main thread because this code may resume on another
                // thread after the await.
                Device.BeginInvokeOnMainThread(async () =>
               {
                   await Application.Current.MainPage.DisplayAlert("Cupom inválido", "Seu cupom é inválido ou inexistente.", "Ok");
               });
            }
            catch (Exception ex)
            {
                // Any failure, including a service error, resets the page to accept a new code and
                // shows the exception message.
                IsEnabled = true;
                IsValidCupom = false;
                DependencyService.Get<IErrorService>().TrackError(ex, null);
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro", ex.Message, "Ok");
                });
            }
            finally
            {
                IsBusy = false;
            }
        }

        internal void CriarCountDown()
        {

            Device.StartTimer(TimeSpan.FromSeconds(1), CheckClock);
        }

        bool CheckClock()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // With 1 day, 2 hours, 3 minutes and 4 seconds left the text reads "1 Dias 2 Horas
                // 3 Minutos e 4 Segundos"; days come from truncated TotalDays, the rest from the
                // TimeSpan parts.
                var diferenca = DataValidade - Clock.UtcNow();
                TempoExpiracao = $"{(int)diferenca.TotalDays} Dias {diferenca.Hours} Horas {diferenca.Minutes} Minutos e {diferenca.Seconds} Segundos";
            });

            // Once the expiry time has passed, the flag is cleared and this tick is the timer's
            // last.
            if (DataValidade < Clock.UtcNow())
            {
                contador = false;
            }
            return contador;
        }

        private async Task PreviousStep()
        {
            // Clearing the flag stops the countdown timer on its next tick, before the page is
            // left.
            contador = false;

            // Goes back to the root page, not just the previous one; the analytics event is sent
            // after navigation completes.
            await Navigation.PopToRootAsync();

            DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou Voltar", new Dictionary<string, string>
            {
                { "Tela", "CupomDescontoViewModel" },
                { "Evento", "PreviousStep" }
            });
        }
    }
}
