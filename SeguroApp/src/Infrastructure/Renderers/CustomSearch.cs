/*
 * A SearchBar subtype that adds no members of its own.
 */
using Xamarin.Forms;

namespace SeguroApp.Infrastructure.Renderers
{
    public class CustomSearch : SearchBar
    {
    }
}
