/*
 * Backs a screen whose single command empties seven local stores resolved through
 * DependencyService (profiles, error logs, key-value pairs, app configuration, manufacturers,
 * models and vehicles) and then shows a confirmation alert on the main page.
 */
using PerfilApi.Domain.Entities;
using SeguroApp.DataStore.Interfaces;
using SeguroApp.Models;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SeguroApp.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        public AboutViewModel()
        {
            Title = "About";
            // The command runs LimparBase, not anything web related.
            OpenWebCommand = new Command(async () => { await LimparBase(); });
        }

        private async System.Threading.Tasks.Task LimparBase()
        {
            // The deletes run synchronously in this order, and the success alert is reached only
            // if none of them throws.
            DependencyService.Get<IPerfilDB>().DeleteAll();
            DependencyService.Get<IDataStore<LogErro>>().DeleteAll();
            DependencyService.Get<IChaveValorDB>().DeleteAll();
            DependencyService.Get<IDataStore<ConfiguracaoApp>>().DeleteAll();
            DependencyService.Get<IDataStore<Fabricante>>().DeleteAll();
            DependencyService.Get<IDataStore<Modelo>>().DeleteAll();
            DependencyService.Get<IDataStore<Veiculo>>().DeleteAll();
            await Application.Current.MainPage.DisplayAlert("Atenção", "Dados Limpos com Sucesso", "OK");
        }

        public System.Windows.Input.ICommand OpenWebCommand { get; }
    }
}
