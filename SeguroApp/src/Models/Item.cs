/*
 * A plain holder for string Id, Text and Description values.
 */
namespace SeguroApp.Models
{
    public class Item
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }
    }
}
