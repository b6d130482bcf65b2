namespace SeguroApp.Infrastructure.Interfaces
{
    /// <summary>
    /// Marks a step view shown without the form's main stack (header and progress bar).
    /// </summary>
    public interface IPageWithoutContent
    {
    }
}
