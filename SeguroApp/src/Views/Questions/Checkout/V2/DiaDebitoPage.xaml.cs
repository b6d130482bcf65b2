/*
 * Checkout page where the user picks the day for the account debit, bound to a
 * CheckoutPageViewModel handed in by the constructor. When it appears it syncs the continue-button
 * state, loads the day options, then sends a conversion metric and an analytics tag in the
 * background. Picking an item clears IsSelected on every option, marks the chosen one and
 * recomputes IsEnabled. The button pushes ParcelasPage with the same view model only while
 * IsEnabled holds. A template built in code draws each option and switches its look from the
 * option's IsSelected.
 */
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels.Formularios;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Checkout.V2
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DiaDebitoPage : ContentPage
    {
        /// <summary>
        /// Same instance is passed on to ParcelasPage, so choices made here carry into the next
        /// step.
        /// </summary>
        private CheckoutPageViewModel _viewModel;

        public DiaDebitoPage(CheckoutPageViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = _viewModel = viewModel;
        }

        protected async override void OnAppearing()
        {
            // Sets the button state before the options load, so a day already selected (for
            // example when coming back from the next page) keeps the button enabled.
            _viewModel.IsEnabled = _viewModel.IsDiaSelecionado;

            // Awaited so the options are loaded before the metrics are sent and before
            // base.OnAppearing runs.
            await _viewModel.GetDiasDebitoEmConta();

            // Not awaited, so the page does not wait for the metric to be sent.
            Task.Run(() => _viewModel.SendMetricaConversao("Entrou na Tela Dia de Pagamento"));
            // Guid.Parse throws unless Chave is a GUID string; that happens inside the task, not
            // on the page.
            Task.Run(() => DependencyService.Get<IAnalyticsService>().SendTag("Entrou na Tela Dia de Pagamento", _viewModel.Cotacao.PerfilId, Guid.Parse(_viewModel.Cotacao.Chave)));

            base.OnAppearing();
        }

        private void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Select is lazy; ToList forces it to run over every option, and without it no flag
            // would be reset.
            _viewModel.OpcoesDiasPagamento.Select(c => { c.IsSelected = false; return c; }).ToList();

            // FirstOrDefault gives null when the selection is empty, for example after it has been
            // cleared.
            var item = (ChaveValorViewModel)e.CurrentSelection.ToList().FirstOrDefault();

            if (item != null)
                item.IsSelected = true;

            // With a null item the message ends in an empty value.
            Task.Run(() => _viewModel.SendMetricaConversao($"Selecionou Dia de Pagamento {item?.Value}"));

            // Recomputed after the flags change so the button follows the new selection.
            _viewModel.IsEnabled = _viewModel.IsDiaSelecionado;
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // Taps while disabled do nothing.
            if (_viewModel.IsEnabled)
                await Navigation.PushAsync(new ParcelasPage(_viewModel));
        }

        /// <summary>
        /// Each row the template creates binds to one option's IsSelected and Value.
        /// </summary>
        private static DataTemplate CreateOpcaoDiaTemplate()
        {
            return new DataTemplate(() =>
            {
                var frame = new Frame
                {
                    Padding = new Thickness(10),
                    BorderColor = Color.FromHex("#EBEFED"),
                    BackgroundColor = Color.White,
                    HasShadow = false
                };

                // A selected row gets a tinted background, no border and square corners.
                var selecionadoTrigger = new DataTrigger(typeof(Frame))
                {
                    Binding = new Binding("IsSelected"),
                    Value = "True"
                };
                selecionadoTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#EBFAF5") });
                selecionadoTrigger.Setters.Add(new Setter { Property = Frame.BorderColorProperty, Value = Color.Transparent });
                selecionadoTrigger.Setters.Add(new Setter { Property = Frame.CornerRadiusProperty, Value = 0f });
                frame.Triggers.Add(selecionadoTrigger);

                var naoSelecionadoTrigger = new DataTrigger(typeof(Frame))
                {
                    Binding = new Binding("IsSelected"),
                    Value = "False"
                };
                naoSelecionadoTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
                frame.Triggers.Add(naoSelecionadoTrigger);

                var grid = new Grid { VerticalOptions = LayoutOptions.CenterAndExpand };
                // Star widths of 5 and 80 give the radio column 5/85 of the row width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80, GridUnitType.Star) });

                var imagemSelecionada = new Image
                {
                    Source = "radio_button_selected.png",
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 24,
                    WidthRequest = 24,
                    VerticalOptions = LayoutOptions.Center
                };
                // Both radio images sit in the same cell; the selected image is hidden by default
                // and shown when IsSelected is true.
                var estiloSelecionada = new Style(typeof(Image));
                estiloSelecionada.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                var triggerSelecionada = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("IsSelected"),
                    Value = "True"
                };
                triggerSelecionada.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                estiloSelecionada.Triggers.Add(triggerSelecionada);
                imagemSelecionada.Style = estiloSelecionada;
                grid.Children.Add(imagemSelecionada, 0, 0);

                var imagemPadrao = new Image
                {
                    Source = "radio_button_default.png",
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 24,
                    WidthRequest = 24,
                    VerticalOptions = LayoutOptions.Center
                };
                // The default image uses the reverse rule, so only one of the two images is
                // visible at a time.
                var estiloPadrao = new Style(typeof(Image));
                estiloPadrao.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                var triggerPadrao = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("IsSelected"),
                    Value = "True"
                };
                triggerPadrao.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                estiloPadrao.Triggers.Add(triggerPadrao);
                imagemPadrao.Style = estiloPadrao;
                grid.Children.Add(imagemPadrao, 0, 0);

                var label = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Color.FromHex("#4B6A5F"),
                    FontFamily = "Roboto",
                    FontSize = 16
                };
                // The text is the option's Value, the same value the selection metric reports.
                label.SetBinding(Label.TextProperty, "Value");
                grid.Children.Add(label, 1, 0);

                frame.Content = grid;
                return frame;
            });
        }
    }
}
