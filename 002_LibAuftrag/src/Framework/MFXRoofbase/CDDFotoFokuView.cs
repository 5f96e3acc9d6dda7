/*
 * Shows and edits the photos of a photo documentation in a ListView and passes itself to the item
 * template as the IFotoDokuClicked handler. GetMainView builds the list and fills it. Every edit
 * changes m_FotoDoku's item list in place, calls SetModified, which is empty here so subclasses
 * can record the change, and refills the view through Zeigen. The static
 * CreateSingleItemArrayVonFotos turns photo files into items that hold the image as base64
 * together with its lower-case extension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ObbeNex.AlmeNo;
using ObbeNex.Base;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace MFXRoofbase.FotoDoku
{
    /// <summary>
    /// The list of a photo documentation (m_FotoDoku: photos stored as base64 with a text line and
    /// an optional voice note). A tap on a photo shows it, a tap on the text edits it, the option
    /// button offers "Text bearbeiten" and "Löschen"; every change calls SetModified.
    /// </summary>
    public class CDDFotoFokuView : IFotoDokuClicked
    {
        protected PageBaseWithProgress m_Parent;
        public XmlElement_ReSyncVonPC_FotoDokuItem m_FotoDoku = new XmlElement_ReSyncVonPC_FotoDokuItem();
        /// <summary>
        /// Null until GetMainView builds it; Zeigen does nothing before then, and earlier edits
        /// show once the view exists.
        /// </summary>
        ListView m_ListView;

        public CDDFotoFokuView(PageBaseWithProgress _Parent)
        {
            m_Parent = _Parent;
        }

        /// <summary>Photo files (paths in the app data) as items, newest first as given; unreadable files are left out.</summary>
        public static async Task<List<XmlElement_ReSyncVonPC_FotoDoku_SingleItem>> CreateSingleItemArrayVonFotos(PageBaseWithProgress Parent, List<CRelPath> RelPathArray)
        {
            var Result = new List<XmlElement_ReSyncVonPC_FotoDoku_SingleItem>();
            foreach (CRelPath RelPath in RelPathArray)
            {
                string File = RelPath.GetFullname();
                if (!System.IO.File.Exists(File))
                    continue;
                var Item = new XmlElement_ReSyncVonPC_FotoDoku_SingleItem();
                Item.m_XmlFotoDirektBase64.Value = Convert.ToBase64String(await System.IO.File.ReadAllBytesAsync(File));
                // The type is the extension without the dot, in lower case, e.g. "IMG_1.JPG" gives
                // "jpg".
                Item.m_XmlFotoDirektBase64Type.Value = Path.GetExtension(File).TrimStart('.').ToLowerInvariant();
                Result.Add(Item);
            }
            return Result;
        }

        public virtual void SetModified()
        {
        }

        protected virtual bool KannEditieren()
        {
            return true;
        }

        public virtual bool HasOptions()
        {
            return true;
        }

        public PageBaseWithProgress GetMainParent()
        {
            return m_Parent;
        }

        public View GetMainView()
        {
            m_ListView = new ListView { HasUnevenRows = true, VerticalOptions = LayoutOptions.FillAndExpand, ItemTemplate = DataTemplate_AlmeNoItem.Create(this) };
            Zeigen();
            return m_ListView;
        }

        void Zeigen()
        {
            if (m_ListView == null)
                return;
            // Clearing the source first makes the ListView take the same list instance again and
            // redraw changed or removed rows.
            m_ListView.ItemsSource = null;
            m_ListView.ItemsSource = m_FotoDoku.m_XmlSingleItemArray.GetList();
        }

        public virtual void OnImageClicked(XmlElement_ReSyncVonPC_FotoDoku_SingleItem Item)
        {
            // The page task is discarded, so the call returns at once.
            _ = m_Parent.StartNewPage(new PageGrafikFromBase64(Item.m_ImageBase64), true);
        }

        public virtual async void OnTextClicked(XmlElement_ReSyncVonPC_FotoDoku_SingleItem Item)
        {
            string Text = await m_Parent.DisplayPromptAsync("Text", "", "OK", "Abbrechen", null, -1, null, Item.m_XmlSingleText.Value);
            // Cancel gives null; both that and unchanged text leave the item untouched and skip
            // SetModified.
            if (Text == null || Text == Item.m_XmlSingleText.Value)
                return;
            Item.m_XmlSingleText.Value = Text;
            SetModified();
            Zeigen();
        }

        public void OnSoundClicked(XmlElement_ReSyncVonPC_FotoDoku_SingleItem Item)
        {
            Item.OnSoundClicked(m_Parent);
        }

        public async void OnItemOption(XmlElement_ReSyncVonPC_FotoDoku_SingleItem Item)
        {
            // Any answer other than the two actions, such as "Abbrechen", does nothing.
            string Aktion = await m_Parent.DisplayActionSheet("Foto", "Abbrechen", null, "Text bearbeiten", "Löschen");
            if (Aktion == "Text bearbeiten")
            {
                // Not awaited; OnTextClicked runs its own prompt and marks the change itself.
                OnTextClicked(Item);
            }
            else if (Aktion == "Löschen" && await m_Parent.DisplayAlert("Löschen", "Das Foto wirklich löschen?", "Ja", "Nein"))
            {
                // Runs only after "Ja" in the confirmation and removes the item from m_FotoDoku's
                // list by reference.
                m_FotoDoku.m_XmlSingleItemArray.GetList().Remove(Item);
                SetModified();
                Zeigen();
            }
        }
    }
}
