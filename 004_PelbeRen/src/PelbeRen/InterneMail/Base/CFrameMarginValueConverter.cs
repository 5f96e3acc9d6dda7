/*
 * Scales a relative Thickness by the mail view's width, so a margin of 0.2 becomes a fifth of the
 * width: with a width of 400 it is 80 points. Before the view has a positive width, 360 is used
 * instead. ConvertBack divides by the same width, and any value that is not a Thickness turns into
 * a zero margin.
 */
using System;
using System.Globalization;
using PelbeRen.InterneMail.DocView;
using Xamarin.Forms;

namespace PelbeRen.InterneMail.Base
{
    /// <summary>
    /// Turns a margin given as shares of the list width (e.g. 0.2 = a fifth) into points, using
    /// the mail view's current width.
    /// </summary>
    public class CFrameMarginValueConverter : IValueConverter
    {
        readonly CInterneMailView m_Parent;

        public CFrameMarginValueConverter(CInterneMailView _Parent)
        {
            m_Parent = _Parent;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Thickness Rel))
                return new Thickness(0);
            double Breite = m_Parent.Width > 0 ? m_Parent.Width : 360;
            return new Thickness(Rel.Left * Breite, Rel.Top * Breite, Rel.Right * Breite, Rel.Bottom * Breite);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Thickness Abs))
                return new Thickness(0);
            double Breite = m_Parent.Width > 0 ? m_Parent.Width : 360;
            return new Thickness(Abs.Left / Breite, Abs.Top / Breite, Abs.Right / Breite, Abs.Bottom / Breite);
        }
    }
}
