// Stands in for Xamarin.FFImageLoading.Forms (assembly FFImageLoading.Forms), which no registry
// here serves: the CachedImage the XAML places, an image view with its Source. Nothing is
// loaded or cached; the view holds the source for the device program to show.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage));

        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
    }
}
