/*
 * Builds a one-row Grid inside a clipping Frame. The gradient BoxView fills the first column and
 * the label spans both columns. The column widths are star-sized as Percentage and 1 − Percentage.
 * Every bindable property shares the Redraw callback, which rebuilds the columns, brush, corners
 * and text from the current values, so changing any one property repaints the whole bar.
 */
using System;
using Xamarin.Forms;

namespace SeguroApp.Infrastructure.Controls
{
    /// <summary>
    /// A rounded bar filled from the left with a gradient up to Percentage (0 to 1), with the
    /// value written over it as a whole percent, e.g. 0.3 shows "30%".
    /// </summary>
    public class GradientProgressBar : ContentView
    {
        /// <summary>
        /// Read as a fraction: 0.25 gives star widths 0.25 and 0.75, so the fill takes a quarter of
        /// the bar's width.
        /// </summary>
        public static readonly BindableProperty PercentageProperty = BindableProperty.Create(
            nameof(Percentage), typeof(float), typeof(GradientProgressBar), 0f, propertyChanged: Redraw);

        public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(
            nameof(BarBackgroundColor), typeof(Color), typeof(GradientProgressBar), Color.Default, propertyChanged: Redraw);

        public static readonly BindableProperty GradientStartColorProperty = BindableProperty.Create(
            nameof(GradientStartColor), typeof(Color), typeof(GradientProgressBar), Color.Default, propertyChanged: Redraw);

        public static readonly BindableProperty GradientEndColorProperty = BindableProperty.Create(
            nameof(GradientEndColor), typeof(Color), typeof(GradientProgressBar), Color.Default, propertyChanged: Redraw);

        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
            nameof(TextColor), typeof(Color), typeof(GradientProgressBar), Color.Default, propertyChanged: Redraw);

        public static readonly BindableProperty AlternativeTextColorProperty = BindableProperty.Create(
            nameof(AlternativeTextColor), typeof(Color), typeof(GradientProgressBar), Color.Default, propertyChanged: Redraw);

        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(
            nameof(CornerRadius), typeof(float), typeof(GradientProgressBar), 0f, propertyChanged: Redraw);

        /// <summary>
        /// Passed to the label unchanged; -1 leaves the label at its own default size until a value
        /// is set.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(
            nameof(FontSize), typeof(double), typeof(GradientProgressBar), -1d, propertyChanged: Redraw);

        private readonly Frame barra;
        private readonly Grid grade;
        private readonly BoxView preenchimento;
        private readonly Label texto;

        public GradientProgressBar()
        {
            preenchimento = new BoxView();
            texto = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
            grade = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
            // The fill and the text share cell 0,0, with the text stacked on top of the fill.
            grade.Children.Add(preenchimento, 0, 0);
            grade.Children.Add(texto, 0, 0);
            // Spanning both columns centres the percentage over the whole bar, not over the filled
            // part, whatever the fill width.
            Grid.SetColumnSpan(texto, 2);
            // Clipping trims the fill's corners to the frame's rounded outline when the fill
            // reaches either end.
            barra = new Frame { Padding = 0, HasShadow = false, IsClippedToBounds = true, Content = grade };
            Content = barra;
            // Property callbacks do not run for default values, so this first call sets up the
            // columns, brush and "0%" text before any property is set.
            Redraw(this, null, null);
        }

        public float Percentage
        {
            get => (float)GetValue(PercentageProperty);
            set => SetValue(PercentageProperty, value);
        }

        public Color BarBackgroundColor
        {
            get => (Color)GetValue(BarBackgroundColorProperty);
            set => SetValue(BarBackgroundColorProperty, value);
        }

        public Color GradientStartColor
        {
            get => (Color)GetValue(GradientStartColorProperty);
            set => SetValue(GradientStartColorProperty, value);
        }

        public Color GradientEndColor
        {
            get => (Color)GetValue(GradientEndColorProperty);
            set => SetValue(GradientEndColorProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        /// <summary>
        /// Text colour while the fill is under half, when the centred text sits on the bare bar.
        /// </summary>
        public Color AlternativeTextColor
        {
            get => (Color)GetValue(AlternativeTextColorProperty);
            set => SetValue(AlternativeTextColorProperty, value);
        }

        public float CornerRadius
        {
            get => (float)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        static void Redraw(BindableObject bindable, object oldValue, object newValue)
        {
            var progressBar = (GradientProgressBar)bindable;
            var percentage = progressBar.Percentage;

            // A new collection replaces the old one on each redraw. With 0.7 the columns are 0.7*
            // and 0.3*, so the fill takes 70% of the width.
            progressBar.grade.ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = new GridLength(percentage, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1 - percentage, GridUnitType.Star) }
            };
            // The gradient runs left to right across the filled column only, so the full span from
            // start to end colour is always visible however short the fill.
            progressBar.preenchimento.Background = new LinearGradientBrush(new GradientStopCollection
            {
                new GradientStop(progressBar.GradientStartColor, 0),
                new GradientStop(progressBar.GradientEndColor, 1)
            }, new Point(0, 0), new Point(1, 0));
            // The fill and the frame get the same radius, so the rounded left end of the fill
            // lines up with the bar's outline.
            progressBar.preenchimento.CornerRadius = progressBar.CornerRadius;
            progressBar.barra.CornerRadius = progressBar.CornerRadius;
            progressBar.barra.BackgroundColor = progressBar.BarBackgroundColor;
            // Percentage times 100 is rounded to a whole number, so 0.456 shows "46%".
            progressBar.texto.Text = $"{Math.Round(percentage * 100)}%";
            progressBar.texto.FontSize = progressBar.FontSize;
            // The text switches colour at exactly 0.5, where the centred label starts to sit over
            // the fill; 0.49 uses AlternativeTextColor and 0.5 uses TextColor.
            progressBar.texto.TextColor = percentage >= 0.5 ? progressBar.TextColor : progressBar.AlternativeTextColor;
        }
    }
}
