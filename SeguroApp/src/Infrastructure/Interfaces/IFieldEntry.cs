/*
 * Exposes whether a field has placeholder text, and that text.
 */
namespace SeguroApp.Infrastructure.Interfaces
{
    public interface IFieldEntry
    {
        bool HasPlaceHolder { get; }

        string PlaceHolder { get; }
    }
}
