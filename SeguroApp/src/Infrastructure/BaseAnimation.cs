/*
 * Provides two view animations. Slide moves a view in from the side while widening it and fading
 * it in. ButtonEffect briefly shrinks a view and restores its size.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Threading.Tasks;
using System;

namespace SeguroApp.Infrastructure
{
    public class BaseAnimation
    {
        public static void Slide(IAnimatable owner, View view)
        {
            var animation = new Animation();
            var inAnimation = new Animation(v => view.TranslationX = v, 300, 0);
            var inSizeAnimation = new Animation(v => view.WidthRequest = v, 0, 300);
            var fadeAnimation = new Animation(v => view.Opacity = v, 0, 1);
            animation.Add(0, 1, inAnimation);
            animation.Add(0, 1, inSizeAnimation);
            // The fade uses only the first fifth of the 400 ms run, so opacity reaches 1 at 80 ms.
            // At 200 ms, translation and width both sit at 150.
            animation.Add(0, 0.2, fadeAnimation);
            animation.Commit(owner, "Slide", 16, 400, Easing.Linear, null);
        }

        public async static Task ButtonEffect(View view)
        {
            // The two scales are awaited in turn, so the task completes after about 100 ms.
            await view.ScaleTo(.9, 50, Easing.CubicOut);
            await view.ScaleTo(1, 50, Easing.CubicIn);
        }
    }
}
