/*
 * Drives the login code-verification step. It names the delivery channel, starts a one-hour
 * countdown, sends the code in the background and moves focus across five single-digit entries.
 * When the fifth entry changes and the view model reports the digits valid, it validates the code
 * and advances, or alerts, clears the digits and refocuses the first. The fields endTime,
 * totalSeconds and timerAtivo are shared by Initialize, the timer callback and the resend
 * handlers.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PerfilApi.Domain.Exceptions.Model;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SeguroApp.Views.Questions.Login
{
    public partial class ValidacaoView : ContentView, IInitializeView, IFinishedView
    {
        private readonly LoginViewModel _viewModel;
        private DateTime endTime;
        private int totalSeconds;
        /// <summary>
        /// Set to true while a Device.StartTimer loop runs, so Initialize never starts a second
        /// loop, and cleared when the countdown reaches zero.
        /// </summary>
        private bool timerAtivo;

        public ValidacaoView(LoginViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
            // The countdown needs its start values before Initialize starts the timer.
            ZerarTimer();
        }

        private void ZerarTimer()
        {
            // Only the mm:ss part of endTime is shown, so the fixed day merely anchors the value.
            // It starts one hour past midnight, reads 59:59 after the first tick and 00:00 after
            // the 3600th.
            endTime = new System.DateTime(2020, 7, 12, 0, 0, 0).AddHours(1);
            totalSeconds = 3600;
        }

        /// <summary>
        /// Each tick takes one second off both the displayed time and totalSeconds. Returning false
        /// tells Device.StartTimer to stop calling it.
        /// </summary>
        private bool CheckClock()
        {
            endTime = endTime.AddSeconds(-1);

            Device.BeginInvokeOnMainThread(() => {
                segundos.Text = endTime.ToString("mm:ss");
            });

            totalSeconds--;
            if (totalSeconds == 0)
            {
                timerAtivo = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each digit box moves focus to the next whenever its text changes, which gives
        /// left-to-right entry across the five boxes.
        /// </summary>
        private void TxtDigito1_TextChanged(object sender, TextChangedEventArgs e)
        {
            txtDigito2.Focus();
        }

        private void TxtDigito2_TextChanged(object sender, TextChangedEventArgs e)
        {
            txtDigito3.Focus();
        }

        private void TxtDigito3_TextChanged(object sender, TextChangedEventArgs e)
        {
            txtDigito4.Focus();
        }
        private void TxtDigito4_TextChanged(object sender, TextChangedEventArgs e)
        {
            txtDigito5.Focus();
        }

        public async Task Initialize()
        {
            if (_viewModel.IsEmailValidation)
            {
                lblText.Text = "e-mail";
            }
            else
            {
                lblText.Text = "sms";
            }

            txtDigito1.Focus();

            // A timer is started only when none is already running. ZerarTimer resets
            // endTime and totalSeconds but starts no new timer.
            if (!timerAtivo)
            {
                timerAtivo = true;
                Device.StartTimer(TimeSpan.FromSeconds(1), CheckClock);
            }

            LimparCamposDigitaveis();

            // Authentication runs on an unawaited thread-pool task, so Initialize returns at once.
            // For this reason Antenticar posts its alerts through Device.BeginInvokeOnMainThread.
            _ = Task.Run(async () =>
            {
                await Antenticar();
            });

            await Task.CompletedTask;
        }

        private void LimparCamposDigitaveis()
        {
            _viewModel.Digito1 = null;
            _viewModel.Digito2 = null;
            _viewModel.Digito3 = null;
            _viewModel.Digito4 = null;
            _viewModel.Digito5 = null;
        }

        private async Task Antenticar()
        {
            try {
                // A user is saved first unless the flow is a login, and then the code is sent over
                // the channel chosen by IsEmailValidation.
                if (!_viewModel.IsLogin)
                    await _viewModel.SaveUser();

                if (_viewModel.IsEmailValidation)
                    await _viewModel.SendEmail();
                else
                    await _viewModel.SendSMS();
            }
            catch (ApplicationException aex)
            {
                // The message of an ApplicationException here is parsed as a JSON ExceptionMessage
                // carrying Code and Message.
                var ex = JsonConvert.DeserializeObject<ExceptionMessage>(aex.Message);

                Device.BeginInvokeOnMainThread(async () =>
                {
                    if(ex.Code == "01")
                    {
                        // DisplayAlert returns true for the accept button. Choosing to edit the
                        // e-mail or phone steps back three questions, while going to login sets
                        // IsLogin and steps back one.
                        var resultado = await Application.Current.MainPage.DisplayAlert("Erro", ex.Message, "Editar e-mail/telefone", "Ir para o Login");

                        if (resultado)
                        {
                            await _viewModel.PreviousStep();
                            await _viewModel.PreviousStep();
                            await _viewModel.PreviousStep();
                        }
                        else
                        {
                            _viewModel.IsLogin = true;
                            await _viewModel.PreviousStep();
                        }
                    }
                    else
                        await Application.Current.MainPage.DisplayAlert("Erro", aex.Message, "Ok");
                });
            }
            catch (Exception ex)
            {
                DependencyService.Get<IErrorService>().TrackError(ex);
                Device.BeginInvokeOnMainThread(async () => {
                    await Application.Current.MainPage.DisplayAlert("Erro", "Houve um erro desconhecido.", "Ok");
                });
            }
        }

        public async Task OnFinished()
        {
            txtDigito5.Unfocus();

            await Task.CompletedTask;
        }
        
        private void SetFocusOnTapped(object sender, EventArgs e)
        {
            if(!txtDigito1.IsFocused)
                txtDigito1.Focus();
        }

        /// <summary>
        /// This handler acts only when IsValid is true. It sets IsBusy while ValidarCodigo runs and
        /// unfocuses the last box to close the keyboard.
        /// </summary>
        private async void TxtDigito5_TextChanged(object sender, TextChangedEventArgs e)
        {
            if(_viewModel.IsValid) { 
                _viewModel.IsBusy = true;

                txtDigito5.Unfocus();

                try
                {
                    await _viewModel.ValidarCodigo();

                    // NextStep is queued on the main thread and not awaited, so the finally block
                    // can clear IsBusy before navigation or an error alert runs.
                    Dispatcher.BeginInvokeOnMainThread(async () =>
                    {
                       await _viewModel.NextStep();
                    });
                }
                catch (ApplicationException ex1)
                {
                    Dispatcher.BeginInvokeOnMainThread(async () =>
                    {
                       await Application.Current.MainPage.DisplayAlert("Erro", ex1.Message, "ok");
                       // After an error the digits are wiped and focus returns to the first box,
                       // so the code can be typed again.
                       LimparCamposDigitaveis();

                       txtDigito1.Focus();
                    });
                }
                catch (Exception ex)
                {
                    Dispatcher.BeginInvokeOnMainThread(async () =>
                    {
                       await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu um erro desconhecido", "ok");
                       DependencyService.Get<IErrorService>().TrackError(ex);
                       LimparCamposDigitaveis();

                       txtDigito1.Focus();
                    });
                }
                finally
                {
                    _viewModel.IsBusy = false;
                }
            }
        }

        private void SMS_Tapped(object sender, EventArgs e)
        {
            _ = Task.Run(async () =>
            {
                await _viewModel.SendSMS();
            });

            // Resending resets the countdown values to a full hour without waiting for the send to
            // finish.
            ZerarTimer();
        }

        private void Email_Tapped(object sender, EventArgs e)
        {
            _ = Task.Run(async () =>
            {
                await _viewModel.SendEmail();
            });

            ZerarTimer();
        }
    }
}
