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
