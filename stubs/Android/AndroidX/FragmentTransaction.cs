// Stands in for AndroidX.Fragment.App.FragmentTransaction: keeps the custom animation ids set.
namespace AndroidX.Fragment.App
{
    public class FragmentTransaction : Java.Lang.Object
    {
        public int[] CustomAnimations { get; private set; }

        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit)
        {
            CustomAnimations = new[] { enter, exit, popEnter, popExit };
            return this;
        }
    }
}
