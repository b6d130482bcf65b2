/*
 * Code-behind for the usage-period question: LoadAsync has the shared form view model fetch the
 * options, and a tap on the list marks the tapped option as the only selected one and then moves
 * the form to its next step.
 */
using System;
using System.Linq;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Seguro
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class PeriodoUsoView : ContentView, ILoadDataAsync
  {
    private readonly FormularioAutoPageViewModel _viewModel;

    public PeriodoUsoView(FormularioAutoPageViewModel viewModel)
    {
      InitializeComponent();

      BindingContext = _viewModel = viewModel;
    }

    public async System.Threading.Tasks.Task LoadAsync()
    {
      await _viewModel.SeguroViewModel.GetOpcoesPeriodoDeUso();
    }

    private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
    {
      // A tap is ignored while PeriodoDeUso is still null or while another tap is being handled.
      if (_viewModel.SeguroViewModel.PeriodoDeUso == null || _viewModel.SeguroViewModel.IsBusy)
        return;

      try
      {
        _viewModel.SeguroViewModel.IsBusy = true;

        // ToList forces the deferred Select to run; without it no IsSelected flag would be
        // cleared.
        _viewModel.SeguroViewModel.OpcoesPeriodoDeUso.Select(c =>
        {
          c.IsSelected = false;
          return c;
        }).ToList();

        var chave = (ChaveValorViewModel)e.Item;

        if (chave != null)
          chave.IsSelected = true;
      }
      catch (Exception ex)
      {
        DependencyService.Get<IErrorService>().TrackError(ex, "Erro Selecionando Periodo de Uso");
      }
      finally
      {
        // Being in finally, NextStep runs even when selecting failed and the error was only
        // logged.
        _viewModel.SeguroViewModel.IsBusy = false;
        await _viewModel.NextStep();
      }
    }
  }
}
