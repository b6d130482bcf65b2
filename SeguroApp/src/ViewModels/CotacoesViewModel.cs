/*
 * Loads the locally stored insurance profiles and turns each into a status card for a bound list,
 * first importing one profile when the app was opened from a web link. GetPerfis is the main path:
 * it clears the list, fetches and stores the linked profile if it is not stored yet, then reads
 * every stored profile newest first, refreshes the status of unfinished ones and adds their cards.
 * A card's refresh event removes that card from the list. The other methods read, delete or wipe
 * local stores through DependencyService lookups.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using SeguroApp.DataStore.Interfaces;
using SeguroApp.Infrastructure;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios.Cards;
using PerfilApi.Domain.Entities;
using Xamarin.Forms;

namespace SeguroApp.ViewModels
{
    public class CotacoesViewModel : BaseViewModel
    {
        public ObservableCollection<CardStatusViewModel> Cotacoes { get; set; }
        /// <summary>
        /// Resolved through DependencyService on every access, not cached.
        /// </summary>
        private IPerfilDB PerfilAutomovelDB => DependencyService.Get<IPerfilDB>();
        public ICommand LimparCacheCommand { get; set; }

        bool isCotacoesEmpty;
        bool mostraColecaoCotacoes = true;
        bool mostraMensagemCarregando;

        public bool MostraColecaoCotacoes
        {
            get => mostraColecaoCotacoes;
            set => SetProperty(ref mostraColecaoCotacoes, value);
        }

        public bool IsCotacoesEmpty
        {
            get => isCotacoesEmpty;
            set => SetProperty(ref isCotacoesEmpty, value);
        }

        public bool MostraMensagemCarregando
        {
            get => mostraMensagemCarregando;
            set => SetProperty(ref mostraMensagemCarregando, value);
        }

        public CotacoesViewModel(INavigation navigation)
        {
            Navigation = navigation;
            Cotacoes = new ObservableCollection<CardStatusViewModel>();

            LimparCacheCommand = new Command(async () => await LimparCache());
        }

        /// <summary>
        /// Empties each local store listed here, one after another, and then shows a confirmation;
        /// the alert only appears if none of the DeleteAll calls throws.
        /// </summary>
        async Task LimparCache()
        {            
            DependencyService.Get<IPerfilDB>().DeleteAll();
            DependencyService.Get<IDataStore<Models.LogErro>>().DeleteAll();
            DependencyService.Get<IChaveValorDB>().DeleteAll();
            DependencyService.Get<IDataStore<Models.ConfiguracaoApp>>().DeleteAll();
            DependencyService.Get<IDataStore<PerfilApi.Domain.Entities.Fabricante>>().DeleteAll();
            DependencyService.Get<IDataStore<PerfilApi.Domain.Entities.Modelo>>().DeleteAll();
            DependencyService.Get<IDataStore<PerfilApi.Domain.Entities.Veiculo>>().DeleteAll();
            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Atenção", "Dados Limpos com Sucesso", "OK");
        }

        internal IEnumerable<Perfil> GetFormularioVeiculoNaoTerminado()
        {
            return PerfilAutomovelDB.GetUltimoNaoTerminado();
        }

        internal Models.FormCache GetCacheFormulario(long id)
        {
            return DependencyService.Get<IFormCacheDB>().GetById(id);
        }

        internal async Task GetPerfis()
        {
            // IsBusy is reset in the finally block, so it returns to false even when loading
            // throws.
            IsBusy = true;
            try
            {

                // Old cards are dropped first so that repeated loads do not duplicate entries.
                Cotacoes?.Clear();

                if (!String.IsNullOrEmpty(StartupParameter.UrlParameterFromWebCalling))
                {
                    try
                    {
                        // While the linked profile is fetched the list is hidden and a loading
                        // message is shown; both flags are restored after the inner try, whether
                        // or not the fetch failed.
                        MostraColecaoCotacoes = false;
                        MostraMensagemCarregando = true;

                        // The remote fetch is skipped when a profile with the link's Id is already
                        // stored, so reopening the same link does not call the service again.
                        if (DependencyService.Get<IPerfilDB>().GetById(StartupParameter.Id) == null)
                        {
                            var perfil = await DependencyService.Get<IPerfilServices>().GetPerfilByIdChave(StartupParameter.Id, StartupParameter.Chave);

                            // The profile's vehicle is replaced by the full record fetched by
                            // manufacturer name and FIPE code; this needs Veiculo and Fabricante
                            // to be set whenever VeiculoSegurado is.
                            if (perfil.VeiculoSegurado != null)
                            {
                                var veicSegu = perfil.VeiculoSegurado;
                                var veiculo = await DependencyService.Get<IVeiculoServices>().GetVeiculoById(perfil.VeiculoSegurado.Veiculo.Fabricante.Nome, perfil.VeiculoSegurado.Veiculo.CodigoFipe);
                                veicSegu.Veiculo = veiculo;
                            }

                            // The link's Id and key are written onto the profile before it is
                            // stored, so the local copy matches the GetById check on the next
                            // load.
                            perfil.Id = StartupParameter.Id;
                            perfil.Chave = StartupParameter.Chave;

                            if (PerfilAutomovelDB.AddItem(perfil))
                            {
                                DependencyService.Get<IAnalyticsService>().TrackInfo("Abriu Resultado Cotação Pela Url");
                                DependencyService.Get<DependencyServices.ITrackingUser>().SetUserIdentity(perfil.Segurado.Nome);
                                // The link parameter is cleared only after a successful insert, so
                                // a failed insert leaves it set and the next load tries the import
                                // again.
                                StartupParameter.UrlParameterFromWebCalling = "";
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Import errors are tracked and swallowed so that the stored profiles
                        // below are still listed.
                        DependencyService.Get<IErrorService>().TrackError(e, "Perfil não carregado");
                    }

                    MostraColecaoCotacoes = true;
                    MostraMensagemCarregando = false;
                }

                // Highest Id comes first: stored Ids 3, 7 and 5 give cards in the order 7, 5, 3.
                // The ordered query is enumerated twice, by Count and by the loop.
                var perfis = from s in PerfilAutomovelDB.GetItems() orderby s.Id descending select s;

                // IsCotacoesEmpty reflects whether this load found any profiles.
                IsCotacoesEmpty = perfis.Count() == 0;

                foreach (var perfil in perfis)
                {
                    var cardVM = new CardStatusViewModel(perfil, Navigation);

                    // Only profiles that are not Finalizado query their current status; each query
                    // is awaited in turn, so cards are added one at a time.
                    if (perfil.Status != Status.Finalizado)
                    {
                        await cardVM.GetStatusPerfil();
                    }

                    cardVM.RefreshCard();

                    cardVM.OnRefreshTapped += StatusViewModel_OnRefreshTapped;

                    Cotacoes?.Add(cardVM);
                }                           

            }
            catch (Exception e)
            {
                DependencyService.Get<IErrorService>().TrackError(e, "Cotações não carregadas");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Removes the first card whose profile Id matches; an Id with no card is ignored.
        /// </summary>
        private void StatusViewModel_OnRefreshTapped(long id)
        {
            var statCard = Cotacoes.Where(x => x.Perfil.Id == id).FirstOrDefault();
            if (statCard != null)
            {
                Cotacoes.Remove(statCard);
            }
        }

        /// <summary>
        /// Deletes from the profile store only; the card list is left as it is.
        /// </summary>
        internal void DeletarCotacao(Perfil perfilNaoTerminado)
        {
            DependencyService.Get<IPerfilDB>().DeleteById(perfilNaoTerminado.Id);
        }

        internal void Dispose()
        {
            Cotacoes?.Clear();
        }
    }
}
