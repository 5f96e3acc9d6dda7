/*
 * Builds the tabs for viewing an appointment. A content tab is always added. Other tabs are added
 * only when there is data: selected contacts, customers, other files and attached documents. The
 * method returns the first tab in the list.
 */
using System.Collections.Generic;
using PelbeRen.Dokument.Pages;
using PelbeRen.Dokument.XMLElement;
using PelbeRen.Kunden.Pages;
using PelbeRen.Kunden.XMLElement;
using PelbeRen.Termine.DocView;
using PelbeRen.Termine.XMLElement;
using ObbeNex.Controls;
using ObbeNex.DocView;

namespace PelbeRen.Termine.Pages
{
    public class PageTerminContentBase : CBaseTabbedView
    {
        protected XmlElementTermin m_Content;
        protected CTerminView m_View;

        public PageTerminContentBase(CTerminView _TerminView, XmlElementTermin _Content)
        {
            m_Content = _Content;
            m_View = _TerminView;
        }

        protected override CTabHeaderCtrlItem AddTabs(List<CTabHeaderCtrlItem> Array)
        {
            Array.Add(new CTabHeaderCtrlItem_Content_Termin(this, m_Content));

            // Ausgewählte Ansprechpartner aller Kunden sammeln
            XmlElementKunde AnsprechpartnerKunde = new XmlElementKunde();
            foreach (XmlElementKunde Kunde in m_Content.m_XmlKundenArray.GetList())
            {
                foreach (XmlElementAnsprechpartner Ansprechpartner in Kunde.m_XmlAPArray.GetList())
                {
                    if (Ansprechpartner.m_XmlSelected.Value)
                    {
                        AnsprechpartnerKunde.m_XmlAPArray.GetList().Add(Ansprechpartner);
                    }
                }
            }

            if (AnsprechpartnerKunde.m_XmlAPArray.GetList().Count > 0)
            {
                Array.Add(new CTabHeaderCtrlItem_KundeAnsprechpartner(this, AnsprechpartnerKunde));
            }

            if (m_Content.m_XmlKundenArray.GetList().Count > 0)
            {
                Array.Add(new CTabHeaderCtrlItem_Content_ExterneKunden(this, m_Content.m_XmlKundenArray));
            }

            if (m_Content.m_XmlSonstigeDateien.GetList().Count > 0)
            {
                Array.Add(new CTabHeaderCtrlItem_DokSonstDateien(this, m_Content.m_XmlSonstigeDateien, "Termin"));
            }

            if (m_Content.m_XmlDokumente.GetList().Count > 0)
            {
                // Each document name is wrapped in a new item with only its name set, because the
                // attached-documents tab takes that element type instead of plain strings.
                XmlElementAngehaengteDokumente Dokumente = new XmlElementAngehaengteDokumente();
                foreach (string DocName in m_Content.m_XmlDokumente.GetList())
                {
                    XmlElementAngehaengtesDokumentItem DokumentItem = new XmlElementAngehaengtesDokumentItem();
                    DokumentItem.m_XmlName.Value = DocName;
                    Dokumente.GetList().Add(DokumentItem);
                }
                Array.Add(new CTabHeaderCtrlItem_AngehaengteDokumente(this, Dokumente));
            }

            // Array[0] is the first entry of the list passed in. When that list starts empty, this
            // is the content tab added above.
            return Array[0];
        }
    }
}
