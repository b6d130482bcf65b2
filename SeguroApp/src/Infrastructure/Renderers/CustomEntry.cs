/*
 * An Entry that applies a character mask as the user types. Setting Mask records every character
 * other than 'X' as a literal at its index; each text change then drops input longer than the mask
 * and inserts any missing literal at its index. The entry is centred and sized to the main page's
 * width at construction.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace SeguroApp.Infrastructure.Renderers
{
    public class CustomEntry : Entry
    {
        /// <summary>
        /// Maps mask index to literal character; null when Mask is empty, which turns masking off.
        /// </summary>
        private IDictionary<int, char> _positions;

        public static readonly BindableProperty MaskProperty = BindableProperty.Create("Mask", typeof(string), typeof(CustomEntry), "", BindingMode.OneWay, propertyChanged: (b, o, n) => ((CustomEntry)b).SetPositions());

        public string Mask
        {
            get => GetValue(MaskProperty).ToString();
            // The literal positions are rebuilt by MaskProperty's propertyChanged, so a bound Mask
            // takes effect too.
            set => SetValue(MaskProperty, value);
        }

        public CustomEntry()
        {
            this.WidthRequest = Xamarin.Forms.Application.Current.MainPage.Width;
            this.HorizontalTextAlignment = TextAlignment.Center;
            TextChanged += OnEntryTextChanged;
        }

        private void SetPositions()
        {
            if (string.IsNullOrEmpty(Mask))
            {
                _positions = null;

                return;
            }

            var dic = new Dictionary<int, char>();

            for (var i = 0; i < Mask.Length; i++)
            {
                if (Mask[i] != 'X')
                {
                    dic.Add(i, Mask[i]);
                }
            }

            _positions = dic;
        }

        /// <summary>
        /// Subscribed in the constructor, so the mask is applied whenever Text changes.
        /// </summary>
        private void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            var entry = sender as Entry;

            if (entry == null)
            {
                return;
            }

            var text = entry?.Text;
            

            if (string.IsNullOrWhiteSpace(text) || _positions == null)
            {
                return;
            }

            // Assigning Text raises TextChanged again, so the handler re-enters with the shortened
            // text.
            if (text.Length > Mask.Length)
            {
                entry.Text = text.Remove(text.Length - 1);
                return;
            }

            // Example with mask "XX/XX" and text "123": index 2 holds '3', not '/', so '/' is
            // inserted giving "12/3"; each literal is checked against the text as changed by
            // earlier insertions.
            foreach (var position in _positions)
            {
                if (text.Length < position.Key + 1)
                {
                    continue;
                }

                var newChar = position.Value.ToString();
                var oldChar = text.Substring(position.Key, 1);

                if (oldChar != newChar)
                {
                    text = text.Insert(position.Key, newChar);
                }
            }

            // Assigning only on change lets the re-raised TextChanged settle: in the example
            // above, the second pass finds '/' already at index 2 and assigns nothing.
            if (entry?.Text != text)
            {
                entry.Text = text;
            }
        }
    }
}
