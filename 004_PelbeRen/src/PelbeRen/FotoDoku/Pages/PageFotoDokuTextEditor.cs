using ObbeNex.Pages;
using PelbeRen.FotoDoku.DocView;
using PelbeRen.FotoDoku.XmlElement;
using Xamarin.Forms;

namespace PelbeRen.FotoDoku.Pages
{
    /// <summary>
    /// Edits the text of one part (a note, or the caption of a photo); "OK" writes it into the part
    /// and marks the entry as changed, closing without "OK" drops the edit.
    /// </summary>
    public class PageFotoDokuTextEditor : PageBaseWithProgress
    {
        protected CFotoDokuItemView_BearbeitenBase m_View;
        readonly XmlElement_FotoDoku_SingleItem m_SingleItem;
        protected Editor m_Editor = new Editor { AutoSize = EditorAutoSizeOption.TextChanges, VerticalOptions = LayoutOptions.FillAndExpand };

        public PageFotoDokuTextEditor(CFotoDokuItemView_BearbeitenBase _View, XmlElement_FotoDoku_SingleItem _SingleItem)
        {
            m_View = _View;
            m_SingleItem = _SingleItem;
            if (m_SingleItem != null)
                m_Editor.Text = m_SingleItem.m_XmlSingleText.Value;
        }

        public override string GetPageTitle()
        {
            return m_SingleItem != null && m_SingleItem.HasFoto ? "Bildunterschrift" : "Text";
        }

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            base.AddContent(bIsHoriz, Parent);
            Parent.Children.Add(m_Editor);
        }

        protected override void AddShortcutMenueEintraege()
        {
            base.AddShortcutMenueEintraege();
            AddShortcutTextButton("OK", OnOk);
        }

        protected virtual void Uebernehmen(string Text)
        {
            m_SingleItem.m_XmlSingleText.Value = Text;
            m_View.SetModified();
        }

        async void OnOk()
        {
            Uebernehmen((m_Editor.Text ?? "").Trim());
            await CloseNow();
        }
    }

    /// <summary>A new note: "OK" adds the text as a new part on top (nothing for an empty text).</summary>
    public class PageFotoDokuTextEditor_NewText : PageFotoDokuTextEditor
    {
        public PageFotoDokuTextEditor_NewText(CFotoDokuItemView_BearbeitenBase _View) : base(_View, null)
        {
        }

        protected override void Uebernehmen(string Text)
        {
            if (Text.Length > 0)
                m_View.AddText(Text);
        }
    }
}
