/*
 * A help modal that can be built three ways, each binding a HelpModalPageViewModel given this
 * page's Navigation and, in two cases, a title. The dictionary overload also replaces scrollHelp's
 * content with a single label that lists each key in bold followed by its value. Tapping terms of
 * use pushes a web page modally.
 */
using System;
using System.Collections.Generic;
using SeguroApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpCoberturaModalPage : ContentPage
    {
        public HelpCoberturaModalPage()
        {
            InitializeComponent();
            BindingContext = new HelpModalPageViewModel(Navigation);
	    }

        public HelpCoberturaModalPage(string title, string description)
        {
            InitializeComponent();
            BindingContext = new HelpModalPageViewModel(Navigation,title);

        }

        public HelpCoberturaModalPage(string title, IDictionary<string,string> descricaoCampos)
        {
            InitializeComponent();
            BindingContext = new HelpModalPageViewModel(Navigation, title);

            FormattedString fs = new FormattedString();

            Label descricaoHelp = new Label { FormattedText = fs };

            foreach (var campo in descricaoCampos)
            {
                fs.Spans.Add(new Span { Text = campo.Key, FontAttributes = FontAttributes.Bold });
                fs.Spans.Add(new Span { Text = campo.Value, FontAttributes = FontAttributes.None });

                // Two newline spans leave a blank line after every entry, including the last one.
                fs.Spans.Add(new Span { Text = Environment.NewLine});
                fs.Spans.Add(new Span { Text = Environment.NewLine});
            }

            // This replaces whatever scrollHelp held before, and an empty dictionary leaves an
            // empty label.
            scrollHelp.Content = descricaoHelp;
        }

        private async void OpenTermosUso_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new WebViewPage("https://portal.example/Home/TermosDeUso"));
        }
    }
}
