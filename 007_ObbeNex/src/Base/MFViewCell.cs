using Xamarin.Forms;

namespace ObbeNex.Base
{
    /// <summary>
    /// A list cell around one view, with helpers for labels that let the row colour show through.
    /// </summary>
    public class MFViewCell : ViewCell
    {
        public MFViewCell(View _View)
        {
            View = _View;
        }

        public static Label CreateTransparentLabel(string Text)
        {
            Label lbl = CCommon.CreateTextLabel(Text);
            lbl.BackgroundColor = Color.Transparent;
            return lbl;
        }

        public static LabelButton CreateTransparentLabelButton()
        {
            LabelButton lbl = CCommon.CreateTextLabelButton("");
            lbl.BackgroundColor = Color.Transparent;
            return lbl;
        }
    }
}
