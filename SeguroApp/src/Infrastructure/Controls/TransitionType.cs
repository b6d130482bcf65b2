/*
 * Page transition kinds. None is -1 and Default is 0, so Fade is 1 and each later member counts up
 * by one in declaration order.
 */
namespace SeguroApp.Infrastructure.Controls
{
    public enum TransitionType
    {
        None = -1,
        Default = 0,
        Fade,
        Flip,
        Scale,
        SlideFromLeft,
        SlideFromRight,
        SlideFromTop,
        SlideFromBottom,
        Vertical,
        VerticalPath,
        DrillIn,
        DrillInPath,
        SlideRight,
        NavPagePath,
        SlideRightFadeOut,
        SlideRightFadeOutPath
    }
}
