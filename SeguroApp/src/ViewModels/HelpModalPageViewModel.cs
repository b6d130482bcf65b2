/*
 * View model for a help modal page with an optional title and description; all three constructors
 * wire the same close command.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using SeguroApp.Services.Interfaces;
using Xamarin.Forms;

namespace SeguroApp.ViewModels
{
	public class HelpModalPageViewModel : BaseViewModel
	{
		public ICommand PreviousCommand { get; set; }
		/// <summary>
		/// Starts empty so a page built without a description binds to an empty string rather than
		/// null.
		/// </summary>
		private string fieldDescription = string.Empty;
		public string FieldDescription
		{
			get => fieldDescription;
			set => SetProperty(ref fieldDescription, value);
		}

		public HelpModalPageViewModel(INavigation navigation, string title)
		{
			Navigation = navigation;
			PreviousCommand = new Command(async () => await Voltar());
			Title = title;
		}

		public HelpModalPageViewModel(INavigation navigation, string title, string description)
		{
			Navigation = navigation;
			PreviousCommand = new Command(async () => await Voltar());
			Title = title;
			FieldDescription = description;
		}

		public HelpModalPageViewModel(INavigation navigation)
		{
			Navigation = navigation;
			PreviousCommand = new Command(async () => await Voltar());
		}

		/// <summary>
		/// Errors from closing the modal are tracked and not rethrown, so a failed pop does not
		/// escape the command.
		/// </summary>
		private async Task Voltar()
		{
			try
			{
				await Navigation.PopModalAsync();
			}
			catch (Exception e)
			{
				DependencyService.Get<IErrorService>().TrackError(e, null);
			}
		}
	}
}
