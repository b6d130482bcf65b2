/*
 * Paints a two-color linear gradient over the whole SkiaSharp surface each time its paint-surface
 * handler runs, left to right when Horizontal is true and top to bottom otherwise.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SeguroApp.Infrastructure.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GradientView : ContentView
    {
        /// <summary>
        /// These are plain properties, so setting them does not repaint the canvas by itself.
        /// </summary>
        public Color StartColor { get; set; }
        public Color EndColor { get; set; }
        public bool Horizontal { get; set; }

        public GradientView()
        {
            InitializeComponent();
        }

        private void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKCanvas canvas = args.Surface.Canvas;
            // Clearing first drops the previous frame's pixels before the new fill.
            canvas.Clear();
            SKColor[] colors = new SKColor[] { StartColor.ToSKColor(), EndColor.ToSKColor() };
            SKPoint start = new SKPoint(0, 0);
            // On a 300x100 surface the gradient runs from (0,0) to (300,0) when Horizontal, or to
            // (0,100) otherwise.
            SKPoint end = Horizontal ? new SKPoint(info.Width, 0) : new SKPoint(0, info.Height);
            // Null positions spread the two colors evenly from start to end, and Clamp holds the
            // edge colors beyond those points.
            SKShader shader = SKShader.CreateLinearGradient(start, end, colors, null, SKShaderTileMode.Clamp);
            SKPaint paint = new SKPaint { Style = SKPaintStyle.Fill, Shader = shader };
            canvas.DrawRect(new SKRect(0, 0, info.Width, info.Height), paint);
        }
    }
}
