/*
 * Holds the app's connection settings in one shared instance that is loaded lazily. The first
 * access to Current creates it and reads the stored XML file, and SaveAsync writes the current
 * field values back. Loading and saving both build their elements through CreateXmlElemente, and
 * LoadNow reads the results back by array position. IstInitialisiert checks the loaded values
 * before a connection is attempted.
 */
using System;
using System.Threading.Tasks;
using ObbeNex.Base;
using ObbeNex.XMLHelper;
using WebServerBase.Base;

namespace WebServerBase.Zugangsdaten
{
    /// <summary>
    /// How the app reaches its data server: connection type, main and alternative address with the
    /// accepted certificate fingerprints, login and password. Kept in "Zugangsdaten.xml" in the app
    /// data folder.
    /// </summary>
    public class CZugangsdaten
    {
        const string FileName = "Zugangsdaten";

        /// <summary>
        /// Lazy defers the file read to the first use of Current. In its default thread-safe mode
        /// it runs the factory only once, even when several threads ask at the same time.
        /// </summary>
        static readonly Lazy<CZugangsdaten> _Current = new Lazy<CZugangsdaten>(() =>
        {
            var Zugangsdaten = new CZugangsdaten();
            Zugangsdaten.LoadNow();
            return Zugangsdaten;
        });
        public static CZugangsdaten Current => _Current.Value;

        /// <summary>
        /// Stays Unbekannt until a stored file supplies a type, and IstInitialisiert reports that
        /// case as no settings entered.
        /// </summary>
        public T_VerbindungsTyp m_VerbindungsTyp = T_VerbindungsTyp.Unbekannt;
        public string m_Url1 = "";
        public string m_Url2 = "";
        public string m_Url1ZertifikatFingerprint = "";
        public string m_Url2ZertifikatFingerprint = "";
        public string m_Login = "";
        public string m_Password = "";

        public static bool IstVerbindungsTypWebServer => Current.m_VerbindungsTyp == T_VerbindungsTyp.WebServer;
        public static bool IstVerbindungsTypMobilKonverter => Current.m_VerbindungsTyp == T_VerbindungsTyp.MobilKonverter;

        /// <summary>
        /// A connection type must be chosen; the web server also needs its main address and a login.
        /// The converter's address is asked for at each update.
        /// </summary>
        public static CSuccessResult IstInitialisiert()
        {
            CZugangsdaten z = Current;
            if (z.m_VerbindungsTyp == T_VerbindungsTyp.Unbekannt)
                return CSuccessResult.Fehler("Es wurden noch keine Zugangsdaten eingegeben.");
            // For MobilKonverter and NurEmail nothing more is checked, so empty URLs and an empty
            // login still count as initialised.
            if (z.m_VerbindungsTyp == T_VerbindungsTyp.WebServer)
            {
                if (string.IsNullOrWhiteSpace(z.m_Url1))
                    return CSuccessResult.Fehler("Für den Web-Server fehlt die URL der Hauptverbindung.");
                if (string.IsNullOrWhiteSpace(z.m_Login))
                    return CSuccessResult.Fehler("Für den Web-Server fehlt das Login.");
            }
            return CSuccessResult.OK();
        }

        XmlElementDataBase[] CreateXmlElemente()
        {
            // The order of the elements matters because LoadNow reads e[0] to e[6] by position.
            // Inserting or reordering an entry here must be matched there.
            return new XmlElementDataBase[]
            {
                new XmlElementDataValueInteger("VT", (int)m_VerbindungsTyp),
                new XmlElementDataValueString("U1", m_Url1),
                new XmlElementDataValueString("U2", m_Url2),
                new XmlElementDataValueString("F1", m_Url1ZertifikatFingerprint),
                new XmlElementDataValueString("F2", m_Url2ZertifikatFingerprint),
                new XmlElementDataValueString("L", m_Login),
                new XmlElementDataValueString("P", m_Password),
            };
        }

        void LoadNow()
        {
            XmlElementDataBase[] e = CreateXmlElemente();
            // When the load does not succeed, the fields keep their initial values: type Unbekannt
            // and empty strings.
            if (!CSuccessResult.Success(CAppDataXmlDatei.Load(FileName, e)))
                return;
            // VT holds the enum's underlying integer, and it is cast back to the enum here. The
            // remaining elements return their text through ToString.
            m_VerbindungsTyp = (T_VerbindungsTyp)((XmlElementDataValueInteger)e[0]).Value;
            m_Url1 = e[1].ToString();
            m_Url2 = e[2].ToString();
            m_Url1ZertifikatFingerprint = e[3].ToString();
            m_Url2ZertifikatFingerprint = e[4].ToString();
            m_Login = e[5].ToString();
            m_Password = e[6].ToString();
        }

        public Task<CSuccessResult> SaveAsync()
        {
            // The elements are built on the calling thread, so the values saved are the ones
            // present at call time. Only the file write runs on the thread pool.
            XmlElementDataBase[] e = CreateXmlElemente();
            return Task.Run(() => CAppDataXmlDatei.Save(FileName, e));
        }
    }
}
