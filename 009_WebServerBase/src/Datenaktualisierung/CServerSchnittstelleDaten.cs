using System;
using System.Xml.Linq;
using ObbeNex.Base;
using ObbeNex.XMLHelper;
using WebServerBase.Base;

namespace WebServerBase.Datenaktualisierung
{
    /// <summary>
    /// What the server's interface offers, as last sent in an answer (&lt;SSD&gt;: BJ bulk
    /// transfer of jobs, BT bulk transfer of appointments, site planner and absences); kept in the
    /// app data folder. Pictures always go in bulk.
    /// </summary>
    public class CServerSchnittstelleDaten : XmlElementComplexData
    {
        const string FileName = "ServerSchnittstelle";

        public const bool m_bSupportBulkTransferPictures = true;

        public static bool m_bSupportBulkTransferAuftragMobilJobs => Current.m_XmlBulkJobs.Value;
        public static bool m_bSupportBulkTransferTermineBstPlanerAbwesenheiten => Current.m_XmlBulkTermine.Value;

        static readonly Lazy<CServerSchnittstelleDaten> _Current = new Lazy<CServerSchnittstelleDaten>(() =>
        {
            var Daten = new CServerSchnittstelleDaten();
            CAppDataXmlDatei.Load(FileName, Daten);
            return Daten;
        });
        public static CServerSchnittstelleDaten Current => _Current.Value;

        internal XmlElementDataValueBoolean m_XmlBulkJobs = new XmlElementDataValueBoolean("BJ", false);
        internal XmlElementDataValueBoolean m_XmlBulkTermine = new XmlElementDataValueBoolean("BT", false);
        /// <summary>The server's interface version (0: not sent yet).</summary>
        public XmlElementDataValueInteger m_XmlVersion = new XmlElementDataValueInteger("V", 0);

        /// <summary>Set when the element was present in the answer just read.</summary>
        internal bool m_bGelesen;

        public CServerSchnittstelleDaten() : base("SSD")
        {
        }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlBulkJobs);
            AddXmlElement(m_XmlBulkTermine);
            AddXmlElement(m_XmlVersion);
        }

        public override CSuccessResult ReadFrom(int MainVersion, XElement Parent)
        {
            // The XML layer also reads a missing element (as an empty one): only a sent SSD counts.
            m_bGelesen = Parent.HasElements;
            return base.ReadFrom(MainVersion, Parent);
        }

        internal void Uebernehmen(CServerSchnittstelleDaten Neu)
        {
            lock (this)
            {
                CopyFromViaXml(Neu);
                CAppDataXmlDatei.Save(FileName, this);
            }
        }
    }
}
