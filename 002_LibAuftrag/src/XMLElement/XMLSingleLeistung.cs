/*
 * Describes one planned service position of an order as XML and builds views of what it needs.
 * XmlElementSingleLeistung wraps a base posting together with a planned amount, hours, a material
 * variant index, document references and a position type. From these it builds a paragraph item
 * for one position and a set of title lines, and passes both to a material, supplier or machine
 * needs page. The position-type checks map the stored integer onto pairs of PositionstypEnum
 * values and produce a short label. XmlElementSingleLeistungArray stores the positions under the
 * POSIT item name.
 */
using PelbeRen.Dokument.XMLElement;
using PelbeRen.Posten.XMLElement;
using ObbeNex.Base;
using ObbeNex.Pages;
using ObbeNex.XMLHelper;
using System.Collections.Generic;
using System.Text;
using PelbeRen.Dokument.DocView;

namespace LibAuftrag.XMLElement
{
    public class XmlElementSingleLeistung : XmlElementComplexData
    {
        /// <summary>
        /// XmlElementSingleLeistungArray uses this item name; the other constants are the tag names
        /// of the child values.
        /// </summary>
        public const string XMLName_MFAuftragSingleLeistungen_Item = "POSIT";
        public const string XMLName_MFAuftragSingleLeistungen_BasePosten = "BP";
        public const string XMLName_MFAuftragSingleLeistung_Zeit = "Z";
        public const string XMLName_MFAuftragSingleLeistung_SollMenge = "M";
        public const string XMLName_MFAuftragSingleLeistung_Variante = "V";
        public const string XMLName_MFAuftragSingleLeistung_Doc = "D";
        public const string XMLName_MFAuftragSingleLeistung_DocGuid = "G";
        public const string XMLName_MFAuftragSingleLeistung_LeistungGuid = "LG";
        public const string XMLName_MFAuftragSingleLeistung_Positionstyp = "PT";


        /// <summary>
        /// The base posting supplies the unit, the short text, the supplier and machine lists, and
        /// the material variants that m_XmlVariante selects from.
        /// </summary>
        public XmlElementPosten m_XmlPosten = new XmlElementPosten(XMLName_MFAuftragSingleLeistungen_BasePosten);
        public XmlElementDataValueDouble m_XmlZeitInStunden = new XmlElementDataValueDouble(XMLName_MFAuftragSingleLeistung_Zeit);
        public XmlElementDataValueDouble m_XmlSollMenge = new XmlElementDataValueDouble(XMLName_MFAuftragSingleLeistung_SollMenge);
        public XmlElementDataValueInteger m_XmlVariante = new XmlElementDataValueInteger(XMLName_MFAuftragSingleLeistung_Variante);
        public XmlElementDataValueString m_XmlDoc = new XmlElementDataValueString(XMLName_MFAuftragSingleLeistung_Doc);
        public XmlElementDataValueString m_XmlDocGuid = new XmlElementDataValueString(XMLName_MFAuftragSingleLeistung_DocGuid);
        public XmlElementDataValueString m_XmlLeistungGuid = new XmlElementDataValueString(XMLName_MFAuftragSingleLeistung_LeistungGuid);
        /// <summary>
        /// Holds a PositionstypEnum value as an integer; the IstPositionsTyp methods below compare
        /// against it.
        /// </summary>
        public XmlElementDataValueInteger m_XmlPositionstyp = new XmlElementDataValueInteger(XMLName_MFAuftragSingleLeistung_Positionstyp);

        public XmlElementSingleLeistung() : base("") { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlPosten);
            AddXmlElement(m_XmlZeitInStunden);
            AddXmlElement(m_XmlSollMenge);
            AddXmlElement(m_XmlVariante);
            AddXmlElement(m_XmlDoc);
            AddXmlElement(m_XmlDocGuid);
            AddXmlElement(m_XmlLeistungGuid);
            AddXmlElement(m_XmlPositionstyp);
        }
        /// <summary>
        /// Looks up the variant chosen by m_XmlVariante in the base posting; the callers here treat
        /// null as meaning no variant.
        /// </summary>
        public XmlElementPosten_Materialvariante GetMaterialvariante()
        {
            return m_XmlPosten.GetMaterialvariante(m_XmlVariante.Value);
        }
        /// <summary>
        /// Builds a paragraph item with position data only and no text. The amount comes from the
        /// planned amount and the unit from the posting. Materials come from the selected variant
        /// if there is one, and the posting's supplier and machine entries are added as well. For
        /// example, a planned amount of 4 with unit m and no variant gives a position of 4 m with
        /// no materials added.
        /// </summary>
        internal XmlElementAbsatzItem GetAsAbsatzItemOhneText()
        {
            XmlElementAbsatzItem AbsatzItem = new XmlElementAbsatzItem();
            AbsatzItem.m_XmlPosition = new XmlElementPosition();

            AbsatzItem.m_XmlPosition.m_XmlMenge.Value = m_XmlSollMenge.Value;
            AbsatzItem.m_XmlPosition.m_XmlEinheit.Value = m_XmlPosten.m_XmlMass.Value;

            XmlElementPosten_Materialvariante Materialvariante = GetMaterialvariante();
            if (Materialvariante != null)
            {
                AbsatzItem.m_XmlPosition.m_XmlMaterialArray.GetList().AddRange(Materialvariante.m_XmlMaterialArray.GetList());
            }

            AbsatzItem.m_XmlPosition.m_XmlFremdleisterArray.GetList().AddRange(m_XmlPosten.m_XmlFremdleisterArray.GetList());
            AbsatzItem.m_XmlPosition.m_XmlMaschinenArray.GetList().AddRange(m_XmlPosten.m_XmlMaschinenArray.GetList());

            return AbsatzItem;
        }
        /// <summary>
        /// Returns an empty string when no variant is selected or found.
        /// </summary>
        public string GetVariantenname()
        {
            XmlElementPosten_Materialvariante Materialvariante = GetMaterialvariante();
            if (Materialvariante == null)
            {
                return "";
            }
            return Materialvariante.GetVariantenBezeichnung();
        }
        /// <summary>
        /// True only when a variant exists and lists at least one material. Unlike HabeFremd and
        /// HabeMaschinen, the result depends on the variant rather than on the posting.
        /// </summary>
        public bool HabeMaterial()
        {
            XmlElementPosten_Materialvariante Materialvariante = GetMaterialvariante();
            if (Materialvariante != null)
            {
                if (Materialvariante.m_XmlMaterialArray.GetList().Count > 0)
                {
                    return true;
                }
            }
            return false;
        }
        public bool HabeFremd()
        {
            return m_XmlPosten.m_XmlFremdleisterArray.GetList().Count > 0;
        }
        public bool HabeMaschinen()
        {
            return m_XmlPosten.m_XmlMaschinenArray.GetList().Count > 0;
        }
        /// <summary>
        /// Wraps the single item in a list, which is the form the needs page constructors accept.
        /// </summary>
        private List<XmlElementAbsatzItem> GetAsAbsaetzeItemOhneText()
        {
            return new List<XmlElementAbsatzItem>() { GetAsAbsatzItemOhneText() };
        }
        /// <summary>
        /// Amount and hours use two decimals in the current culture, so 12.5, unit m2 and 3 hours
        /// give "12.50 m2 in 3.00 h". A German culture writes a comma as the decimal mark.
        /// </summary>
        public string GetMengeUndZeitAsString()
        {
            return string.Format("{0:0.00} {1} in {2:0.00} h", m_XmlSollMenge.Value, m_XmlPosten.m_XmlMass.Value, m_XmlZeitInStunden.Value);
        }
        public string GetMengeAsString()
        {
            return string.Format("{0:0.00} {1}", m_XmlSollMenge.Value, m_XmlPosten.m_XmlMass.Value);
        }
        /// <summary>
        /// Title lines for the needs pages: a fixed heading, the amount and time, the posting's
        /// short text and, by default, a trailing empty line.
        /// </summary>
        internal List<string> GetBedarfTitles(bool bMitLeerzeile = true)
        {
            List<string> Titles = new List<string>();

            Titles.Add("Überblick");
            Titles.Add(GetMengeUndZeitAsString());
            Titles.Add(m_XmlPosten.m_XmlKText.Value);

            if (bMitLeerzeile == true)
            {
                Titles.Add("");
            }

            return Titles;
        }
        /// <summary>
        /// Joins the titles without the empty line, passing each one with the separator to
        /// CCommon.AppendText. The default separator is a newline.
        /// </summary>
        internal string GetBedarfTitle(string Trenner = "\n")
        {
            StringBuilder Titles = new StringBuilder();

            foreach (string Title in GetBedarfTitles(false))
            {
                CCommon.AppendText(Titles, Title, Trenner);
            }

            return Titles.ToString();
        }
        /// <summary>
        /// Shared by the three handlers below. It clears m_bHabeEPGP on the page before the parent
        /// opens it, so all needs views start the same way.
        /// </summary>
        private void ZeigeBedarf(PageBaseWithProgress Parent, PageElementBedarf Page)
        {
            Page.m_bHabeEPGP = false;
            Parent.StartNewPage(Page, true);
        }
        /// <summary>
        /// Each handler builds a fresh item and title list, so the page shows the values current at
        /// the time of the call.
        /// </summary>
        internal void OnZeigeMaterialbedarf(PageBaseWithProgress Parent)
        {
            ZeigeBedarf(Parent, new PageMaterialBedarf(GetAsAbsaetzeItemOhneText(), GetBedarfTitles(true)));
        }
        internal void OnZeigeFremdleisterbedarf(PageBaseWithProgress Parent)
        {
            ZeigeBedarf(Parent, new PageFremdleisterBedarf(GetAsAbsaetzeItemOhneText(), GetBedarfTitles(true)));
        }
        internal void OnZeigeMaschinenbedarf(PageBaseWithProgress Parent)
        {
            ZeigeBedarf(Parent, new PageMaschinenBedarf(GetAsAbsaetzeItemOhneText(), GetBedarfTitles(true)));
        }

        /// <summary>
        /// Normal covers both the plain type and its needs-obliged variant; Alternativ and Bedarf
        /// below pair up in the same way.
        /// </summary>
        internal bool IstPositionsTypNormal()
        {
            return m_XmlPositionstyp.Value == (int)PelbeRen.Posten.XMLElement.XmlElementPosten.PositionstypEnum.eNormal ||
                m_XmlPositionstyp.Value == (int)PelbeRen.Posten.XMLElement.XmlElementPosten.PositionstypEnum.eNormalBedarfspflichtig;
        }

        internal bool IstPositionsTypAlternativ()
        {
            return m_XmlPositionstyp.Value == (int)PelbeRen.Posten.XMLElement.XmlElementPosten.PositionstypEnum.eAlternativ ||
                m_XmlPositionstyp.Value == (int)PelbeRen.Posten.XMLElement.XmlElementPosten.PositionstypEnum.eAlternativBedarfspflichtig;
        }

        internal bool IstPositionsTypBedarf()
        {
            return m_XmlPositionstyp.Value == (int)PelbeRen.Posten.XMLElement.XmlElementPosten.PositionstypEnum.eBedarf ||
                m_XmlPositionstyp.Value == (int)PelbeRen.Posten.XMLElement.XmlElementPosten.PositionstypEnum.eBedarfBedarfsplichtig;
        }

        internal bool IstPositionsTypEntfaellt()
        {
            return m_XmlPositionstyp.Value == (int)PelbeRen.Posten.XMLElement.XmlElementPosten.PositionstypEnum.eEntfaellt;
        }

        /// <summary>
        /// Checks Alternativ, then Bedarf, then Entfaellt. Every other value falls through to
        /// "Normal", including both normal types and any unknown number.
        /// </summary>
        internal string GetMobilLeistungPositionsTypAlsText()
        {
            if (IstPositionsTypAlternativ())
            {
                return "Alternativ";
            }
            else if (IstPositionsTypBedarf())
            {
                return "Bedarf";
            }
            else if (IstPositionsTypEntfaellt())
            {
                return "entfällt";
            }

            ObbeNex.CObject.ASSERT(true);

            return "Normal";
        }
    }

    /// <summary>
    /// List of positions; each item is written under the POSIT name.
    /// </summary>
    public class XmlElementSingleLeistungArray : XmlElementValueList_ComplexData<XmlElementSingleLeistung>
    {
        public XmlElementSingleLeistungArray() : base(XmlElementSingleLeistung.XMLName_MFAuftragSingleLeistungen_Item, "")
        {
        }
    }
}
