/*
 * Document types for the master-data files, each read and written as XML through the elements it
 * registers in UpdateComponentsForLoadOrSave. A shared base fixes the file location from "XINI",
 * "Stammdaten" and the document name. It also returns the title, and no view or new-document
 * assistant. The time master data add a static cache that is read from the file. Static accessors
 * read the free-input labels from that cache, and instance checks test a date against the ZWG, AFG
 * and SKUG periods.
 */
using ObbeNex.AssistentBase;
using ObbeNex.Base;
using ObbeNex.DocView;
using ObbeNex.XMLHelper;
using PelbeRen.Nutzer.XMLElement;
using PelbeRen.ZeitmgmtBase.Base;
using PelbeRen.ZeitmgmtBase.XMLElement;

namespace PelbeRen.ZeitmgmtBase.DocView
{
    /// <summary>
    /// Base of the master-data files the web server delivers (XINI/Stammdaten/Name.XINI); they have
    /// no view of their own.
    /// </summary>
    public abstract class CStammdatenDocBase : CSimpleOnlyDataDocument
    {
        /// <summary>
        /// The title returned by GetProjektTitle. It is separate from the file name passed to the
        /// base.
        /// </summary>
        readonly string m_Titel;

        protected CStammdatenDocBase(string _Name, string _Titel) : base("XINI", "Stammdaten", _Name)
        {
            m_Titel = _Titel;
        }

        /// <summary>
        /// Returns null: these documents are only loaded, saved and read by other code.
        /// </summary>
        public override CView CreateView() { return null; }
        public override string GetProjektTitle() { return m_Titel; }
        protected override CAssistentMainPage_NewDocument CreateNewDocumentAssistent() { return null; }
    }

    /// <summary>The users (staff) as "NUAR" of "IT".</summary>
    public class CNutzerDoc : CStammdatenDocBase
    {
        public XmlElementValueList_ComplexData<XMLElementNutzer> m_Daten = new XmlElementValueList_ComplexData<XMLElementNutzer>(XMLElementNutzer.XMLNAME_NUTZERARRAY, XMLElementNutzer.XMLNAME_NUTZERITEM);

        public CNutzerDoc() : base("Nutzer", "Mitarbeiter") { }

        /// <summary>
        /// The same element is registered whether loading or saving, and bSave and Version are not
        /// used.
        /// </summary>
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version) { AddXmlElement(m_Daten); }
    }

    /// <summary>The building sites as "BSTAR" of "IT".</summary>
    public class CBaustellenDoc : CStammdatenDocBase
    {
        /// <summary>
        /// "IT" matches the element name that XmlElementBaustellenItem passes to its base.
        /// </summary>
        public XmlElementValueList_ComplexData<XmlElementBaustellenItem> m_Daten = new XmlElementValueList_ComplexData<XmlElementBaustellenItem>("BSTAR", "IT");

        public CBaustellenDoc() : base("Baustellen", "Baustellen") { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version) { AddXmlElement(m_Daten); }
    }

    /// <summary>The machines and devices as "MASCHAR" of "IT".</summary>
    public class CMaschinenDoc : CStammdatenDocBase
    {
        public XmlElementValueList_ComplexData<XmlElementMaschinenItem> m_Daten = new XmlElementValueList_ComplexData<XmlElementMaschinenItem>("MASCHAR", "IT");

        public CMaschinenDoc() : base("Maschinen", "Maschinen") { }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version) { AddXmlElement(m_Daten); }
    }

    /// <summary>
    /// The time master data: regular working hours, activities and the time-management record. A
    /// loaded copy is kept in m_Cache (refreshed by UpdateCache) for the input pages.
    /// </summary>
    public class CStammdatenZeitDoc : CStammdatenDocBase
    {
        public XmlElementRegelarbeitszeitenStammdatenItem m_DatenRegelarbeitszeiten = new XmlElementRegelarbeitszeitenStammdatenItem();
        public XmlElementTaetigkeitenItemArray m_DatenTaetigkeiten = new XmlElementTaetigkeitenItemArray();
        public CStammdatenZeitmgmtXml m_StammdatenZeitmgmtXml = new CStammdatenZeitmgmtXml();

        /// <summary>
        /// Starts as an empty document, so until the first UpdateCache the accessors return default
        /// values.
        /// </summary>
        public static CStammdatenZeitDoc m_Cache = new CStammdatenZeitDoc();

        public CStammdatenZeitDoc() : base("StammdatenZeit", "Stammdaten Zeit") { }

        /// <summary>
        /// The same three elements are registered for both load and save, in one fixed order.
        /// </summary>
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_DatenRegelarbeitszeiten);
            AddXmlElement(m_DatenTaetigkeiten);
            AddXmlElement(m_StammdatenZeitmgmtXml);
        }

        /// <summary>Reads the file anew into the cache; without a file the cache is empty.</summary>
        public static CSuccessResult UpdateCache()
        {
            // Reads into a new document and swaps it in with one assignment, so readers never see
            // a half-read cache. The swap also happens when opening fails, and the result is
            // passed back to the caller.
            var Doc = new CStammdatenZeitDoc();
            CSuccessResult Res = Doc.OnOpenDocumentNow();
            m_Cache = Doc;
            return Res;
        }

        /// <summary>
        /// Reads through m_Cache on every call, so the values follow the latest UpdateCache without
        /// further steps.
        /// </summary>
        public static string m_FreieEingabe1Text => m_Cache.m_StammdatenZeitmgmtXml.m_XmlFreieEingabe1Text.Value;
        public static string m_FreieEingabe1Einheit => m_Cache.m_StammdatenZeitmgmtXml.m_XmlFreieEingabe1Einheit.Value;
        public static string m_FreieEingabe2Text => m_Cache.m_StammdatenZeitmgmtXml.m_XmlFreieEingabe2Text.Value;
        public static string m_FreieEingabe2Einheit => m_Cache.m_StammdatenZeitmgmtXml.m_XmlFreieEingabe2Einheit.Value;

        /// <summary>
        /// The three period checks differ only in the Von/Bis pair handed to the shared
        /// IstImZeitraum. DatumInfo is passed by reference for that method to fill.
        /// </summary>
        public bool IstImZWGZeitraum(T_Datum Datum, ref string DatumInfo)
        {
            return CStammdatenZeitmgmtXml.IstImZeitraum(Datum, m_StammdatenZeitmgmtXml.m_XmlZWGVon, m_StammdatenZeitmgmtXml.m_XmlZWGBis, ref DatumInfo);
        }

        public bool IstImAFGZeitraum(T_Datum Datum, ref string DatumInfo)
        {
            return CStammdatenZeitmgmtXml.IstImZeitraum(Datum, m_StammdatenZeitmgmtXml.m_XmlAFGVon, m_StammdatenZeitmgmtXml.m_XmlAFGBis, ref DatumInfo);
        }

        public bool IstImSKUGZeitraum(T_Datum Datum, ref string DatumInfo)
        {
            return CStammdatenZeitmgmtXml.IstImZeitraum(Datum, m_StammdatenZeitmgmtXml.m_XmlSKUGVon, m_StammdatenZeitmgmtXml.m_XmlSKUGBis, ref DatumInfo);
        }
    }
}
