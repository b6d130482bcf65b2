/*
 * Lets the user pick one service type from a list and continue to a description page. The view
 * model created in the constructor is the page's binding context and is shared with the next page.
 * OnAppearing calls its GetAtendimentos and sets IsEnabled to false. A selection change marks only
 * the chosen option's IsSelected and sets IsEnabled to true, and the button pushes
 * DescricaoAtendimento with that same view model. CriarTemplateOpcao builds an item layout whose
 * look is driven by each option's IsSelected through data triggers.
 */
namespace SeguroApp.Views.Pages
{
    using System;
    using System.Linq;
    using SeguroApp.ViewModels.Formularios;
    using SeguroApp.ViewModels.Pages;
    using SeguroApp.Views.Pages.Atendimento;
    using Xamarin.Forms;

    public partial class TipoAtendimento : ContentPage
    {
        #region Atributtes
        /// <summary>
        /// Created once in the constructor and kept for the page's lifetime, so the selection flags
        /// and IsEnabled set here are what the next page receives.
        /// </summary>
        private AtendimentoViewModel _viewModel;

        #endregion

        public TipoAtendimento()
        {
            this.InitializeComponent();
            // The chained assignment makes the binding context and the field the same instance,
            // and the page's Navigation is handed to the view model.
            this.BindingContext = _viewModel = new AtendimentoViewModel(this.Navigation);
            // With the navigation bar hidden, VoltarCommand is the page's own way back.
            NavigationPage.SetHasNavigationBar(this, false);
        }

        #region Override

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including a return from the description page, and
            // IsEnabled is reset to false afterwards each time.
            _viewModel.GetAtendimentos();
            _viewModel.IsEnabled = false;
        }

        #endregion

        #region Events  

        async void VoltarCommand(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        private void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Select is lazy, so ToList forces it to run and clear every option's IsSelected
            // before the new one is set; without it nothing would be reset.
            _viewModel.OpcoesAtendimento.Select(c => { c.IsSelected = false; return c; }).ToList();
            // FirstOrDefault yields null when the selection is empty, which the check below
            // handles; a non-null item that is not a ChaveValorViewModel would throw on the cast.
            var selecionado = (ChaveValorViewModel)e.CurrentSelection.FirstOrDefault();
            if (selecionado != null)
            {
                selecionado.IsSelected = true;
            }
            _viewModel.IsEnabled = true;
        }

        async void MyButton_Clicked(object sender, EventArgs e)
        {
            // Passing the same view model instance carries the chosen option forward.
            await Navigation.PushAsync(new DescricaoAtendimento(_viewModel));
        }

        #endregion

        #region Templates

        private static DataTemplate CriarTemplateOpcao()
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

                // The two triggers on IsSelected switch the frame to a tinted, borderless, square
                // style when true and back to a white background when false.
                var selecionadoTrigger = new DataTrigger(typeof(Frame))
                {
                    Binding = new Binding("IsSelected"),
                    Value = true
                };
                selecionadoTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#EBFAF5") });
                selecionadoTrigger.Setters.Add(new Setter { Property = Frame.BorderColorProperty, Value = Color.Transparent });
                selecionadoTrigger.Setters.Add(new Setter { Property = Frame.CornerRadiusProperty, Value = 0f });
                frame.Triggers.Add(selecionadoTrigger);

                var naoSelecionadoTrigger = new DataTrigger(typeof(Frame))
                {
                    Binding = new Binding("IsSelected"),
                    Value = false
                };
                naoSelecionadoTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
                frame.Triggers.Add(naoSelecionadoTrigger);

                var grid = new Grid { VerticalOptions = LayoutOptions.CenterAndExpand };
                // Star widths split the row 5:80; for example, 340 units of width gives 20 to the
                // radio icon and 320 to the text.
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
                // This style defaults IsVisible to false and the trigger turns it on when
                // IsSelected is true; the default icon below uses the reverse, so of the two icons
                // stacked in column 0 only one shows.
                var estiloSelecionada = new Style(typeof(Image));
                var mostrarSelecionada = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("IsSelected"),
                    Value = true
                };
                mostrarSelecionada.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                estiloSelecionada.Triggers.Add(mostrarSelecionada);
                estiloSelecionada.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                imagemSelecionada.Style = estiloSelecionada;
                Grid.SetColumn(imagemSelecionada, 0);
                grid.Children.Add(imagemSelecionada);

                var imagemPadrao = new Image
                {
                    Source = "radio_button_default.png",
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 24,
                    WidthRequest = 24,
                    VerticalOptions = LayoutOptions.Center
                };
                var estiloPadrao = new Style(typeof(Image));
                var ocultarPadrao = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("IsSelected"),
                    Value = true
                };
                ocultarPadrao.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                estiloPadrao.Triggers.Add(ocultarPadrao);
                estiloPadrao.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                imagemPadrao.Style = estiloPadrao;
                Grid.SetColumn(imagemPadrao, 0);
                grid.Children.Add(imagemPadrao);

                var texto = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Color.FromHex("#4B6A5F"),
                    FontFamily = "Roboto",
                    FontSize = 16
                };
                // The label shows each option's Value property.
                texto.SetBinding(Label.TextProperty, "Value");
                Grid.SetColumn(texto, 1);
                grid.Children.Add(texto);

                frame.Content = grid;
                return frame;
            });
        }

        #endregion
    }
}
