/*
 * Holds a MenuItemType Id together with a Title string.
 */
namespace SeguroApp.Models
{
    public class HomeMenuItem
    {
        public MenuItemType Id { get; set; }

        public string Title { get; set; }
    }
}
