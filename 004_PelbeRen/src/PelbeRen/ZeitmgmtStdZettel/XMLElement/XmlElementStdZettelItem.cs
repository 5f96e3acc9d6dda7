using System;
using ObbeNex.Base;
using ObbeNex.XMLHelper;
using PelbeRen.ZeitmgmtBase.XMLElement;

namespace PelbeRen.ZeitmgmtStdZettel.XMLElement
{
    /// <summary>
    /// One time sheet ("IT"): the common time data plus GUID, activity text, the "davon" values
    /// (Regie, overtime 12.5 % and 25 %), two free values, the allowance index, an optional GPS
    /// position and whether the entry came from the server.
    /// </summary>
    public class XmlElementStdZettelItem : XmlElementZeitItemBase
    {
        public XmlElementDataValueString m_XmlGuid = new XmlElementDataValueString("G");
        public XmlElementDataValueString m_XmlTaetigkeit = new XmlElementDataValueString("T");
        public XmlElementDataValueDouble m_XmlRegie = new XmlElementDataValueDouble("R", 0, 2);
        public XmlElementDataValueDouble m_XmlUeberstunden12 = new XmlElementDataValueDouble("U12", 0, 2);
        public XmlElementDataValueDouble m_XmlUeberstunden25 = new XmlElementDataValueDouble("U25", 0, 2);
        public XmlElementDataValueDouble m_XmlFreierWert1 = new XmlElementDataValueDouble("F1", 0, 2);
        public XmlElementDataValueDouble m_XmlFreierWert2 = new XmlElementDataValueDouble("F2", 0, 2);
        public XmlElementDataValueInteger m_XmlAusloesungIndex = new XmlElementDataValueInteger("AI", 0);

        /// <summary>The text of this entry's allowance.</summary>
        public string GetAusloeseText() { return GetAusloeseText(m_XmlAusloesungIndex.Value); }
        public XmlElementDataValueBoolean m_XmlHatPosition = new XmlElementDataValueBoolean("GPS", false);
        public XmlElementDataValueDouble m_XmlLatitude = new XmlElementDataValueDouble("LA", 0);
        public XmlElementDataValueDouble m_XmlLongitude = new XmlElementDataValueDouble("LO", 0);
        public XmlElementDataValueBoolean m_XmlIstItemVomServer = new XmlElementDataValueBoolean("S", false);

        public XmlElementStdZettelItem() : base("IT") { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            base.UpdateComponentsForLoadOrSave(bSave, Version);
            AddXmlElement(m_XmlGuid);
            AddXmlElement(m_XmlTaetigkeit);
            AddXmlElement(m_XmlRegie);
            AddXmlElement(m_XmlUeberstunden12);
            AddXmlElement(m_XmlUeberstunden25);
            AddXmlElement(m_XmlFreierWert1);
            AddXmlElement(m_XmlFreierWert2);
            AddXmlElement(m_XmlAusloesungIndex);
            AddXmlElement(m_XmlHatPosition);
            AddXmlElement(m_XmlLatitude);
            AddXmlElement(m_XmlLongitude);
            AddXmlElement(m_XmlIstItemVomServer);
        }

        /// <summary>Start date and start time (copies).</summary>
        public T_Datum m_Zeitstempel_Datum => new T_Datum(m_XmlDatum.Value);
        public T_Zeit m_Zeitstempel_Zeit => new T_Zeit(m_XmlZeit.Value);

        public bool HasLocation() { return m_XmlHatPosition.Value; }

        public virtual string GetTextZeile_Taetigkeit() { return m_XmlTaetigkeit.Value; }

        /// <summary>For the list: the activity line.</summary>
        public string m_TextZeile_Taetigkeit => GetTextZeile_Taetigkeit();

        /// <summary>
        /// Whether both entries share a day and a person and their times overlap (touching ends do
        /// not count).
        /// </summary>
        public bool UeberschneidetMit(XmlElementStdZettelItem Other)
        {
            if (GetDatum().Compare(Other.GetDatum()) != 0)
                return false;
            bool bGemeinsam = m_XmlMitarbeiterIDArray.GetList().Exists(id => Other.m_XmlMitarbeiterIDArray.GetList().Contains(id))
                || m_XmlAngestelltenIDArray.GetList().Exists(id => Other.m_XmlAngestelltenIDArray.GetList().Contains(id));
            if (!bGemeinsam)
                return false;
            return m_XmlZeit.Value.Compare(Other.GetEndeZeit()) < 0 && Other.m_XmlZeit.Value.Compare(GetEndeZeit()) < 0;
        }
    }

    /// <summary>A list of time sheets "STDZ" of "IT"; subclasses choose the item type through CreateNew.</summary>
    public class XmlElementStdZettelItemArray : XmlElementValueList_ComplexData<XmlElementStdZettelItem>
    {
        public XmlElementStdZettelItemArray() : base("STDZ", "IT") { }

        protected virtual XmlElementStdZettelItem CreateNew() { return new XmlElementStdZettelItem(); }

        protected override CSuccessResult ReadItem(int MainVersion, System.Xml.Linq.XElement ItemElement, out XmlElementStdZettelItem Item)
        {
            Item = CreateNew();
            return Item.ReadFrom(MainVersion, ItemElement);
        }
    }

    /// <summary>
    /// A change of a server entry waiting for upload: the old entry (to change or delete), the new
    /// one (absent for a delete) and the server's last error or warning.
    /// </summary>
    public class XmlElementStdZettelUpdateAtServerItem : XmlElementComplexData
    {
        public XmlElementDataValueBoolean m_XmlHasOldData = new XmlElementDataValueBoolean("HasOldData", false);
        public XmlElementStdZettelItem m_XmlOldData = new XmlElementStdZettelItem { m_XmlElementName = "OldData" };
        public XmlElementDataValueBoolean m_XmlHasNewData = new XmlElementDataValueBoolean("HasNewData", false);
        public XmlElementStdZettelItem m_XmlNewData = new XmlElementStdZettelItem { m_XmlElementName = "NewData" };
        public XmlElementDataValueString m_XmlFehlermeldungSyncServer = new XmlElementDataValueString("F");
        public XmlElementDataValueString m_XmlWarnungSyncServer = new XmlElementDataValueString("W");

        public XmlElementStdZettelUpdateAtServerItem() : base("IT") { }

        /// <summary>Pending change from Old to New; null for either means add or delete.</summary>
        public XmlElementStdZettelUpdateAtServerItem(XmlElementStdZettelItem Old, XmlElementStdZettelItem New) : this()
        {
            m_XmlHasOldData.Value = Old != null;
            if (Old != null) m_XmlOldData.CopyFromViaXml(Old);
            m_XmlHasNewData.Value = New != null;
            if (New != null) m_XmlNewData.CopyFromViaXml(New);
        }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlHasOldData);
            if (m_XmlHasOldData.Value || !bSave) AddXmlElement(m_XmlOldData);
            AddXmlElement(m_XmlHasNewData);
            if (m_XmlHasNewData.Value || !bSave) AddXmlElement(m_XmlNewData);
            AddXmlElement(m_XmlFehlermeldungSyncServer);
            AddXmlElement(m_XmlWarnungSyncServer);
        }
    }
}
