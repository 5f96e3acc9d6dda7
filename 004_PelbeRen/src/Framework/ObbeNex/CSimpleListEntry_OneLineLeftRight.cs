/*
 * Describes one list row: subclasses supply the two texts and may override the fonts, colours,
 * background and check box state, and CreateDataTemplate builds a row whose controls bind to the
 * m_… properties by name. Each property calls its Get… method whenever it is read. The class
 * raises no change notifications, so a row shows the values read when it was bound. The check box
 * binding is two-way, so a user's change goes through the m_IsChecked setter to OnCheckedChanged.
 */
using Xamarin.Forms;

namespace ObbeNex.Base
{
    /// <summary>
    /// A list row with a text on the left and one on the right, each with its own font and colour,
    /// on the entry's background; optionally a check box in front whose changes go to
    /// OnCheckedChanged.
    /// </summary>
    public abstract class CSimpleListEntry_OneLineLeftRight
    {
        protected abstract string GetTextLeft();
        protected abstract string GetTextRight();

        protected virtual FontAttributes GetFontAttributesLeft() { return FontAttributes.None; }
        protected virtual FontAttributes GetFontAttributesRight() { return FontAttributes.None; }
        protected virtual Color GetTxtColorLeft() { return CColors.m_ColorForeground; }
        protected virtual Color GetTxtColorRight() { return CColors.m_ColorForeground; }
        protected virtual Color GetMainBkColor() { return Color.Transparent; }
        protected virtual bool GetIsChecked() { return false; }
        protected virtual bool GetIsCheckboxVisible() { return false; }
        protected virtual bool GetIsCheckboxEnabled() { return true; }

        /// <summary>
        /// The check box was set or cleared by the user; entries with a visible box handle it.
        /// </summary>
        protected virtual void OnCheckedChanged(bool bNewValue)
        {
            // Remembers the user's choice, so m_IsChecked returns it from now on instead of
            // GetIsChecked; an override that does not call the base leaves m_bChecked null, and
            // the getter keeps asking GetIsChecked.
            m_bChecked = bNewValue;
        }

        bool? m_bChecked;

        public string m_TextLeft => GetTextLeft();
        public string m_TextRight => GetTextRight();
        public FontAttributes m_FontAttributesLeft => GetFontAttributesLeft();
        public FontAttributes m_FontAttributesRight => GetFontAttributesRight();
        public Color m_TxtColorLeft => GetTxtColorLeft();
        public Color m_TxtColorRight => GetTxtColorRight();
        public Color MainBkColor => GetMainBkColor();
        public bool m_IsCheckboxVisible => GetIsCheckboxVisible();
        public bool m_IsCheckboxEnabled => GetIsCheckboxEnabled();

        public bool m_IsChecked
        {
            // Null means no change has been stored through the base OnCheckedChanged, so the
            // subclass's default applies.
            get { return m_bChecked ?? GetIsChecked(); }
            set
            {
                // Comparing with the current value means that when the binding writes back the
                // value the box already shows, OnCheckedChanged is not called again.
                if (value != m_IsChecked)
                    OnCheckedChanged(value);
            }
        }

        public override string ToString()
        {
            // A null text adds nothing, e.g. "Milch" and null give "Milch ".
            return GetTextLeft() + " " + GetTextRight();
        }

        public static DataTemplate CreateDataTemplate()
        {
            return new DataTemplate(() =>
            {
                var Box = new CheckBox { VerticalOptions = LayoutOptions.Center };
                // The paths are plain strings and must match the property names exactly; after a
                // rename the control keeps its default value and no error is raised.
                Box.SetBinding(VisualElement.IsVisibleProperty, "m_IsCheckboxVisible");
                Box.SetBinding(VisualElement.IsEnabledProperty, "m_IsCheckboxEnabled");
                Box.SetBinding(CheckBox.IsCheckedProperty, "m_IsChecked", BindingMode.TwoWay);

                Label Left = MFViewCell.CreateTransparentLabel("");
                // StartAndExpand gives the left label the spare width, which pushes the right
                // label to the end of the row.
                Left.HorizontalOptions = LayoutOptions.StartAndExpand;
                Left.SetBinding(Label.TextProperty, "m_TextLeft");
                Left.SetBinding(Label.FontAttributesProperty, "m_FontAttributesLeft");
                Left.SetBinding(Label.TextColorProperty, "m_TxtColorLeft");

                Label Right = MFViewCell.CreateTransparentLabel("");
                Right.HorizontalTextAlignment = TextAlignment.End;
                Right.SetBinding(Label.TextProperty, "m_TextRight");
                Right.SetBinding(Label.FontAttributesProperty, "m_FontAttributesRight");
                Right.SetBinding(Label.TextColorProperty, "m_TxtColorRight");

                var Zeile = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(4, 2), Children = { Box, Left, Right } };
                Zeile.SetBinding(VisualElement.BackgroundColorProperty, "MainBkColor");
                return new MFViewCell(Zeile);
            });
        }
    }
}
