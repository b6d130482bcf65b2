/*
 * Describes one page by its group index, its view index and the view Type, and starts it visible.
 * ShowPage and HidePage only flip IsVisible. The class raises no change notification, so a bound
 * UI does not learn of the flip on its own.
 */
using System;

namespace SeguroApp.Models
{
    public class Pagina
    {
        public Pagina(int indiceGrupo, int indiceView, Type view)
        {
            IndiceGrupo = indiceGrupo;
            IndiceView = indiceView;
            View = view;
            IsVisible = true;
        }

        public int IndiceGrupo { get; set; }
        public int IndiceView { get; set; }
        public Type View { get; set; }
        public bool IsVisible { get; set; }

        public void ShowPage()
        {
            IsVisible = true;
        }

        public void HidePage()
        {
            IsVisible = false;
        }
    }
}
