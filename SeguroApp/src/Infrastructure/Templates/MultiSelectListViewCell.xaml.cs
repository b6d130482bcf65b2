/*
 * A list cell that shows its Descricao text in a label, with a frame whose height is scaled from
 * the device screen.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Infrastructure.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultiSelectListViewCell : ViewCell
    {
        public static readonly BindableProperty DescricaoProperty = BindableProperty.Create(
            propertyName: "Descricao",
            returnType: typeof(string),
            declaringType: typeof(CustomListViewCell),
            defaultValue: "Descricao",
            defaultBindingMode: BindingMode.OneWay);

        public string Descricao
        {
            get { return (string)GetValue(DescricaoProperty); }
            set { SetValue(DescricaoProperty, value); }
        }

        public MultiSelectListViewCell()
        {
            InitializeComponent();
            // The frame height is the main display height divided by 40, so a display reported as
            // 2400 tall gives 60.
            frm_cell_multi.HeightRequest = DeviceDisplay.MainDisplayInfo.Height / 40;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The label takes Descricao only when a non-null binding context arrives. A later
            // change to Descricao alone does not update it, and until Descricao is set the label
            // shows the default text.
            if (BindingContext != null)
            {
                lblDescricao.Text = Descricao;
            }
        }
    }
}
