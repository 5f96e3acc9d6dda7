/*
 * Main page of the time sheets. It lists the sheets newest first, offers a daily overview tab and
 * a "+" button for a new entry, and opens the detail page of a chosen sheet. Synchronisation uses
 * the upload-then-download pair, and the count of items not synchronised comes from the document.
 * The not-synchronised page is kept in a field, so that deleting a pending change there can
 * refresh the tab it shows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.DocView;
using ObbeNex.Pages;
using PelbeRen.ZeitmgmtBase.Base;
using PelbeRen.ZeitmgmtBase.Pages;
using PelbeRen.ZeitmgmtBase.XMLElement;
using PelbeRen.ZeitmgmtStdZettel.Pages;
using PelbeRen.ZeitmgmtStdZettel.XMLElement;

namespace PelbeRen.ZeitmgmtStdZettel.DocView
{
    /// <summary>
    /// The time sheet list with filter and daily overview; "+" enters a new sheet, the menu shows
    /// the entries not yet synchronised.
    /// </summary>
    public class CStdZettelView : CZeitBaseView
    {
        public CStdZettelDoc m_StdZettelDoc;

        public CStdZettelView(CStdZettelDoc _StdZettelDoc) : base(_StdZettelDoc)
        {
            m_StdZettelDoc = _StdZettelDoc;
            // Data updates run the upload of local sheets and pending changes before the download
            // of the server list.
            m_AktualisierungDirect = new Datenaktualisierung.CAktualisierungDirect_StdZettel();
        }

        /// <summary>
        /// A subclass can return false to hide the "+" button.
        /// </summary>
        public virtual bool KannEditieren() { return true; }

        protected override CDatenstandInfo GetDatenstandInfo() { return CInfoUeberDatenstand.Current.m_PropStdZettel; }

        /// <summary>
        /// Counts both new local sheets and pending changes of server sheets.
        /// </summary>
        protected override int GetCountNotSync() { return m_StdZettelDoc.GetCountNotSync(); }

        /// <summary>Shows the new sheets not yet sent and the changes the server refused.</summary>
        protected override void OnShowNotSync()
        {
            // The page is kept so that OnLoeschen_DataUpdateAtServer can refresh it after a
            // deletion.
            m_NotSyncView = new CStdZettelView_NotSync(this);
            StartNewPage(m_NotSyncView, true);
        }

        CStdZettelView_NotSync m_NotSyncView;

        /// <summary>The sheets, newest first.</summary>
        public override List<XmlElementZeitItemBase> GetDaten()
        {
            // The date key is year*10000 + month*100 + day, so 1 December 2026 gives 20261201 and
            // newer days sort first. Within one day the later start time comes first.
            return m_StdZettelDoc.m_Data.GetList()
                .OrderByDescending(x => x.m_XmlDatum.Value.Jahr * 10000 + x.m_XmlDatum.Value.Monat * 100 + x.m_XmlDatum.Value.Tag)
                .ThenByDescending(x => x.m_XmlZeit.Value.GetSekundenSeitMitternacht())
                .Cast<XmlElementZeitItemBase>().ToList();
        }

        /// <summary>
        /// The list tab gets the sorted data at the moment it is created.
        /// </summary>
        protected override CTabHeaderCtrlItem_BaseZeitliste CreateTabZeiten() { return new CTabHeaderCtrlItem_StdZettel(this, GetDaten()); }

        protected override CTabHeaderCtrlItem_BaseZeitUeberblick CreateTabUeberblick() { return new CTabHeaderCtrlItem_StdZettelUeberblick(this); }

        protected override void AddShortcutMenueEintraege()
        {
            base.AddShortcutMenueEintraege();
            if (KannEditieren())
                AddShortcutImageButton("plus.png", OnNeu);
        }

        void OnNeu()
        {
            StartNewPage(new CStdZettelView_CreateNew(m_StdZettelDoc), true);
        }

        public override PageBaseWithProgress CreatePageShowContent_H(XmlElementZeitItemBase Item)
        {
            // Only time sheet items have a detail page here; any other item type gets null.
            return Item is XmlElementStdZettelItem StdZettelItem ? CreatePageShowContent(StdZettelItem) : null;
        }

        protected virtual PageBaseWithProgress CreatePageShowContent(XmlElementStdZettelItem Item)
        {
            return new PageStdZettelContent(this, m_StdZettelDoc, Item);
        }

        /// <summary>Drops a pending change (it will not be sent) and saves.</summary>
        public async Task<CSuccessResult> OnLoeschen_DataUpdateAtServer(XmlElementStdZettelUpdateAtServerItem Item)
        {
            // The removal and the file save run off the calling thread. The save result is
            // returned, and a removed change is no longer sent at the next synchronisation.
            CSuccessResult Res = await Task.Run(() =>
            {
                m_StdZettelDoc.m_DataUpdateAtServer.GetList().Remove(Item);
                m_StdZettelDoc.SetModified(true);
                return m_StdZettelDoc.OnSaveDocumentNow(m_StdZettelDoc.m_Filename);
            });
            // The not-synchronised page the entry was deleted on shows the entries left.
            m_NotSyncView?.ZeigeAktuellenStand();
            return Res;
        }
    }

    /// <summary>The time sheets not yet synchronised: new local ones and failed changes.</summary>
    public class CStdZettelView_NotSync : CView_TabBase
    {
        /// <summary>
        /// The main view supplies the document and the deletion of pending changes to both tabs.
        /// </summary>
        readonly CStdZettelView m_StdZettelView;

        public CStdZettelView_NotSync(CStdZettelView _StdZettelView) : base(_StdZettelView.m_StdZettelDoc)
        {
            m_StdZettelView = _StdZettelView;
        }

        public override string GetPageSubTitle() { return "nicht synchronisiert"; }

        /// <summary>The tab shown collects its entries anew.</summary>
        internal void ZeigeAktuellenStand()
        {
            (m_TabHeaderCtrl?.m_CurTab as CTabHeaderCtrlItem_FrameContentList)?.UpdateContent();
        }

        /// <summary>
        /// The tab of new local sheets comes first and is the one shown at the start; the second
        /// tab holds the refused changes.
        /// </summary>
        protected override CTabHeaderCtrlItem AddTabs(List<CTabHeaderCtrlItem> Array)
        {
            Array.Add(new CTabHeaderCtrlItem_StdZettelNotSyncOverview_Normal(this, m_StdZettelView));
            Array.Add(new CTabHeaderCtrlItem_StdZettelNotSyncOverview_Fehler(this, m_StdZettelView));
            return Array[0];
        }
    }
}
