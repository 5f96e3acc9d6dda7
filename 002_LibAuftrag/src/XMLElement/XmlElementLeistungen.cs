/*
 * Holds the services of an order together with a flag and answers questions across all of them.
 * Lookups and the Habe checks walk m_XmlLeistungen in list order. The three On-handlers turn every
 * service into a paragraph item without text and open a requirements page over that list.
 */
using System;
using System.Collections.Generic;

using ObbeNex.Base;
using ObbeNex.DocView;
using ObbeNex.Pages;
using ObbeNex.XMLHelper;

using PelbeRen.Dokument.DocView;
using PelbeRen.Dokument.XMLElement;

namespace LibAuftrag.XMLElement
{
    public class XmlElementLeistungen : XmlElementComplexData
    {
        public const string XMLName_MFAuftragLeistungen_Item = "LST";
        public const string XMLName_MFAuftragLeistung_MitZeitbedarf = "MZB";

        /// <summary>
        /// Starts as true; it is registered before the service list.
        /// </summary>
        public XmlElementDataValueBoolean m_XmlMitZeitbedarf = new XmlElementDataValueBoolean(XMLName_MFAuftragLeistung_MitZeitbedarf, true);
        public XmlElementSingleLeistungArray m_XmlLeistungen = new XmlElementSingleLeistungArray();

        public XmlElementLeistungen()
            : base(XMLName_MFAuftragLeistungen_Item)
        { }
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlMitZeitbedarf);
            AddXmlElement(m_XmlLeistungen);
        }

        /// <summary>
        /// A null or empty GUID returns null without searching. Otherwise the first service whose
        /// GUID matches by CCompare.CompareNoCase is returned, so with duplicate GUIDs later
        /// entries are never found. No match gives null.
        /// </summary>
        internal XmlElementSingleLeistung FindLeistung(String strGuid)
        {
            if (String.IsNullOrEmpty(strGuid))
                return null;

            // Suche die Leistung mit der angegebenen Guid heraus.
            foreach (XmlElementSingleLeistung li in m_XmlLeistungen.GetList())
            {
                if (CCompare.CompareNoCase(li.m_XmlLeistungGuid.Value, strGuid) == 0)
                    return li;
            }
            // Es wurde kein Listitem gefunden
            return null;
        }
 
        /// <summary>
        /// True as soon as one service reports material, and an empty list gives false. HabeFremd
        /// and HabeMaschinen follow the same pattern.
        /// </summary>
        public bool HabeMaterial()
        {
            foreach (XmlElementSingleLeistung Leistung in m_XmlLeistungen.GetList())
            {
                if (Leistung.HabeMaterial())
                {
                    return true;
                }
            }
            return false;
        }
        public bool HabeFremd()
        {
            foreach (XmlElementSingleLeistung Leistung in m_XmlLeistungen.GetList())
            {
                if (Leistung.HabeFremd())
                {
                    return true;
                }
            }
            return false;
        }
        public bool HabeMaschinen()
        {
            foreach (XmlElementSingleLeistung Leistung in m_XmlLeistungen.GetList())
            {
                if (Leistung.HabeMaschinen())
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Builds one paragraph item per service, in list order, through each service's
        /// GetAsAbsatzItemOhneText.
        /// </summary>
        private List<XmlElementAbsatzItem> GetAsAbsaetzItemOhneText()
        {
            List<XmlElementAbsatzItem> liAbsaetze = new List<XmlElementAbsatzItem>();
            foreach (XmlElementSingleLeistung Item in m_XmlLeistungen.GetList())
            {
                liAbsaetze.Add(Item.GetAsAbsatzItemOhneText());
            }
            return liAbsaetze;
        }
        private string GetBedarfTitle()
        {
            return "Gesamtüberblick";
        }
        /// <summary>
        /// Clears m_bHabeEPGP on the page before handing it to StartNewPage, so the flag is already
        /// set when the page starts.
        /// </summary>
        private void ZeigeBedarf(PageBaseWithProgress Parent, PageElementBedarf Page)
        {
            Page.m_bHabeEPGP = false;
            Parent.StartNewPage(Page, true);
        }
        /// <summary>
        /// Each handler builds a fresh page from the current services on every call, all titled
        /// "Gesamtüberblick" through GetBedarfTitle.
        /// </summary>
        internal void OnZeigeMaterialbedarf(PageBaseWithProgress Parent)
        {
            ZeigeBedarf(Parent, new PageMaterialBedarf(GetAsAbsaetzItemOhneText(), GetBedarfTitle()));
        }
        internal void OnZeigeFremdleisterbedarf(PageBaseWithProgress Parent)
        {
            ZeigeBedarf(Parent, new PageFremdleisterBedarf(GetAsAbsaetzItemOhneText(), GetBedarfTitle()));
        }
        internal void OnZeigeMaschinenbedarf(PageBaseWithProgress Parent)
        {
            ZeigeBedarf(Parent, new PageMaschinenBedarf(GetAsAbsaetzItemOhneText(), GetBedarfTitle()));
        }

    }
}
