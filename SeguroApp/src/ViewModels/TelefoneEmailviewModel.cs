/*
 * Exposes two checkbox states, e-mail and phone, and calls ValidarCampos after each new value is
 * stored.
 */
namespace SeguroApp.ViewModels
{
    public class TelefoneEmailviewModel : BaseViewModel
    {
        public bool _emailIsChecked;
        public bool _telefoneIsChecked;


        public bool EmailIsChecked
        {
            get => _emailIsChecked; set
            {
                SetProperty(ref _emailIsChecked, value);
                ValidarCampos();
            }
        }

        public bool TelefoneIsChecked
        {
            get => _telefoneIsChecked; set
            {
                SetProperty(ref _telefoneIsChecked, value);
                ValidarCampos();
            }
        }

        /// <summary>
        /// Returns early when exactly one of the two options is checked; both checked or neither
        /// checked run through to the end.
        /// </summary>
        private void ValidarCampos()
        {
            if (EmailIsChecked && !TelefoneIsChecked)
                return;

            if (!EmailIsChecked && TelefoneIsChecked)
                return;
        }
    }
}
