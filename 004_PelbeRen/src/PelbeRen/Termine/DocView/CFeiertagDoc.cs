/*
 * Holds holiday entries as XML data and finds the ones that fall on a given day and month. The
 * document has no view and no new-document assistant. On load or save it only registers m_XmlData,
 * so AddFeiertage searches whatever that element holds at the time.
 */
using System.Collections.Generic;
using ObbeNex.DocView;
using ObbeNex.Base;
using PelbeRen.Termine.Base;
using ObbeNex.XMLHelper;
using ObbeNex.AssistentBase;
using PelbeRen.Termine.XMLElement;

namespace PelbeRen.Termine.DocView
{
    public class CFeiertagDoc : CSimpleOnlyDataDocument
    {
        public CSuccessResult m_SuccessLaden;
        public  XmlElementFeiertagDoc m_XmlData = new XmlElementFeiertagDoc();

        public CFeiertagDoc():base("XINI", "Termine", "Feiertage")
        {
        }

        public override CView CreateView()
        {
            return null;
        }

        public override string GetProjektTitle()
        {
            return "Feiertage";
        }

        protected override CAssistentMainPage_NewDocument CreateNewDocumentAssistent()
        {
            return null;
        }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlData);
        }

        /// <summary>
        /// Only day and month are compared, so a single entry matches the same date in every year.
        /// Anniversary-type entries are skipped unless bAuchJahrestage is true. Matches are
        /// appended to Liste, which is not cleared first, and each match is stamped with the
        /// requested Datum.
        /// </summary>
        public void AddFeiertage(T_Datum Datum, List<CFeiertagInfoTermin> Liste, bool bAuchJahrestage)
        {
            foreach (var item in m_XmlData.GetList())
            {
                if ( item.m_XmlTag.Value == Datum.Tag && item.m_XmlMonat.Value == Datum.Monat )
                {
                    if (bAuchJahrestage || item.m_XmlFeiertagTyp.Value != CFeiertagInfo.FEIERTAGTYP_JAHRESTAG)
                    {
                        Liste.Add(new CFeiertagInfoTermin(Datum, item.m_XmlBezeichnung.Value, item.m_XmlFeiertagTyp.Value));
                    }
                }
            }
        }
    }
}
