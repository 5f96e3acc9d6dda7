using Xamarin.Forms;

namespace ObbeNex.Base
{
    /// <summary>
    /// A list row that is shown as one text; subclasses build the text in GetText.
    /// </summary>
    public abstract class CSimpleListEntry
    {
        protected abstract string GetText();

        /// <summary>
        /// The text the row template binds to.
        /// </summary>
        public string m_ListItemText
        {
            get { return GetText(); }
        }

        public override string ToString()
        {
            return GetText();
        }

        protected virtual Color GetBkColor()
        {
            return Color.Transparent;
        }

        protected virtual Color GetTextColor()
        {
            return CColors.m_ColorForeground;
        }

        protected virtual TextAlignment GetHorizontalTextAlignment()
        {
            return TextAlignment.Start;
        }

        public Color m_ListItemBkColor => GetBkColor();
        public Color m_ListItemTextColor => GetTextColor();
        public TextAlignment m_ListItemHorizontalTextAlignment => GetHorizontalTextAlignment();

        /// <summary>
        /// Row template that also takes the row's background, text colour and alignment from the
        /// entry; an optional label style and padding.
        /// </summary>
        public static DataTemplate CreateDataTemplate(LineBreakMode Mode, Style LabelStyle, Thickness? Padding)
        {
            return new DataTemplate(() =>
            {
                Label lbl = MFViewCell.CreateTransparentLabel("");
                lbl.LineBreakMode = Mode;
                if (LabelStyle != null)
                    lbl.Style = LabelStyle;
                lbl.SetBinding(Label.TextProperty, "m_ListItemText");
                lbl.SetBinding(Label.TextColorProperty, "m_ListItemTextColor");
                lbl.SetBinding(Label.HorizontalTextAlignmentProperty, "m_ListItemHorizontalTextAlignment");
                var Frame = new ContentView { Content = lbl, Padding = Padding ?? new Thickness(4, 2) };
                Frame.SetBinding(VisualElement.BackgroundColorProperty, "m_ListItemBkColor");
                // The entry's colour lies on top of the list's alternating row colour.
                return new MFViewCell(new ContentView { Content = Frame });
            });
        }

        public static DataTemplate CreateDataTemplate()
        {
            return new DataTemplate(() =>
            {
                Label lbl = MFViewCell.CreateTransparentLabel("");
                lbl.LineBreakMode = LineBreakMode.NoWrap;
                lbl.SetBinding(Label.TextProperty, "m_ListItemText");
                return new MFViewCell(lbl);
            });
        }
    }
}
