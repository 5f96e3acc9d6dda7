/*
 * Draws a check box mark: the square frame always, and a tick on top of it when Checked.
 */
using SkiaSharp;

namespace ObbeNex.Controls
{
    /// <summary>
    /// A check box: a square frame, with a tick when checked.
    /// </summary>
    public class CheckButtonDrawing : RadioButton.BaseRadioCheckMarkCanvsaView
    {
        protected override void DrawMark(SKCanvas canvas, SKRect rc, SKPaint paint)
        {
            canvas.DrawRect(rc, paint);
            if (Checked)
            {
                using (var path = new SKPath())
                {
                    // The tick runs from 20% across at mid-height down to 42% across and 80% down,
                    // then up to 85% across and 20% down, so it scales with rc.
                    path.MoveTo(rc.Left + rc.Width * 0.2f, rc.MidY);
                    path.LineTo(rc.Left + rc.Width * 0.42f, rc.Bottom - rc.Height * 0.2f);
                    path.LineTo(rc.Right - rc.Width * 0.15f, rc.Top + rc.Height * 0.2f);
                    canvas.DrawPath(path, paint);
                }
            }
        }
    }
}
