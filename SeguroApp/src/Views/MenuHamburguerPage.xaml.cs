/*
 * Shows a side menu with today's date and a fixed list of six entries, and turns a tapped entry
 * into navigation. The constructor fills the list with MenuItemModel instances, and
 * OnMenuItemSelected matches the tapped entry's Text against the same string literals, so labels
 * must stay identical in both places. Most entries open modal pages, Home pops a modal page, and
 * Cotações pushes onto the navigation stack.
 */
using SeguroApp.Services.Interfaces;
using SeguroApp.ViewModels;
using SeguroApp.Views.Pages;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace SeguroApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuHamburguerPage : ContentPage
    {
        public MenuHamburguerPage()
        {


            this.InitializeComponent();
            BindingContext = new HelpModalPageViewModel(Navigation);
            NavigationPage.SetHasNavigationBar(this, false);

            DateTime date = DateTime.Now;
            // Day comes first and both day and month are zero-padded; the "/" in a custom format
            // is replaced by the current culture's date separator.
            var dateString = date.ToString("dd/MM/yyyy");
            dateLabel.Text = dateString;

            // Insertion order here is the display order in the list.
            var master_page_items = new List<MenuItemModel>();

            // These are the items that will be shown in the List

            master_page_items.Add(new MenuItemModel { Text = "Home", IconImageSource = "home.png"});
            master_page_items.Add(new MenuItemModel { Text = "Fale Conosco", IconImageSource = "phone.png" });
            master_page_items.Add(new MenuItemModel { Text = "Termos de Uso", IconImageSource = "list_solid.png" });
            master_page_items.Add(new MenuItemModel { Text = "Atendimento", IconImageSource = "online.png" });
            master_page_items.Add(new MenuItemModel { Text = "Política de Privacidade", IconImageSource = "round_privacy_tip.png" });
            master_page_items.Add(new MenuItemModel { Text = "Cotações", IconImageSource = "cotacao.png" });

            // Now set the List properties
            menuListView.ItemsSource = master_page_items;
        }

        // Event for Menu Item selection, here we are going to load the appropriate Page based on the model Text
        async void OnMenuItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null at the end raises this event again with a null item,
            // and this return keeps that second call from navigating.
            if (e.SelectedItem == null)
                return;

            var texto = (e.SelectedItem as MenuItemModel).Text;

            // There is no default case, so an unmatched Text only clears the selection.
            switch (texto)
            {
                case "Home":

                    await Navigation.PopModalAsync();

                    break;
                case "Fale Conosco":
                    // Only this entry and the privacy entry log an analytics event before
                    // navigating.
                    DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou Fale Conosco");

                    await Navigation.PushModalAsync(new WebViewPage("https://forms.office.com/Pages/ResponsePage.aspx?id=FORM_ID_PLACEHOLDER"));

                    break;
                case "Termos de Uso":
                    await Navigation.PushModalAsync(new WebViewPage("https://portal.example/Home/TermosDeUso"));

                    break;
                case "Atendimento":
                    // Wrapping the page in a NavigationPage gives the modal its own navigation
                    // stack for further pushes.
                    await Navigation.PushModalAsync(new NavigationPage(new TipoAtendimento()));

                    break;
                case "Política de Privacidade":
                    DependencyService.Get<IAnalyticsService>().TrackInfo("Clicou Políticas de Privacidade");
                   
                    await Navigation.PushModalAsync(new WebViewPage("https://portal.example/Home/PoliticaPrivacidade"));

                    break;
                case "Cotações":
                    // PushAsync, unlike the modal calls, needs this page to sit inside a
                    // NavigationPage.
                    await Navigation.PushAsync(new Cotacoes(false));
                    break;
            }

            //Deselect Item
            menuListView.SelectedItem = null;
        }

        /// <summary>
        /// Text is both the label shown in the list and the key the selection handler switches on.
        /// </summary>
        public class MenuItemModel
        {
            public string Text { get; set; }
            public string IconImageSource { get; set; }
        }
    }
}
