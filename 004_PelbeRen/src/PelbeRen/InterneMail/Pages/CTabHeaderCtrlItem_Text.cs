/*
 * Offers a tab with one growing text editor inside a scroll view, for the message text. Through
 * ITabbedDialogBase it tells the dialog whether text is required (NeedData) and whether usable
 * text is present (HasData), with an error message when it is not.
 */
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace PelbeRen.InterneMail.Pages
{
    /// <summary>
    /// Tab with a free text (the message). With bNeedData the page refuses to save an empty text.
    /// </summary>
    public class CTabHeaderCtrlItem_Text : CTabHeaderCtrlItem, ITabbedDialogBase
    {
        readonly bool m_bNeedData;
        /// <summary>
        /// AutoSize makes the editor grow with its text, while the surrounding ScrollView scrolls
        /// it.
        /// </summary>
        readonly Editor m_Editor = new Editor { AutoSize = EditorAutoSizeOption.TextChanges, VerticalOptions = LayoutOptions.FillAndExpand };

        public CTabHeaderCtrlItem_Text(PageBaseWithProgress _Parent, bool _bNeedData, string _Nachricht) : base("Text", null)
        {
            m_ParentContentPage = _Parent;
            m_bNeedData = _bNeedData;
            // A null message becomes an empty text, so GetText and HasData never see null from
            // here.
            m_Editor.Text = _Nachricht ?? "";
            m_Editor.FontSize = CCommon.DefaultCtrlFontSize;
            m_Content = new ScrollView { Content = m_Editor, VerticalOptions = LayoutOptions.FillAndExpand };
        }

        public void SetNachricht(string Nachricht)
        {
            m_Editor.Text = Nachricht ?? "";
        }

        public string GetText()
        {
            return m_Editor.Text ?? "";
        }

        public CTabHeaderCtrlItem GetTab()
        {
            return this;
        }

        public bool NeedData()
        {
            return m_bNeedData;
        }

        /// <summary>
        /// Text made only of spaces or line breaks counts as missing, e.g. "  \n" fails and "x"
        /// passes. On success the message stays empty.
        /// </summary>
        public bool HasData(out string Fehlermeldung)
        {
            Fehlermeldung = "";
            if (!string.IsNullOrWhiteSpace(GetText()))
                return true;
            Fehlermeldung = "Bitte einen Text eingeben.";
            return false;
        }
    }
}
