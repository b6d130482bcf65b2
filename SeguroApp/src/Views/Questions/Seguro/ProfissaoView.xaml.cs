/*
 * Code-behind for the profession question, which fills its options through the shared form view
 * model and logs an analytics event at each stage. Initialize focuses the search bar, and typing
 * filters the loaded options into the list. Tapping an option marks it as the only selected one
 * and advances the form. OnFinished removes focus and, once a profession with a key is set, sends
 * an event carrying it. LoadAsync must complete before searching, since the filter reads
 * OpcoesProfissao.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Seguro
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class ProfissaoView : ContentView, ILoadDataAsync, IInitializeView, IFinishedView
  {
    private readonly FormularioAutoPageViewModel _viewModel;

    public ProfissaoView(FormularioAutoPageViewModel viewModel)
    {
      InitializeComponent();

      BindingContext = _viewModel = viewModel;
    }

    public async Task LoadAsync()
    {
        await _viewModel.SeguroViewModel.GetOpcoesProfissao();
        DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções do Campo Profissao",
            new Dictionary<string, string>() {
                { "Tela","ProfissaoView" },
                { "Evento", "LoadAsync" }
            });
    }

    public Task Initialize()
    {
        searchProfissao.Focus();
        DependencyService.Get<IAnalyticsService>().TrackInfo("Entrou no Campo Profissão",
            new Dictionary<string, string>() {
                { "Tela","ProfissaoView" },
                { "Evento", "Initialize" }
            });
        return Task.CompletedTask;
    }

    public Task OnFinished()
    {
        searchProfissao.Unfocus();
        DependencyService.Get<IAnalyticsService>().TrackInfo("Saiu do Campo Profissão",
            new Dictionary<string, string>() {
                { "Tela","ProfissaoView" },
                { "Evento", "OnFinished" }
            });

        // Null-conditional access lets this run even if either view model is missing.
        var profissao = _viewModel?.SeguroViewModel?.Profissao;

        if (profissao?.Key != null)
        {
          // The profession's own key and value become the single event property, not fixed field
          // names.
          var properties = new Dictionary<string, string>
          {
            { profissao.Key , profissao.Value }
          };

          DependencyService.Get<IEventTracker>().SendEvent("escolheu_profissao", properties);
        }

        return Task.CompletedTask;
    }

    private async void ItemsListView_ItemTapped(object sender, ItemTappedEventArgs e)
    {
      if (_viewModel.SeguroViewModel.Profissao == null || _viewModel.SeguroViewModel.IsBusy)
        return;

      try
      {
        _viewModel.SeguroViewModel.IsBusy = true;

        // ToList forces the deferred Select, so every option's IsSelected is actually cleared
        // before the tapped one is set.
        _viewModel.SeguroViewModel.OpcoesProfissao.Select(c =>
        {
          c.IsSelected = false;
          return c;
        }).ToList();

        // A null e.Item leaves chave null, and nothing gets selected.
        var chave = (ChaveValorViewModel)e.Item;

        if (chave != null)
          chave.IsSelected = true;

        // With a null chave, the interpolation yields "--".
        DependencyService.Get<IAnalyticsService>().TrackInfo("Selecionou o Profissao", new Dictionary<string, string>
        {
          { "Tela","ProfissaoView" },
          { "Evento", "ItemsListView_ItemTapped" },
          { "OpcaoEscolhida", $"{chave?.Key}-{chave?.Value}-{chave?.Descricao}" }
        });
      }
      catch (Exception ex)
      {
        DependencyService.Get<IErrorService>().TrackError(ex, "Erro Selecionando Profissão");
      }
      finally
      {
        _viewModel.SeguroViewModel.IsBusy = false;
        // In finally, so the form advances even after a logged error.
        await _viewModel.NextStep();
      }
    }

    private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
    {
      try
      {
        // This sets the outer view model's IsBusy, not the SeguroViewModel flag that the tap
        // handler checks.
        _viewModel.IsBusy = true;

        if (string.IsNullOrWhiteSpace(e.NewTextValue))
        {
          ItemsListView.IsVisible = false;
          return;
        }

        // One character hides the list; for example "a" hides it, while "ad" filters.
        if (e.NewTextValue.Length < 2)
        {
          ItemsListView.IsVisible = false;
          return;
        }

        // Both sides are lowercased and passed through RemoveDiacritics, so a search for "MED" is
        // compared as "med".
        var data = _viewModel.SeguroViewModel.OpcoesProfissao.Where(i => i.Value.ToLower().RemoveDiacritics()
                    .Contains(e.NewTextValue.ToLower().RemoveDiacritics()));

        // data is a deferred query: Count() runs the filter once, and the list runs it again when
        // it reads ItemsSource.
        if (data.Count() == 0)
        {
          ItemsListView.IsVisible = false;
          return;
        }

        ItemsListView.IsVisible = true;
        ItemsListView.ItemsSource = data;
      }
      catch (Exception)
      {
        // Any failure during filtering, such as an option with a null Value, just hides the list.
        ItemsListView.IsVisible = false;
      }
      finally
      {
        _viewModel.IsBusy = false;
      }
    }
  }
}
