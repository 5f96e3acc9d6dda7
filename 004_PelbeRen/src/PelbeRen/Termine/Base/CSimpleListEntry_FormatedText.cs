using Xamarin.Forms;

namespace ObbeNex.Base
{
    /// <summary>
    /// Row template for entries that expose their text as a FormattedString "m_FormattedText".
    /// </summary>
    public static class CSimpleListEntry_FormatedText
    {
        public static DataTemplate CreateDataTemplate(LineBreakMode Mode, Style LabelStyle)
        {
            return new DataTemplate(() =>
            {
                Label lbl = MFViewCell.CreateTransparentLabel("");
                lbl.LineBreakMode = Mode;
                if (LabelStyle != null)
                    lbl.Style = LabelStyle;
                lbl.SetBinding(Label.FormattedTextProperty, "m_FormattedText");
                return new MFViewCell(lbl);
            });
        }
    }
}
