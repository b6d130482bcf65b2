/*
 * Lists the document-type options for checkout and lets the user pick one, then moves on to
 * DocumentoVeiculoPage with the same CheckoutPageViewModel. OnAppearing loads the options and sets
 * IsEnabled from IsDocumentoPreenchido. The selection handler keeps at most one option marked
 * IsSelected and recomputes IsEnabled. Each option's view is built in code and switches its look
 * through triggers on IsSelected. Most analytics calls run on Task.Run and are not awaited.
 */
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Checkout.V2
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentosPessoaisPage : ContentPage
    {
        /// <summary>
        /// The same view model instance is handed to DocumentoVeiculoPage, so data entered here
        /// carries forward.
        /// </summary>
        private CheckoutPageViewModel _viewModel;

        /// <summary>
        /// Every read of this property returns a new DataTemplate, which calls
        /// CreateOpcaoTipoDocumentoView once for each item it renders.
        /// </summary>
        internal static DataTemplate OpcaoTipoDocumentoTemplate => new DataTemplate(CreateOpcaoTipoDocumentoView);

        public DocumentosPessoaisPage(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
        }

        protected async override void OnAppearing()
        {
            // This runs on every appearance, including coming back to this page, so the options
            // are reloaded each time. IsEnabled is set only after the load completes.
            await _viewModel.GetOpcoesTipoDocumento();
            _viewModel.IsEnabled = _viewModel.IsDocumentoPreenchido;
            // If Chave is not a valid GUID, Guid.Parse throws inside the discarded task, not in
            // this method.
            _ = Task.Run(() => DependencyService.Get<IAnalyticsService>().SendTag("Entrou em Documento Segurado", _viewModel.Cotacao.PerfilId, Guid.Parse(_viewModel.Cotacao.Chave)));
            DependencyService.Get<IAnalyticsService>().TrackInfo("Carregou as Opções de Tipo de Documento", new Dictionary<string, string> { { "Tela", "TipoDocumentoView" }, { "Evento", "LoadAsync" } });
            _ = Task.Run(() => _viewModel.SendMetricaConversao("Carregou as Opções de Tipo de Documento"));
            base.OnAppearing();
        }

        private async void Button_Proximo_Clicked(object sender, EventArgs e)
        {
            // When the document is not filled in, the click does nothing.
            if (_viewModel.IsDocumentoPreenchido)
            {
                _ = Task.Run(() => _viewModel.SendMetricaConversao("Digitou os dados do Documento"));
                DependencyService.Get<IEventTracker>().SendEvent("preencheu_documento_checkout");
                await Navigation.PushAsync(new DocumentoVeiculoPage(_viewModel));
            }
        }

        private async void Enviar_Depois_Clicked(object sender, EventArgs e)
        {
            _ = Task.Run(() => _viewModel.SendMetricaConversao("Clicou em enviar depois os documentos pessoais"));
            // Unlike Button_Proximo_Clicked, this path moves on without checking
            // IsDocumentoPreenchido.
            await Navigation.PushAsync(new DocumentoVeiculoPage(_viewModel));
        }

        private void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The lambda clears IsSelected on each option as a side effect. ToList forces the lazy
            // Select to run; without it, no option would be cleared.
            _viewModel.OpcoesTipoDocumento.Select(c => { c.IsSelected = false; return c; }).ToList();
            // Only the first selected item is used. The as cast gives null for anything that is
            // not a ChaveValorViewModel.
            var tipoDocumentoSelecionado = e.CurrentSelection.FirstOrDefault() as ChaveValorViewModel;
            if (tipoDocumentoSelecionado != null)
            {
                tipoDocumentoSelecionado.IsSelected = true;
                _ = Task.Run(() => _viewModel.SendMetricaConversao("Selecionou Opção de Parcela: " + tipoDocumentoSelecionado.Value));
            }
            // IsEnabled is recomputed even when the selection was cleared and nothing is selected.
            _viewModel.IsEnabled = _viewModel.IsDocumentoPreenchido;
            // The focus call is queued on the main thread, so it runs after this handler returns.
            Device.BeginInvokeOnMainThread(() => txtDocumento.Focus());
        }

        /// <summary>
        /// When IsSelected is true, the frame gets a tinted background, a transparent border and a
        /// zero corner radius. When it is false, the background is white.
        /// </summary>
        private static object CreateOpcaoTipoDocumentoView()
        {
            var frame = new Frame
            {
                Padding = new Thickness(10),
                BorderColor = Color.FromHex("#EBEFED"),
                BackgroundColor = Color.White,
                HasShadow = false
            };

            var selecionadoTrigger = new DataTrigger(typeof(Frame)) { Binding = new Binding("IsSelected"), Value = true };
            selecionadoTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#EBFAF5") });
            selecionadoTrigger.Setters.Add(new Setter { Property = Frame.BorderColorProperty, Value = Color.Transparent });
            selecionadoTrigger.Setters.Add(new Setter { Property = Frame.CornerRadiusProperty, Value = 0f });
            frame.Triggers.Add(selecionadoTrigger);

            var naoSelecionadoTrigger = new DataTrigger(typeof(Frame)) { Binding = new Binding("IsSelected"), Value = false };
            naoSelecionadoTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            frame.Triggers.Add(naoSelecionadoTrigger);

            var grid = new Grid { VerticalOptions = LayoutOptions.CenterAndExpand };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            // With star widths of 5 and 80, the radio column gets 5/85 of the row width and the
            // label gets the rest.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80, GridUnitType.Star) });

            // Both radio images sit in column 0, and their opposite defaults mean only one is
            // visible at a time.
            var imagemSelecionado = CreateRadioImage("radio_button_selected.png", false);
            Grid.SetColumn(imagemSelecionado, 0);
            grid.Children.Add(imagemSelecionado);

            var imagemPadrao = CreateRadioImage("radio_button_default.png", true);
            Grid.SetColumn(imagemPadrao, 0);
            grid.Children.Add(imagemPadrao);

            var label = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.FromHex("#4B6A5F"),
                FontFamily = "Roboto",
                FontSize = 16
            };
            label.SetBinding(Label.TextProperty, new Binding("Value"));
            Grid.SetColumn(label, 1);
            grid.Children.Add(label);

            frame.Content = grid;
            return frame;
        }

        /// <summary>
        /// The style sets IsVisible to visivelPorPadrao, and the trigger flips it when IsSelected
        /// is true. For example, the default image (true) shows until its item is selected and then
        /// hides. The selected image (false) does the reverse.
        /// </summary>
        private static Image CreateRadioImage(string source, bool visivelPorPadrao)
        {
            var image = new Image
            {
                Source = ImageSource.FromFile(source),
                Aspect = Aspect.AspectFit,
                HeightRequest = 24,
                WidthRequest = 24,
                VerticalOptions = LayoutOptions.Center
            };

            var style = new Style(typeof(Image));
            var trigger = new DataTrigger(typeof(Image)) { Binding = new Binding("IsSelected"), Value = true };
            trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = !visivelPorPadrao });
            style.Triggers.Add(trigger);
            style.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = visivelPorPadrao });
            image.Style = style;

            return image;
        }
    }
}
