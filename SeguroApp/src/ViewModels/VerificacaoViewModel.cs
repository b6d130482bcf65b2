/*
 * Holds five separately bound digit fields of a verification code. When the VerificaCodigo command
 * runs, it shows a success or an error alert depending on whether all five fields have been set.
 * The check looks only at null, so an empty string counts as entered.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SeguroApp.ViewModels
{
    public class VerificacaoViewModel : BaseViewModel
    {
        public string _digito1;

        public string _digito2;

        public string _digito3;

        public string _digito4;

        public string _digito5;


        public string Digito1
        {
            get => _digito1; set
            {
                SetProperty(ref _digito1, value);
            }
        }
        public string Digito2
        {
            get => _digito2; set
            {
                SetProperty(ref _digito2, value);
            }
        }
        public string Digito3
        {
            get => _digito3; set
            {
                SetProperty(ref _digito3, value);
            }
        }
        public string Digito4
        {
            get => _digito4; set
            {
                SetProperty(ref _digito4, value);
            }
        }

        public string Digito5
        {
            get => _digito5; set
            {
                SetProperty(ref _digito5, value);
            }
        }

        public ICommand VerificaCodigo { get; }

        /// <summary>
        /// Navigation goes to the inherited property, while the alerts are shown through
        /// Application.Current.MainPage.
        /// </summary>
        public VerificacaoViewModel(INavigation navigation)
        {
            VerificaCodigo = new Command(async () => await VeririficarCodigo());
            Navigation = navigation;
        }

        private async Task VeririficarCodigo()
        {
            // A field stops being null once the view writes to it, so a digit typed and then
            // erased leaves an empty string that passes. A single null field is enough to show the
            // error.
            if (Digito1 != null && Digito2 != null && Digito3 != null && Digito4 != null && Digito5 != null)
            {              
                await Application.Current.MainPage.DisplayAlert("Sucesso", "Código verificado com sucesso!", "Ok");
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Erro", "Código inválido, verifique se todos os números foram informados.", "Ok");
            }
        }
    }
}
