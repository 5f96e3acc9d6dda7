using System;
using System.Collections.Generic;
using ObbeNex.Base;
using ObbeNex.XMLHelper;

namespace PelbeRen.ZeitmgmtBase.XMLElement
{
    /// <summary>
    /// One address of a site as multi-line text ("Name\nStraße\nPLZ Ort"), stored under "Adresse".
    /// </summary>
    public class XmlElementBstAnschrift : XmlElementComplexData
    {
        public XmlElementDataValueString m_XmlAdresse = new XmlElementDataValueString("Adresse");

        public XmlElementBstAnschrift(string _Name) : base(_Name) { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlAdresse);
        }

        /// <summary>
        /// Splits the address: the last line that starts with a postcode (optionally "D-12345",
        /// the prefix giving the country) is "PLZ Ort", the line before it the street. False when
        /// no line holds a postcode.
        /// </summary>
        public bool GetAdressData(out string Str, out string PLZ, out string Ort, out string Bundesland, out string Land)
        {
            Str = PLZ = Ort = Bundesland = Land = "";
            string[] Zeilen = (m_XmlAdresse.Value ?? "").Replace("\r", "").Split('\n');
            for (int i = Zeilen.Length - 1; i >= 0; i--)
            {
                string Zeile = Zeilen[i].Trim();
                string Prefix = "";
                int Strich = Zeile.IndexOf('-');
                if (Strich > 0 && Strich <= 3 && Zeile.Length > Strich + 1 && char.IsDigit(Zeile[Strich + 1]))
                {
                    Prefix = Zeile.Substring(0, Strich);
                    Zeile = Zeile.Substring(Strich + 1);
                }
                int n = 0;
                while (n < Zeile.Length && char.IsDigit(Zeile[n])) n++;
                if (n < 4 || n > 5 || (n < Zeile.Length && Zeile[n] != ' '))
                    continue;
                PLZ = Zeile.Substring(0, n);
                Ort = Zeile.Substring(n).Trim();
                Land = Prefix;
                Str = i > 0 ? Zeilen[i - 1].Trim() : "";
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// A building site of the master data: ID, match code, two description lines, name, active flag
    /// and the addresses of the site, the client and the architect.
    /// </summary>
    public class XmlElementBaustellenItem : XmlElementStammdaten
    {
        public XmlElementDataValueInteger m_XmlID = new XmlElementDataValueInteger("ID", 0);
        public XmlElementDataValueString m_XmlMatchcode = new XmlElementDataValueString("Matchcode");
        public XmlElementDataValueString m_XmlBezeichnung1 = new XmlElementDataValueString("Bez1");
        public XmlElementDataValueString m_XmlBezeichnung2 = new XmlElementDataValueString("Bez2");
        public XmlElementDataValueString m_XmlName = new XmlElementDataValueString("Name");
        public XmlElementDataValueBoolean m_XmlIstAktiv = new XmlElementDataValueBoolean("Aktiv", true);
        public XmlElementBstAnschrift m_XmlAnschrift_Bau = new XmlElementBstAnschrift("Anschrift_Bau");
        public XmlElementBstAnschrift m_XmlAnschrift_AufGeber = new XmlElementBstAnschrift("Anschrift_AufGeber");
        public XmlElementBstAnschrift m_XmlAnschrift_Architekt = new XmlElementBstAnschrift("Anschrift_Architekt");

        public XmlElementBaustellenItem() : base("IT") { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlID);
            AddXmlElement(m_XmlMatchcode);
            AddXmlElement(m_XmlBezeichnung1);
            AddXmlElement(m_XmlBezeichnung2);
            AddXmlElement(m_XmlName);
            AddXmlElement(m_XmlIstAktiv);
            AddXmlElement(m_XmlAnschrift_Bau);
            AddXmlElement(m_XmlAnschrift_AufGeber);
            AddXmlElement(m_XmlAnschrift_Architekt);
        }

        /// <summary>The cost-centre text of the site: match code and first description, e.g. "4711 Neubau Halle".</summary>
        public string m_strItemKstStelle
        {
            get
            {
                var sb = new System.Text.StringBuilder();
                CCommon.AppendText(sb, m_XmlMatchcode.Value, " ");
                CCommon.AppendText(sb, m_XmlBezeichnung1.Value, " ");
                return sb.ToString();
            }
        }

        public override string GetName()
        {
            return m_strItemKstStelle;
        }

        public override int Compare(ICompareItem _rhs)
        {
            return CCompare.CompareNoCase(m_ListItem, ((XmlElementBaustellenItem)_rhs).m_ListItem);
        }

        public override bool Match(string Suchbegriff)
        {
            return CCommon.Contains(m_XmlMatchcode.Value, Suchbegriff) || CCommon.Contains(m_XmlBezeichnung1.Value, Suchbegriff)
                || CCommon.Contains(m_XmlBezeichnung2.Value, Suchbegriff) || CCommon.Contains(m_XmlName.Value, Suchbegriff)
                || CCommon.Contains(m_XmlAnschrift_Bau.m_XmlAdresse.Value, Suchbegriff);
        }

        public override void GetStrukturbaumZuordnung(List<string> Array)
        {
        }
    }
}
