/*
 * Backs a modal filter page with five checkbox flags, each set through SetProperty so that bound
 * controls see changes. Both commands just close the modal with animation; the flags stay on this
 * instance for whoever holds it.
 */
using System.Windows.Input;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SeguroApp.ViewModels
{
	public class FiltroResultadoViewModel : BaseViewModel
	{
		public ICommand VoltarCommand { get; set; }
		public ICommand FiltrarCommand { get; set; }

		public bool _boletoChecked;
		public bool _cartaoCreditoIsChecked;
		public bool _debitoIsChecked;
		public bool _cartaoPortoIsChecked;
		public bool _franquiaIsChecked;

		public bool BoletoIsChecked
		{
			get => _boletoChecked;
			set => SetProperty(ref _boletoChecked, value);
		}
		public bool CartaoCreditoIsChecked
		{
			get => _cartaoCreditoIsChecked;
			set => SetProperty(ref _cartaoCreditoIsChecked, value);
		}

		public bool DebitoIsChecked
		{
			get => _debitoIsChecked;
			set => SetProperty(ref _debitoIsChecked, value);
		}
		public bool CartaoPortoIsChecked
		{
			get => _cartaoPortoIsChecked;
			set => SetProperty(ref _cartaoPortoIsChecked, value);
		}
		public bool FranquiaIsChecked
		{
			get => _franquiaIsChecked;
			set => SetProperty(ref _franquiaIsChecked, value);
		}

		public FiltroResultadoViewModel(INavigation navigation)
		{
			Navigation = navigation;
			VoltarCommand = new Command(async () => await Voltar());
			FiltrarCommand = new Command(async () => await Filtrar());
		}

		private async Task Voltar()
		{
			await Navigation.PopModalAsync(true);
		}

		/// <summary>
		/// Closes the modal exactly as Voltar does; the checked flags are left as they were set,
		/// for any reader of this view model.
		/// </summary>
		private async Task Filtrar()
		{
			await Navigation.PopModalAsync(true);
		}
	}
}
