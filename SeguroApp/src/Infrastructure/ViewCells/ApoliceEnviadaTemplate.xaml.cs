namespace SeguroApp.Infrastructure.ViewCells {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApoliceEnviadaTemplate : ContentView {
        public ApoliceEnviadaTemplate() {
            InitializeComponent();
        }
    }
}
