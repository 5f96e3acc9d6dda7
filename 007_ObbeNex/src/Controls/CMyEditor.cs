using Xamarin.Forms;
using ObbeNex.Controls;

namespace ObbeNex.Controls
{
    /// <summary>
    /// A multi-line editor. m_bSetCursorToBeginWhenFocused asks the platform's editor renderer to
    /// put the cursor at the start when the editor gets the focus (Forms' Editor has no cursor
    /// position of its own).
    /// </summary>
    public class CMyEditor : Editor
    {
        public bool m_bSetCursorToBeginWhenFocused;
    }

    /// <summary>The frame around a CMyEditor that pages put into their layout; GetView gives the editor.</summary>
    public class CMyEditorMantel
    {
        readonly CMyEditor m_Editor;

        public CMyEditorMantel(CMyEditor _Editor)
        {
            m_Editor = _Editor;
        }

        public CMyEditor GetView()
        {
            return m_Editor;
        }
    }
}

namespace ObbeNex.Base
{
    public static partial class CCommon
    {
        /// <summary>An editor with the given text that grows with its content and fills the width.</summary>
        public static CMyEditorMantel CreateMyEditor(string Text)
        {
            return new CMyEditorMantel(new CMyEditor { Text = Text ?? "", AutoSize = EditorAutoSizeOption.TextChanges, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand });
        }
    }
}
