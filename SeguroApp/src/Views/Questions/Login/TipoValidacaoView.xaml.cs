/*
 * A Xamarin.Forms view bound to a LoginViewModel that answers ChangeStep with a map from follow-up
 * view types to flags, chosen from the view model's IsLogin and IsEmailValidation values.
 */
using System.Collections.Generic;
using SeguroApp.Infrastructure.Interfaces;
using SeguroApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Views.Questions.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TipoValidacaoView : ContentView, IChangeStep
    {
        private readonly LoginViewModel _viewModel;

        public TipoValidacaoView(LoginViewModel viewModel)
        {
            InitializeComponent();
            // The same instance feeds the bindings and ChangeStep, so what the bindings set is
            // read back there.
            BindingContext = _viewModel = viewModel;
        }

        public IDictionary<System.Type, bool> ChangeStep()
        {
            var views = new Dictionary<System.Type, bool>();

            // When IsLogin is false, an empty dictionary is returned.
            if (_viewModel.IsLogin)
            {
                // Exactly one entry is true; for example, IsEmailValidation true yields EmailView
                // true and CelularView false.
                if (_viewModel.IsEmailValidation)
                {
                    views.Add(typeof(EmailView), true);
                    views.Add(typeof(CelularView), false);
                }
                else
                {
                    views.Add(typeof(EmailView), false);
                    views.Add(typeof(CelularView), true);
                }
            }

            return views;
        }
    }
}
