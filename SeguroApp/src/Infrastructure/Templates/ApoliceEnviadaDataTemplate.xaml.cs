/*
 * Reusable Xamarin.Forms view whose layout comes from its paired XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Infrastructure.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApoliceEnviadaDataTemplate : ContentView
    {
        public ApoliceEnviadaDataTemplate()
        {
            // Builds the XAML-defined content; without this call the view renders empty.
            InitializeComponent();
        }
    }
}
