/*
 * An Editor subtype that adds no members of its own.
 */
using Xamarin.Forms;

namespace SeguroApp.Infrastructure.Renderers
{
    public class CustomEditor : Editor
    {

    }
}
