namespace SeguroApp.Models
{
    /// <summary>
    /// Values a menu entry can point to. HomeMenuItem.Id stores one of them.
    /// </summary>
    public enum MenuItemType
    {
        Browse,
        NovaCotacao
    }
    public class HomeMenuItem
    {
        public MenuItemType Id { get; set; }

        public string Title { get; set; }
    }
}
