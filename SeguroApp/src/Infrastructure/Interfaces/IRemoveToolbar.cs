namespace SeguroApp.Infrastructure.Interfaces
{
    /// <summary>
    /// Marks a step view shown without the form's toolbar.
    /// </summary>
    public interface IRemoveToolbar
    {
    }
}
