/*
 * Draws a check or radio mark, centred and square, on a Skia canvas, reflecting the bindable
 * Checked value. A tap flips Checked, the property change repaints, and subclasses supply only
 * DrawMark.
 */
using ObbeNex.Base;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace ObbeNex.Controls.RadioButton
{
    /// <summary>
    /// A square canvas that draws a check or radio mark in the state of Checked; a tap toggles it
    /// (the binding is two-way, so the bound item follows).
    /// </summary>
    public abstract class BaseRadioCheckMarkCanvsaView : SKCanvasView
    {
        /// <summary>
        /// Two-way by default, so a tap written into Checked reaches the bound source; any change
        /// of the value redraws the surface.
        /// </summary>
        public static readonly BindableProperty CheckedProperty = BindableProperty.Create("Checked", typeof(bool), typeof(BaseRadioCheckMarkCanvsaView), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((BaseRadioCheckMarkCanvsaView)b).InvalidateSurface());

        public bool Checked
        {
            get { return (bool)GetValue(CheckedProperty); }
            set { SetValue(CheckedProperty, value); }
        }

        protected BaseRadioCheckMarkCanvsaView()
        {
            WidthRequest = HeightRequest = CCommon.DefaultIconSize;
            VerticalOptions = LayoutOptions.Center;
            PaintSurface += (s, e) =>
            {
                e.Surface.Canvas.Clear(BackgroundColor.ToSKColor());
                float size = System.Math.Min(e.Info.Width, e.Info.Height);
                // The mark box is 70% of the shorter side, centred: a 100x60 surface gives size
                // 60, a box at (29, 9) of 42x42, and a stroke 5 wide.
                var rc = SKRect.Create((e.Info.Width - size) / 2 + size * 0.15f, (e.Info.Height - size) / 2 + size * 0.15f, size * 0.7f, size * 0.7f);
                using (var paint = new SKPaint { Style = SKPaintStyle.Stroke, StrokeWidth = size / 12, Color = CColors.m_MFBlau.ToSKColor(), IsAntialias = true })
                    DrawMark(e.Surface.Canvas, rc, paint);
            };
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(OnTapped) });
        }

        protected virtual void OnTapped()
        {
            Checked = !Checked;
        }

        protected abstract void DrawMark(SKCanvas canvas, SKRect rc, SKPaint paint);
    }
}
