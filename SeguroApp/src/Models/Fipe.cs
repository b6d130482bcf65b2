/*
 * An empty class with only a parameterless constructor, holding no data.
 */
namespace SeguroApp.Models
{
    public class Fipe
    {
        public Fipe()
        {
        }
    }
}
