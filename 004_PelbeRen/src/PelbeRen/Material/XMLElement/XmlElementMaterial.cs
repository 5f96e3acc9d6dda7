/*
 * Maps one material and a whole material file to XML. It gives the shared master-data code the
 * hooks it needs for each material: a display name, ordering, search matching and the
 * category-tree keys. XmlElementMaterialDoc only passes its tag names to its generic base, which
 * holds the list of XmlElementMaterial items.
 */
using System.Collections.Generic;
using ObbeNex.Base;
using ObbeNex.XMLHelper;
using PelbeRen.XMLElement;

namespace PelbeRen.Material.XMLElement
{
    /// <summary>
    /// One material of a material file: article number, two short texts, unit and its place in
    /// the file's category tree.
    /// </summary>
    public class XmlElementMaterial : XmlElementStammdaten
    {
        public XmlElementDataValueString m_XmlArtikelnummer = new XmlElementDataValueString("AN");
        public XmlElementDataValueString m_XmlMatchcode = new XmlElementDataValueString("MC");
        public XmlElementDataValueString m_XmlKurztext1 = new XmlElementDataValueString("K1");
        public XmlElementDataValueString m_XmlKurztext2 = new XmlElementDataValueString("K2");
        public XmlElementDataValueString m_XmlMasseinheit = new XmlElementDataValueString("ME");
        public XmlElementValueList_String m_XmlStrukturbaumZuordnung = new XmlElementValueList_String("SB", "IT");
        /// <summary>The net price per m_XmlPreiseinheit units (used by the order app's material booking).</summary>
        public XmlElementDataValueDouble m_XmlNetto = new XmlElementDataValueDouble("NT");
        public XmlElementDataValueInteger m_XmlPreiseinheit = new XmlElementDataValueInteger("PE");

        public XmlElementMaterial() : base("IT")
        {
        }

        /// <summary>
        /// All eight fields, net price and price unit included, go through here for both load and
        /// save, so a new field needs a line here as well.
        /// </summary>
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlArtikelnummer);
            AddXmlElement(m_XmlMatchcode);
            AddXmlElement(m_XmlKurztext1);
            AddXmlElement(m_XmlKurztext2);
            AddXmlElement(m_XmlMasseinheit);
            AddXmlElement(m_XmlStrukturbaumZuordnung);
            AddXmlElement(m_XmlNetto);
            AddXmlElement(m_XmlPreiseinheit);
        }

        public override string GetName()
        {
            // Trim drops the joining space when a part is empty: "4711" with an empty short text
            // gives "4711", and both parts empty give "".
            return (m_XmlArtikelnummer.Value + " " + m_XmlKurztext1.Value).Trim();
        }

        public override int Compare(ICompareItem _rhs)
        {
            // Compares case-insensitively by display name; an rhs that is not a material, or is
            // null, compares as an empty name.
            return CCompare.CompareNoCase(GetName(), (_rhs as XmlElementMaterial)?.GetName() ?? "");
        }

        public override bool Match(string Suchbegriff)
        {
            // A hit in the article number, short text 1 or short text 2 is enough; the matchcode
            // and the unit are not searched.
            return CCommon.Contains(m_XmlArtikelnummer.Value, Suchbegriff) || CCommon.Contains(m_XmlKurztext1.Value, Suchbegriff) || CCommon.Contains(m_XmlKurztext2.Value, Suchbegriff);
        }

        public override void GetStrukturbaumZuordnung(List<string> Array)
        {
            // Appends to the caller's list without clearing it first.
            Array.AddRange(m_XmlStrukturbaumZuordnung.GetList());
        }
    }

    /// <summary>A material file: version, category tree and the materials ("ML").</summary>
    public class XmlElementMaterialDoc : XmlElementStammdatenBaseDoc<XmlElementMaterial>
    {
        public XmlElementMaterialDoc() : base("", "ML", "IT")
        {
        }
    }
}
