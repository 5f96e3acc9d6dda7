/*
 * Master-data elements of time management, stored as XML: regular working hours per weekday, a
 * list of them with a lookup by date, activity names, machines with price data, and a list of
 * integer IDs. Each complex element registers its child values in UpdateComponentsForLoadOrSave,
 * which the base class calls for loading and for saving. The date lookup turns a date into the
 * weekday numbering 1 to 7 used in the stored entries and returns the first entry with that
 * number.
 */
using System;
using System.Collections.Generic;
using ObbeNex.Base;
using ObbeNex.XMLHelper;

namespace PelbeRen.ZeitmgmtBase.XMLElement
{
    /// <summary>
    /// Regular working hours of one weekday (1 = Monday .. 7 = Sunday): start of work, pause and
    /// hours, the pause and hours in decimal hours.
    /// </summary>
    public class XmlElementRegelarbeitszeit : XmlElementComplexData
    {
        /// <summary>
        /// Defaults to 0, which GetRegelarbeitszeit never computes, so an entry whose weekday was
        /// not set is never found by date.
        /// </summary>
        public XmlElementDataValueInteger m_XmlWochentag = new XmlElementDataValueInteger("WT", 0);
        public XmlElementDataValueZeit m_XmlArbeitsbeginn = new XmlElementDataValueZeit("AB");
        public XmlElementDataValueDouble m_XmlPausenzeit = new XmlElementDataValueDouble("P", 0);
        public XmlElementDataValueDouble m_XmlStunden = new XmlElementDataValueDouble("S", 0);

        public XmlElementRegelarbeitszeit() : base("IT") { }

        /// <summary>
        /// The same four values are registered whether loading or saving, and whatever the version,
        /// because bSave and Version are not used.
        /// </summary>
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlWochentag);
            AddXmlElement(m_XmlArbeitsbeginn);
            AddXmlElement(m_XmlPausenzeit);
            AddXmlElement(m_XmlStunden);
        }
    }

    /// <summary>The regular working hours per weekday, "RAZ" of "IT".</summary>
    public class XmlElementRegelarbeitszeitenStammdatenItem : XmlElementValueList_ComplexData<XmlElementRegelarbeitszeit>
    {
        public XmlElementRegelarbeitszeitenStammdatenItem() : base("RAZ", "IT") { }

        /// <summary>The entry of the date's weekday, or null.</summary>
        public XmlElementRegelarbeitszeit GetRegelarbeitszeit(T_Datum Datum)
        {
            // DayOfWeek counts Sunday as 0, so adding 6 and taking the rest of 7 shifts Monday to
            // the front. For example, Sunday is (0+6)%7+1 = 7, Monday is (1+6)%7+1 = 1 and
            // Saturday is (6+6)%7+1 = 6. An impossible date makes the DateTime constructor throw.
            int Wochentag = ((int)new DateTime(Datum.Jahr, Datum.Monat, Datum.Tag).DayOfWeek + 6) % 7 + 1;
            // Find returns the first entry with that weekday, so a later duplicate for the same
            // day is never used. When no entry matches it returns null.
            return GetList().Find(x => x.m_XmlWochentag.Value == Wochentag);
        }
    }

    /// <summary>A predefined activity of the time entry.</summary>
    public class XmlElementTaetigkeitItem : XmlElementComplexData
    {
        public XmlElementDataValueString m_XmlName = new XmlElementDataValueString("N");

        public XmlElementTaetigkeitItem() : base("IT") { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlName);
        }
    }

    /// <summary>The predefined activities, "TAET" of "IT".</summary>
    public class XmlElementTaetigkeitenItemArray : XmlElementValueList_ComplexData<XmlElementTaetigkeitItem>
    {
        public XmlElementTaetigkeitenItemArray() : base("TAET", "IT") { }
    }

    /// <summary>A machine or device of the master data with unit, currency, price and default quantity.</summary>
    public class XmlElementMaschinenItem : XmlElementStammdaten
    {
        public XmlElementDataValueString m_XmlBezeichnung = new XmlElementDataValueString("B");
        public XmlElementDataValueString m_XmlEinheit = new XmlElementDataValueString("E");
        public XmlElementDataValueString m_XmlWaehrung = new XmlElementDataValueString("W");
        public XmlElementDataValueDouble m_XmlBetrag = new XmlElementDataValueDouble("BT", 0);
        public XmlElementDataValueDouble m_XmlBedarf = new XmlElementDataValueDouble("BD", 0);

        public XmlElementMaschinenItem() : base("IT") { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlBezeichnung);
            AddXmlElement(m_XmlEinheit);
            AddXmlElement(m_XmlWaehrung);
            AddXmlElement(m_XmlBetrag);
            AddXmlElement(m_XmlBedarf);
        }

        public override string GetName() { return m_XmlBezeichnung.Value; }

        /// <summary>
        /// Sorts by m_ListItem, ignoring case, not by m_XmlBezeichnung. The cast throws when _rhs
        /// is not a machine item.
        /// </summary>
        public override int Compare(ICompareItem _rhs)
        {
            return CCompare.CompareNoCase(m_ListItem, ((XmlElementMaschinenItem)_rhs).m_ListItem);
        }

        /// <summary>
        /// The search term is matched only against the designation; unit, currency and amounts are
        /// not searched.
        /// </summary>
        public override bool Match(string Suchbegriff) { return CCommon.Contains(m_XmlBezeichnung.Value, Suchbegriff); }

        /// <summary>
        /// Machines take no part in the structure tree, so the list is left unchanged.
        /// </summary>
        public override void GetStrukturbaumZuordnung(List<string> Array) { }
    }

    /// <summary>A list of integers (IDs) stored as repeated elements.</summary>
    public class XmlElementValueList_Integer : XmlElementValueListBase<int>
    {
        public XmlElementValueList_Integer(string _ListArrayName, string _ListElemName = "") : base(_ListArrayName, _ListElemName) { }

        protected override CSuccessResult ReadItem(int MainVersion, System.Xml.Linq.XElement ItemElement, out int Item)
        {
            // A value such as "1.5" or an empty element fails to parse. The load then gets an
            // error that names the item element, and Item holds 0.
            if (int.TryParse(ItemElement.Value, out Item))
                return CSuccessResult.OK();
            return CSuccessResult.Fehler("Ungültige Zahl '" + ItemElement.Value + "' in Element " + m_ItemName);
        }

        protected override CSuccessResult WriteItem(int MainVersion, int Item, System.Xml.Linq.XElement ItemElement)
        {
            // The ID is written as its decimal text, which ReadItem parses back.
            ItemElement.Value = Item.ToString();
            return CSuccessResult.OK();
        }
    }
}
