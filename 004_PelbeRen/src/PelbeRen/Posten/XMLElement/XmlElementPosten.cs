/*
 * Maps one cost item and a whole cost item file to XML. Besides its texts and unit, an item
 * carries an integer type from PositionstypEnum, category-tree keys and three nested lists:
 * material variants, subcontractors and machines. The last two both use XmlElementPosten_Maschine.
 * The overrides give the shared master-data code a display name, ordering, search matching and the
 * tree keys, and XmlElementPostenDoc passes its list tag names to its generic base.
 */
using System.Collections.Generic;
using ObbeNex.Base;
using ObbeNex.XMLHelper;
using PelbeRen.XMLElement;

namespace PelbeRen.Posten.XMLElement
{
    /// <summary>
    /// A cost item (Posten): number, short and long text, unit, and its type (normal, alternative,
    /// on demand, dropped).
    /// </summary>
    public class XmlElementPosten : XmlElementStammdaten
    {
        /// <summary>
        /// Stored as an int in m_XmlPositionstyp, so member order is the stored value: eNormal is 0
        /// and eEntfaellt is 6. Reordering or inserting members changes how existing files read.
        /// </summary>
        public enum PositionstypEnum
        {
            eNormal,
            eNormalBedarfspflichtig,
            eAlternativ,
            eAlternativBedarfspflichtig,
            eBedarf,
            eBedarfBedarfsplichtig,
            eEntfaellt
        }

        public XmlElementDataValueString m_XmlNummer = new XmlElementDataValueString("NR");
        public XmlElementDataValueString m_XmlKText = new XmlElementDataValueString("KT");
        public XmlElementDataValueString m_XmlLText = new XmlElementDataValueString("LT");
        public XmlElementDataValueString m_XmlMass = new XmlElementDataValueString("ME");
        /// <summary>
        /// Starts as eNormal, that is 0.
        /// </summary>
        public XmlElementDataValueInteger m_XmlPositionstyp = new XmlElementDataValueInteger("PT", (int)PositionstypEnum.eNormal);
        public XmlElementValueList_String m_XmlStrukturbaumZuordnung = new XmlElementValueList_String("SB", "IT");
        /// <summary>Material variants, subcontractors and machines of the item (002 books against them).</summary>
        public XmlElementValueList_ComplexData<XmlElementPosten_Materialvariante> m_XmlMaterialvarianten = new XmlElementValueList_ComplexData<XmlElementPosten_Materialvariante>("MV", "IT");
        /// <summary>
        /// Subcontractors reuse the machine element type; only the list tag tells the two lists
        /// apart.
        /// </summary>
        public XmlElementValueList_ComplexData<XmlElementPosten_Maschine> m_XmlFremdleisterArray = new XmlElementValueList_ComplexData<XmlElementPosten_Maschine>("FL", "IT");
        public XmlElementValueList_ComplexData<XmlElementPosten_Maschine> m_XmlMaschinenArray = new XmlElementValueList_ComplexData<XmlElementPosten_Maschine>("MS", "IT");

        /// <summary>
        /// The parameterless form uses "IT", the item tag of the file's list; the other constructor
        /// lets a caller choose the element name.
        /// </summary>
        public XmlElementPosten() : this("IT")
        {
        }

        public XmlElementPosten(string _Name) : base(_Name)
        {
        }

        /// <summary>
        /// Every field, nested lists included, is registered here for both load and save, so a new
        /// field needs a line here as well.
        /// </summary>
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlNummer);
            AddXmlElement(m_XmlKText);
            AddXmlElement(m_XmlLText);
            AddXmlElement(m_XmlMass);
            AddXmlElement(m_XmlPositionstyp);
            AddXmlElement(m_XmlStrukturbaumZuordnung);
            AddXmlElement(m_XmlMaterialvarianten);
            AddXmlElement(m_XmlFremdleisterArray);
            AddXmlElement(m_XmlMaschinenArray);
        }

        /// <summary>The material variant at Index, or null.</summary>
        public XmlElementPosten_Materialvariante GetMaterialvariante(int Index)
        {
            List<XmlElementPosten_Materialvariante> Liste = m_XmlMaterialvarianten.GetList();
            // An out-of-range index, negative ones included, gives null instead of throwing: with
            // two variants, index 2 or -1 returns null.
            return Index >= 0 && Index < Liste.Count ? Liste[Index] : null;
        }

        public override string GetName()
        {
            // Trim drops the joining space when a part is empty: number "01.02" with no short text
            // gives "01.02".
            return (m_XmlNummer.Value + " " + m_XmlKText.Value).Trim();
        }

        public override int Compare(ICompareItem _rhs)
        {
            // Compares case-insensitively by display name; an rhs that is not a cost item, or is
            // null, counts as an empty name.
            return CCompare.CompareNoCase(GetName(), (_rhs as XmlElementPosten)?.GetName() ?? "");
        }

        public override bool Match(string Suchbegriff)
        {
            // A number, short text or long text that contains the term is enough; the unit and the
            // type are not searched.
            return CCommon.Contains(m_XmlNummer.Value, Suchbegriff) || CCommon.Contains(m_XmlKText.Value, Suchbegriff) || CCommon.Contains(m_XmlLText.Value, Suchbegriff);
        }

        public override void GetStrukturbaumZuordnung(List<string> Array)
        {
            // Appends without clearing the caller's list.
            Array.AddRange(m_XmlStrukturbaumZuordnung.GetList());
        }
    }

    /// <summary>A cost item file: version, category tree and the items ("PL").</summary>
    public class XmlElementPostenDoc : XmlElementStammdatenBaseDoc<XmlElementPosten>
    {
        public XmlElementPostenDoc() : base("", "PL", "IT")
        {
        }
    }
}
