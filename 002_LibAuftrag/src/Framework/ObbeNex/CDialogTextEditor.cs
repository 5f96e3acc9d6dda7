using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ObbeNex.Base
{
    /// <summary>A dialog to edit a text; OK hands the text to the callback, whose result decides whether the dialog closes.</summary>
    public class CDialogBaseTextEditor : CDialogBaseCtrl
    {
        public delegate Task<CSuccessResult> T_OnNewStringValue(string strNewValue);

        readonly T_OnNewStringValue m_OnNewStringValue;
        protected readonly InputView m_Eingabe;

        protected CDialogBaseTextEditor(InputView _Eingabe, string Text, string Title, T_OnNewStringValue _OnNewStringValue) : base(Title, false)
        {
            m_Eingabe = _Eingabe;
            m_Eingabe.Text = Text ?? "";
            m_OnNewStringValue = _OnNewStringValue;
            Add(m_Eingabe);
        }

        public override Task<CSuccessResult> CanCloseDialogWithOK()
        {
            return m_OnNewStringValue(m_Eingabe.Text ?? "");
        }
    }

    /// <summary>Text editor with one line.</summary>
    public class CDialogSingleLineTextEditor : CDialogBaseTextEditor
    {
        public CDialogSingleLineTextEditor(string Text, string Title, T_OnNewStringValue _OnNewStringValue)
            : base(new Entry { HorizontalOptions = LayoutOptions.FillAndExpand }, Text, Title, _OnNewStringValue)
        {
        }
    }

    /// <summary>
    /// Text editor with several lines and, when proposals exist, a "Vorschläge" button that hands
    /// the editor and the proposals (their labels and the texts to insert) to OnShowVorschlaege.
    /// </summary>
    public class CDialogTextEditorMitVorschlaegen : CDialogBaseTextEditor
    {
        public delegate void T_OnShowVorschlaege(Editor Editor, List<string> Vorschlaege_Bezeichnungen, List<string> Vorschlaege_TextFallsAbweichend);

        public CDialogTextEditorMitVorschlaegen(string Text, string Title, T_OnNewStringValue _OnNewStringValue, T_OnShowVorschlaege OnShowVorschlaege, List<string> Vorschlaege_Bezeichnungen, List<string> Vorschlaege_TextFallsAbweichend)
            : base(new Editor { AutoSize = EditorAutoSizeOption.TextChanges, HeightRequest = 150, HorizontalOptions = LayoutOptions.FillAndExpand }, Text, Title, _OnNewStringValue)
        {
            if (OnShowVorschlaege != null && Vorschlaege_Bezeichnungen != null && Vorschlaege_Bezeichnungen.Count > 0)
                Add(CCommon.CreateButton("Vorschläge", () => OnShowVorschlaege((Editor)m_Eingabe, Vorschlaege_Bezeichnungen, Vorschlaege_TextFallsAbweichend ?? new List<string>())));
        }
    }
}
