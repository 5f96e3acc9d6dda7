/*
 * Builds the two-line list cell for a call. Each line is a transparent label bound by name to
 * m_Zeile1Text or m_Zeile2Text of the bound item. Long text is cut off at the end rather than
 * wrapped.
 */
using ObbeNex.Base;
using Xamarin.Forms;

namespace PelbeRen.Anrufmonitor.DataTemplates
{
    /// <summary>The list cell of a call: time and caller, then the number.</summary>
    public static class DataTemplate_Anrufliste
    {
        public static DataTemplate Create()
        {
            return new DataTemplate(() =>
            {
                Label Zeile1 = MFViewCell.CreateTransparentLabel("");
                Zeile1.LineBreakMode = LineBreakMode.TailTruncation;
                // The binding path is a plain string, so a renamed property leaves the label empty
                // without any error.
                Zeile1.SetBinding(Label.TextProperty, "m_Zeile1Text");
                Label Zeile2 = MFViewCell.CreateTransparentLabel("");
                Zeile2.LineBreakMode = LineBreakMode.TailTruncation;
                Zeile2.SetBinding(Label.TextProperty, "m_Zeile2Text");
                return new MFViewCell(new StackLayout { Orientation = StackOrientation.Vertical, Children = { Zeile1, Zeile2 } });
            });
        }
    }
}
