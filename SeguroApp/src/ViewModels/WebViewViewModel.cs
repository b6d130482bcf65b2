/*
 * Provides the back command for a web view page, which pops the modal page with animation through
 * the inherited Navigation; the caller must set that property first.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SeguroApp.ViewModels
{
    public class WebViewViewModel : BaseViewModel
    {
        public ICommand VoltarCommand { get; set; }

        public WebViewViewModel()
        {
            VoltarCommand = new Command(async () => await Voltar());
        }
        private async Task Voltar()
        {            
            await Navigation.PopModalAsync(true);
        }
    }
}
