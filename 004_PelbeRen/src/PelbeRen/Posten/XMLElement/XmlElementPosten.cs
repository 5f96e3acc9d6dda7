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
        public XmlElementDataValueInteger m_XmlPositionstyp = new XmlElementDataValueInteger("PT", (int)PositionstypEnum.eNormal);
        public XmlElementValueList_String m_XmlStrukturbaumZuordnung = new XmlElementValueList_String("SB", "IT");

        public XmlElementPosten() : this("IT")
        {
        }

        public XmlElementPosten(string _Name) : base(_Name)
        {
        }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlNummer);
            AddXmlElement(m_XmlKText);
            AddXmlElement(m_XmlLText);
            AddXmlElement(m_XmlMass);
            AddXmlElement(m_XmlPositionstyp);
            AddXmlElement(m_XmlStrukturbaumZuordnung);
        }

        public override string GetName()
        {
            return (m_XmlNummer.Value + " " + m_XmlKText.Value).Trim();
        }

        public override int Compare(ICompareItem _rhs)
        {
            return CCompare.CompareNoCase(GetName(), (_rhs as XmlElementPosten)?.GetName() ?? "");
        }

        public override bool Match(string Suchbegriff)
        {
            return CCommon.Contains(m_XmlNummer.Value, Suchbegriff) || CCommon.Contains(m_XmlKText.Value, Suchbegriff) || CCommon.Contains(m_XmlLText.Value, Suchbegriff);
        }

        public override void GetStrukturbaumZuordnung(List<string> Array)
        {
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
