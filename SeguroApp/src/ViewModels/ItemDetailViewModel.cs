/*
 * Holds one Item for a detail page and uses its Text as the title; a null item leaves Title null.
 */
using SeguroApp.DataStore.Interfaces;
using SeguroApp.Models;
using Xamarin.Forms;

namespace SeguroApp.ViewModels
{
    public class ItemDetailViewModel : BaseViewModel
    {
        public Item Item { get; set; }
        public ItemDetailViewModel(Item item = null)
        {
            Title = item?.Text;
            Item = item;
        }
    }
}
