/*
 * A reusable "next" button whose enabled state, caption and tap action are bindable properties.
 * Static change callbacks push each new enabled flag and caption into the named frame and label. A
 * tap runs the bound command.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Infrastructure.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NextButton : ContentView
    {
        public static BindableProperty ButtonIsEnabledProperty = BindableProperty.Create(
        "ButtonIsEnabled", typeof(bool), typeof(bool), null, BindingMode.TwoWay, propertyChanged: BtnIsEnableChanged);

        public static BindableProperty NextTextProperty = BindableProperty.Create(
        "NextText", typeof(string), typeof(string), null, BindingMode.OneWay, propertyChanged: NextTextChanged);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(NextButton));

        public NextButton()
        {
            InitializeComponent();
            // A binding that delivers the default (false) raises no change, so the first look is set here.
            BtnIsEnableChanged(this, null, ButtonIsEnabled);
        }

        /// <summary>
        /// Mirrors the flag onto the frame's IsEnabled and swaps colours. True gives the
        /// primary-colour background with white text; false gives a light gray background with
        /// slate-gray text.
        /// </summary>
        static void BtnIsEnableChanged(BindableObject bindable, object oldValue, object isEnabled)
        {
            var btnNext = (NextButton)bindable;
            btnNext.frmButton.IsEnabled = (bool)isEnabled;
            if ((bool)isEnabled)
            {
                btnNext.frmButton.BackgroundColor = AppSettings.PrimaryColor;
                btnNext.lblBtnText.TextColor = Color.White;
            }
            else
            {
                btnNext.frmButton.BackgroundColor = Color.LightGray;
                btnNext.lblBtnText.TextColor = Color.LightSlateGray;
            }
        }
        public bool ButtonIsEnabled
        {
            get { return (bool)GetValue(ButtonIsEnabledProperty); }
            set { SetValue(ButtonIsEnabledProperty, value); }
        }

        /// <summary>
        /// Each new caption is copied straight into the label. A null caption clears it.
        /// </summary>
        static void NextTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((NextButton)bindable).lblBtnText.Text = (string)newValue;
        }
        public string NextText
        {
            get { return (string)GetValue(NextTextProperty); }
            set { SetValue(NextTextProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// Runs the command with a null parameter, and only when one is bound and CanExecute(null)
        /// returns true. Otherwise the tap is ignored.
        /// </summary>
        private void OnButtonTapped(object s, System.EventArgs e)
        {
            if (Command != null && Command.CanExecute(null))
                Command.Execute(null);
        }
    }
}
