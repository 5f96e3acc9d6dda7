/*
 * Shows one time sheet with edit and delete buttons, which appear only when the view allows
 * editing. Editing opens the edit page and removes this page from the navigation stack. Deleting
 * asks for confirmation, then calls the document's OnNewItemMain with the old item and no new one
 * on a worker thread. On success the page closes; otherwise the error is shown.
 */
using ObbeNex.Base;
using PelbeRen.ZeitmgmtStdZettel.DocView;
using PelbeRen.ZeitmgmtStdZettel.XMLElement;

namespace PelbeRen.ZeitmgmtStdZettel.Pages
{
    /// <summary>One time sheet of the list, with shortcuts to change or delete it when the view allows editing.</summary>
    public class PageStdZettelContent : PageStdZettelContentBase
    {
        protected CStdZettelView m_StdZettelView;
        public CStdZettelDoc m_StdZettelDoc;

        public PageStdZettelContent(CStdZettelView _StdZettelView, CStdZettelDoc _StdZettelDoc, XmlElementStdZettelItem _Content) : base(_Content)
        {
            m_StdZettelView = _StdZettelView;
            m_StdZettelDoc = _StdZettelDoc;
        }

        /// <summary>
        /// Virtual so that a subclass can supply its own edit page.
        /// </summary>
        protected virtual CStdZettelView_Edit CreateEditPage() { return new CStdZettelView_Edit(m_StdZettelDoc, m_Content); }

        protected override void AddShortcutMenueEintraege()
        {
            base.AddShortcutMenueEintraege();
            if (!m_StdZettelView.KannEditieren())
                return;
            AddShortcutImageButton("edit.png", OnEdit);
            AddShortcutImageButton("trash.png", OnLoeschen);
        }

        async void OnEdit()
        {
            await StartNewPage(CreateEditPage(), true);
            // Removed after the edit page has started, so going back from the edit page does not
            // return to this page.
            Navigation.RemovePage(this);
        }

        async void OnLoeschen()
        {
            if (!await DisplayAlert("Achtung", "Wirklich den Stundenzettel löschen?", "Ja", "Nein"))
                return;
            // Passing null as the new item asks the document to remove m_Content; the call runs
            // off the UI thread.
            CSuccessResult Res = await System.Threading.Tasks.Task.Run(() => m_StdZettelDoc.OnNewItemMain(m_Content, null));
            if (!CSuccessResult.Success(Res))
            {
                await CSuccessResult.ShowFehlermeldung(Res, this);
                return;
            }
            // The page closes only after a successful call.
            await CloseNow();
        }
    }
}
