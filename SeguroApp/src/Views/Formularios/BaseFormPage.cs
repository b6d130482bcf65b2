using System.Collections.Generic;
using SeguroApp.Models;
using Xamarin.Forms;

namespace SeguroApp.Views.Formularios
{
    /// <summary>
    /// Base of the step-by-step form pages: the list of step pages, the group and step reached,
    /// and the step view on screen.
    /// </summary>
    public class BaseFormPage : ContentPage
    {
        protected IList<Pagina> paginas;
        protected View currentView;
        protected int currentGroup;
        protected int maxGroup;
        protected int maxStepFromGroup;

        /// <summary>
        /// Fills paginas first, so the derived constructor can read it.
        /// </summary>
        public BaseFormPage()
        {
            SetQuestionsFormulario();
        }

        public virtual void SetQuestionsFormulario()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
