/*
 * A filter whose picker lists texts a subclass adds in AddValues; the list is rebuilt on every
 * CreateContent, while m_SelectedIndex carries the choice across rebuilds. A user change stores
 * the new index and calls SetFilterChanged. SaveState and ResetFromSavedState copy the index to
 * and from m_SavedIndex, so the choice can be put back to the last saved one.
 */
using System.Collections.Generic;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace ObbeNex.Base
{
    /// <summary>
    /// A filter picking one of the texts AddValues supplies (built when the filter is shown, so
    /// it can use the loaded data); index 0 is selected first.
    /// </summary>
    public abstract class CFilterItemView_StringPicker : CFilterItemView
    {
        public List<string> m_Values = new List<string>();
        public int m_SelectedIndex;
        int m_SavedIndex;

        protected CFilterItemView_StringPicker(PageBaseWithProgress _Parent, string _Title) : base(_Parent, _Title)
        {
        }

        protected abstract void AddValues(List<string> Array);

        public override View CreateContent()
        {
            m_Values = new List<string>();
            AddValues(m_Values);
            var Pck = new Picker { ItemsSource = m_Values, HorizontalOptions = LayoutOptions.FillAndExpand };
            // If the rebuilt list is shorter than the kept index (e.g. index 3 with only 2
            // values), the selection falls back to 0.
            if (m_SelectedIndex >= m_Values.Count)
                m_SelectedIndex = 0;
            // An empty list shows no selection (-1). This is set before the handler is attached,
            // so it raises no filter change.
            Pck.SelectedIndex = m_Values.Count > 0 ? m_SelectedIndex : -1;
            Pck.SelectedIndexChanged += (s, e) =>
            {
                // Ignores a cleared selection and a repeat of the same index, so SetFilterChanged
                // runs only on a real change.
                if (Pck.SelectedIndex < 0 || Pck.SelectedIndex == m_SelectedIndex)
                    return;
                m_SelectedIndex = Pck.SelectedIndex;
                SetFilterChanged();
            };
            return Pck;
        }

        public override void SaveState()
        {
            m_SavedIndex = m_SelectedIndex;
        }

        public override void ResetFromSavedState()
        {
            m_SelectedIndex = m_SavedIndex;
        }
    }
}
