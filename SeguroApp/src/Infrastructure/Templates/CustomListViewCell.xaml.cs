/*
 * List cell that shows a bindable Descricao text by copying it into its lblDescricao label each
 * time a non-null binding context is set.
 */
using SeguroApp.Infrastructure.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Infrastructure.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomListViewCell : ViewCell
    {
        /// <summary>
        /// Unless bound or set, the property holds the literal text "Descricao", and that is what
        /// the label shows.
        /// </summary>
        public static readonly BindableProperty DescricaoProperty = BindableProperty.Create(nameof(Descricao), typeof(string), typeof(CustomListViewCell), "Descricao", BindingMode.OneWay);

        public CustomListViewCell()
        {
            InitializeComponent();
        }

        public string Descricao
        {
            get => (string)GetValue(DescricaoProperty);
            set => SetValue(DescricaoProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext == null)
                return;

            // The label is written only here, so a later change to Descricao alone does not reach
            // it until the binding context changes again.
            lblDescricao.Text = Descricao;
        }
    }
}
