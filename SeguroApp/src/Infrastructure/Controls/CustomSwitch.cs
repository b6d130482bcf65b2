/*
 * Wraps a platform Switch in a Frame and exposes its state and colours as bindable properties. A
 * tap flows from the inner Switch's Toggled event into IsToggled. The change callback of IsToggled
 * then pushes the value back to the Switch and raises OnToggleChange. All four colour properties
 * share one callback that reapplies every colour at once.
 */
using System;
using Xamarin.Forms;

namespace SeguroApp.Infrastructure.Controls
{
    /// <summary>
    /// A Switch inside a framed background. OnToggleChange is raised with the new value whenever
    /// IsToggled changes, by a tap or by its binding.
    /// </summary>
    public class CustomSwitch : ContentView
    {
        /// <summary>
        /// The default is false, and the callback runs only when the value actually changes, so
        /// OnToggleChange is not raised for the initial state.
        /// </summary>
        public static readonly BindableProperty IsToggledProperty = BindableProperty.Create(
            nameof(IsToggled), typeof(bool), typeof(CustomSwitch), false, propertyChanged: IsToggledChanged);

        public static readonly BindableProperty ToggledBackgroundColorProperty = BindableProperty.Create(
            nameof(ToggledBackgroundColor), typeof(Color), typeof(CustomSwitch), Color.Default, propertyChanged: ColorsChanged);

        public static readonly BindableProperty ButtonFillColorProperty = BindableProperty.Create(
            nameof(ButtonFillColor), typeof(Color), typeof(CustomSwitch), Color.Default, propertyChanged: ColorsChanged);

        public static readonly BindableProperty OutlineColorProperty = BindableProperty.Create(
            nameof(OutlineColor), typeof(Color), typeof(CustomSwitch), Color.Default, propertyChanged: ColorsChanged);

        public static readonly BindableProperty SwitchBackgroundColorProperty = BindableProperty.Create(
            nameof(SwitchBackgroundColor), typeof(Color), typeof(CustomSwitch), Color.Default, propertyChanged: ColorsChanged);

        public event EventHandler<bool> OnToggleChange;

        private readonly Switch chave;
        private readonly Frame moldura;

        public CustomSwitch()
        {
            chave = new Switch();
            // This feeds back into IsToggledChanged, which sets the inner switch to the value it
            // already holds; the loop stops there because a bindable property raises no change
            // when set to its current value.
            chave.Toggled += (sender, e) => IsToggled = e.Value;
            // Zero padding and no shadow make the frame hug the switch, so OutlineColor and
            // SwitchBackgroundColor show only as a thin surround.
            moldura = new Frame { Padding = 0, HasShadow = false, Content = chave };
            Content = moldura;
        }

        public bool IsToggled
        {
            get => (bool)GetValue(IsToggledProperty);
            set => SetValue(IsToggledProperty, value);
        }

        public Color ToggledBackgroundColor
        {
            get => (Color)GetValue(ToggledBackgroundColorProperty);
            set => SetValue(ToggledBackgroundColorProperty, value);
        }

        public Color ButtonFillColor
        {
            get => (Color)GetValue(ButtonFillColorProperty);
            set => SetValue(ButtonFillColorProperty, value);
        }

        public Color OutlineColor
        {
            get => (Color)GetValue(OutlineColorProperty);
            set => SetValue(OutlineColorProperty, value);
        }

        public Color SwitchBackgroundColor
        {
            get => (Color)GetValue(SwitchBackgroundColorProperty);
            set => SetValue(SwitchBackgroundColorProperty, value);
        }

        static void IsToggledChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var customSwitch = (CustomSwitch)bindable;
            // Keeps the inner switch in step when a binding sets IsToggled directly, before
            // listeners are told.
            customSwitch.chave.IsToggled = (bool)newValue;
            customSwitch.OnToggleChange?.Invoke(customSwitch, (bool)newValue);
        }

        /// <summary>
        /// The track takes ToggledBackgroundColor when on, the knob ButtonFillColor; the frame
        /// around it is drawn in OutlineColor over SwitchBackgroundColor.
        /// </summary>
        static void ColorsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Reads all four properties rather than newValue, so changing one colour reapplies
            // them all from their current values. Until a colour is set, the Switch and Frame keep
            // their own defaults. Once any colour is set, every colour still unset is applied as
            // Color.Default.
            var customSwitch = (CustomSwitch)bindable;
            customSwitch.chave.OnColor = customSwitch.ToggledBackgroundColor;
            customSwitch.chave.ThumbColor = customSwitch.ButtonFillColor;
            customSwitch.moldura.BorderColor = customSwitch.OutlineColor;
            customSwitch.moldura.BackgroundColor = customSwitch.SwitchBackgroundColor;
        }
    }
}
