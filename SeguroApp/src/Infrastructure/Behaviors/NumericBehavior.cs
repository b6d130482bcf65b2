/*
 * Keeps letters out of an Entry: attaching subscribes a static handler to TextChanged, detaching
 * unsubscribes it, and the handler drops the last character whenever the new text contains a
 * letter.
 */
using System.Linq;
using Xamarin.Forms;

namespace SeguroApp.Infrastructure.Behaviors
{
    public class NumericBehavior : Behavior<Entry>
    {
        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            // Unsubscribing stops the filtering once the behavior is removed from the Entry.
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        private static void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            // Null, empty or whitespace-only text skips the check, so clearing the field is
            // allowed.
            if (!string.IsNullOrWhiteSpace(args.NewTextValue))
            {
                // Any letter makes the value invalid, while digits, spaces and symbols all pass.
                var isValid = args.NewTextValue.ToCharArray().All(x => char.IsLetter(x) == false);

                ((Entry)sender).Text = isValid ? args.NewTextValue : args.NewTextValue.Remove(args.NewTextValue.Length - 1);
            }
        }
    }

}
