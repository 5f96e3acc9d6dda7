using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObbeNex.AssistentBase;
using ObbeNex.Base;
using ObbeNex.DocView;
using ObbeNex.Pages;
using ObbeNex.XMLHelper;
using PelbeRen.ZeitmgmtStdZettel.XMLElement;

namespace PelbeRen.ZeitmgmtStdZettel.DocView
{
    /// <summary>
    /// The time sheets of the device (XINI/Zeitmgmt/StdZettel.XINI): the list (server entries and
    /// new local ones, which wait for upload) and the pending changes of server entries.
    /// </summary>
    public class CStdZettelDoc : CSimpleOnlyDataDocument
    {
        public XmlElementStdZettelItemArray m_Data = new XmlElementStdZettelItemArray();
        public XmlElementValueList_ComplexData<XmlElementStdZettelUpdateAtServerItem> m_DataUpdateAtServer = new XmlElementValueList_ComplexData<XmlElementStdZettelUpdateAtServerItem>("UAS", "IT");

        public CStdZettelDoc() : base("XINI", "Zeitmgmt", "StdZettel") { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_Data);
            AddXmlElement(m_DataUpdateAtServer);
        }

        public override string GetProjektTitle() { return "Stundenzettel"; }

        public override CView CreateView() { return CreateStdZettelView(); }

        protected virtual CStdZettelView CreateStdZettelView() { return new CStdZettelView(this); }

        protected override CAssistentMainPage_NewDocument CreateNewDocumentAssistent() { return null; }

        /// <summary>The entry of that day that ends last, or null.</summary>
        public virtual XmlElementStdZettelItem GetItemLetzteEndeZeitVon(T_Datum Datum)
        {
            return GetItemLetzteEndeZeitVon(Datum, m_Data.GetList());
        }

        public XmlElementStdZettelItem GetItemLetzteEndeZeitVon(T_Datum Datum, List<XmlElementStdZettelItem> Liste)
        {
            XmlElementStdZettelItem Best = null;
            foreach (var Item in Liste)
            {
                if (Item.GetDatum().Compare(Datum) == 0 && (Best == null || Best.GetEndeZeit().Compare(Item.GetEndeZeit()) < 0))
                    Best = Item;
            }
            return Best;
        }

        /// <summary>
        /// Records a new (Old null), changed or deleted (New null) entry and saves the document. A
        /// local entry that was not uploaded yet is changed in place; a change of a server entry is
        /// queued as a pending update as well.
        /// </summary>
        public CSuccessResult OnNewItemMain(XmlElementStdZettelItem Old, XmlElementStdZettelItem New)
        {
            List<XmlElementStdZettelItem> Liste = m_Data.GetList();
            int Index = Old == null ? -1 : Liste.IndexOf(Old);
            if (Old != null && Index < 0)
                return CSuccessResult.Fehler("Eintrag nicht gefunden.");
            if (New != null)
            {
                if (string.IsNullOrEmpty(New.m_XmlGuid.Value))
                    New.m_XmlGuid.Value = Old != null && !string.IsNullOrEmpty(Old.m_XmlGuid.Value) ? Old.m_XmlGuid.Value : Guid.NewGuid().ToString();
                New.m_XmlIstItemVomServer.Value = Old != null && Old.m_XmlIstItemVomServer.Value;
            }
            if (Old != null && Old.m_XmlIstItemVomServer.Value)
                m_DataUpdateAtServer.GetList().Add(new XmlElementStdZettelUpdateAtServerItem(Old, New));
            if (Index < 0)
                Liste.Add(New);
            else if (New != null)
                Liste[Index] = New;
            else
                Liste.RemoveAt(Index);
            SetModified(true);
            return OnSaveDocumentNow(m_Filename);
        }

        /// <summary>New local entries and pending changes that still wait for the server.</summary>
        public int GetCountNotSync()
        {
            return m_Data.GetList().FindAll(x => !x.m_XmlIstItemVomServer.Value).Count + m_DataUpdateAtServer.GetList().Count;
        }
    }

    /// <summary>
    /// The same time sheets, opened for entering a new one ("Zeiterfassung"): the entry page is
    /// shown at once, with the file loaded first when it exists.
    /// </summary>
    public class CStdZettelDoc_CreateNew : CStdZettelDoc
    {
        public override string GetProjektTitle() { return "Zeiterfassung"; }

        protected virtual CStdZettelView_CreateNew CreateStdZettelView_CreateNew() { return new CStdZettelView_CreateNew(this); }

        public override async void LoadDocumentAndOpenView(PageBaseWithProgress Parent)
        {
            CSuccessResult Res = CSuccessResult.OK();
            if (GetFile().Exists)
                Res = await OnOpenDocument();
            if (!CSuccessResult.Success(Res))
            {
                await CSuccessResult.ShowFehlermeldung(Res, Parent);
                return;
            }
            await Parent.StartNewPage(CreateStdZettelView_CreateNew(), true);
        }
    }
}
