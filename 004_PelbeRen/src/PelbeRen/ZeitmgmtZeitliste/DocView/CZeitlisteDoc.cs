/*
 * Loads and saves a list of time entries through the framework's document base, with the list as
 * the only XML element it registers. The view reads that list from the document, sorts it newest
 * first and opens a tapped entry as a page that shows the entry's three text lines. The view also
 * sets its own direct-update object for the time list.
 */
using System.Collections.Generic;
using System.Linq;
using ObbeNex.AssistentBase;
using ObbeNex.DocView;
using ObbeNex.Pages;
using ObbeNex.XMLHelper;
using PelbeRen.ZeitmgmtBase.Base;
using PelbeRen.ZeitmgmtBase.Pages;
using PelbeRen.ZeitmgmtBase.XMLElement;
using PelbeRen.ZeitmgmtZeitliste.XMLElement;

namespace PelbeRen.ZeitmgmtZeitliste.DocView
{
    /// <summary>The time list the server keeps for the login (Zeitmgmt/Zeitliste.XINI).</summary>
    public class CZeitlisteDoc : CSimpleOnlyDataDocument
    {
        /// <summary>
        /// The one list this document holds: filled on load, written on save, and read by the view
        /// every time it builds its data.
        /// </summary>
        public XmlElementZeitlisteItemArray m_Data = new XmlElementZeitlisteItemArray();

        public CZeitlisteDoc() : base("XINI", "Zeitmgmt", "Zeitliste") { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            // Load and save register the same element regardless of bSave or Version, so the file
            // always carries exactly this list.
            AddXmlElement(m_Data);
        }

        public override string GetProjektTitle() { return "Zeitliste"; }

        public override CView CreateView() { return new CZeitlisteView(this); }
    }

    /// <summary>The time list, newest first, with filter; a tap shows the entry.</summary>
    public class CZeitlisteView : CZeitBaseView
    {
        readonly CZeitlisteDoc m_ZeitlisteDoc;

        public CZeitlisteView(CZeitlisteDoc _Doc) : base(_Doc)
        {
            m_ZeitlisteDoc = _Doc;
            m_AktualisierungDirect = new Datenaktualisierung.CAktualisierungDirect_Zeitliste();
        }

        public override List<XmlElementZeitItemBase> GetDaten()
        {
            // Each date is packed into one number, Jahr*10000 + Monat*100 + Tag; for example, year
            // 1, month 2, day 3 gives 10203. Because month*100 + day stays below 10000, sorting
            // that number in descending order sorts by year, then month, then day. Entries on the
            // same day are then ordered by seconds since midnight, latest first.
            return m_ZeitlisteDoc.m_Data.GetList()
                .OrderByDescending(x => x.m_XmlDatum.Value.Jahr * 10000 + x.m_XmlDatum.Value.Monat * 100 + x.m_XmlDatum.Value.Tag)
                .ThenByDescending(x => x.m_XmlZeit.Value.GetSekundenSeitMitternacht())
                .Cast<XmlElementZeitItemBase>().ToList();
        }

        protected override CTabHeaderCtrlItem_BaseZeitliste CreateTabZeiten() { return new CTabHeaderCtrlItem_BaseZeitliste(this, GetDaten()); }

        public override PageBaseWithProgress CreatePageShowContent_H(XmlElementZeitItemBase Item)
        {
            // The three prepared text lines are joined with newlines into one read-only long-text
            // value; string.Join writes a null line as empty.
            string Text = string.Join("\n", Item.m_TextZeile_ZeitUndDauer, Item.m_TextZeile_Baustelle, Item.m_TextZeile_StundenartUndPersonal);
            return new PelbeRen.Pages.PageShowLangtext("Zeiteintrag", new XmlElementDataValueString("", Text));
        }
    }
}
