using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ObbeNex.Base;
using ObbeNex.XMLHelper;
using WebServerBase.Base;

namespace WebServerBase.Zugriffsrechte
{
    /// <summary>
    /// A name used in data (internal, never changes) and the name shown to the user (external).
    /// </summary>
    public class CInternalExternalName
    {
        public string m_Internal;
        public string m_External;

        public CInternalExternalName(string _Internal, string _External)
        {
            m_Internal = _Internal;
            m_External = _External;
        }
    }

    /// <summary>
    /// Access rights as sent by the web server: per section (internal name) the value of each right
    /// (internal name). Every value received is kept, also those of sections this program does not
    /// know; the section objects in m_ZugangsInformationen read and write their rights here.
    /// </summary>
    public class CZugangsrechtBase
    {
        public bool m_HabeDatenVonWebServer;
        public List<CZugangsInformationBase> m_ZugangsInformationen = new List<CZugangsInformationBase>();

        readonly Dictionary<string, Dictionary<string, string>> m_Werte = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        internal string GetWert(CInternalExternalName Rubrik, CInternalExternalName Name)
        {
            lock (m_Werte)
                return m_Werte.TryGetValue(Rubrik.m_Internal, out var Rechte) && Rechte.TryGetValue(Name.m_Internal, out string Wert) ? Wert : null;
        }

        internal void SetWert(CInternalExternalName Rubrik, CInternalExternalName Name, string Wert)
        {
            lock (m_Werte)
            {
                if (!m_Werte.TryGetValue(Rubrik.m_Internal, out var Rechte))
                    m_Werte[Rubrik.m_Internal] = Rechte = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                Rechte[Name.m_Internal] = Wert;
            }
        }

        public virtual void InitFrom(CZugangsrechtBase Other)
        {
            if (Other == this)
                return;
            lock (m_Werte)
                lock (Other.m_Werte)
                {
                    m_Werte.Clear();
                    foreach (var Rubrik in Other.m_Werte)
                        m_Werte[Rubrik.Key] = new Dictionary<string, string>(Rubrik.Value, StringComparer.OrdinalIgnoreCase);
                }
            m_HabeDatenVonWebServer = Other.m_HabeDatenVonWebServer;
        }

        public virtual void Clear()
        {
            lock (m_Werte)
                m_Werte.Clear();
            m_HabeDatenVonWebServer = false;
        }

        const string XMLName_HabeDaten = "HD";

        /// <summary>Reads &lt;ZR&gt;: HD and one element per section holding its rights.</summary>
        internal void ReadFrom(XElement Zugangsrecht)
        {
            lock (m_Werte)
            {
                m_Werte.Clear();
                m_HabeDatenVonWebServer = true;
                foreach (XElement Rubrik in Zugangsrecht.Elements())
                {
                    if (string.Equals(Rubrik.Name.LocalName, XMLName_HabeDaten, StringComparison.OrdinalIgnoreCase))
                    {
                        m_HabeDatenVonWebServer = Rubrik.Value.Trim() == "1" || Rubrik.Value.Trim().Equals("true", StringComparison.OrdinalIgnoreCase);
                        continue;
                    }
                    var Rechte = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (XElement Recht in Rubrik.Elements())
                        Rechte[Recht.Name.LocalName] = Recht.Value;
                    m_Werte[Rubrik.Name.LocalName] = Rechte;
                }
            }
        }

        internal void WriteTo(XElement Zugangsrecht)
        {
            lock (m_Werte)
            {
                Zugangsrecht.Add(new XElement(XMLName_HabeDaten, m_HabeDatenVonWebServer ? "1" : "0"));
                foreach (var Rubrik in m_Werte)
                    Zugangsrecht.Add(new XElement(Rubrik.Key, Rubrik.Value.Select(r => new XElement(r.Key, r.Value ?? ""))));
            }
        }
    }

    /// <summary>
    /// Access rights kept in the app data folder under FileName (null: only held in memory, as for
    /// a server answer).
    /// </summary>
    public class CZugangsrechtCommonBase : CZugangsrechtBase
    {
        readonly string m_FileName;

        public CZugangsrechtCommonBase(string FileName)
        {
            m_FileName = FileName;
        }

        /// <summary>Initialised once rights have come from the server.</summary>
        public static CSuccessResult IstInitialisiert(CZugangsrechtCommonBase Zugangsrecht)
        {
            if (Zugangsrecht == null || !Zugangsrecht.m_HabeDatenVonWebServer)
                return CSuccessResult.Fehler("Die Zugangsrechte wurden noch nicht vom Server übertragen.\nBitte führen Sie eine Aktualisierung durch.");
            return CSuccessResult.OK();
        }

        public virtual void LoadNow()
        {
            if (m_FileName != null)
                CAppDataXmlDatei.Load(m_FileName, new XmlElementZugangsrecht(this));
        }

        public virtual void SaveNow()
        {
            if (m_FileName != null)
                CAppDataXmlDatei.Save(m_FileName, new XmlElementZugangsrecht(this));
        }
    }

    /// <summary>The element &lt;ZR&gt; holding a set of access rights.</summary>
    public class XmlElementZugangsrecht : XmlElementDataBase
    {
        public CZugangsrechtCommonBase m_Zugangsrecht;

        public XmlElementZugangsrecht(CZugangsrechtCommonBase _Zugangsrecht) : base("ZR")
        {
            m_Zugangsrecht = _Zugangsrecht;
        }

        public override CSuccessResult ReadFrom(int MainVersion, XElement Parent)
        {
            m_Zugangsrecht.ReadFrom(Parent);
            return CSuccessResult.OK();
        }

        public override CSuccessResult WriteTo(int MainVersion, XElement Parent, bool bWriteAll)
        {
            XElement Own = new XElement(m_XmlElementName);
            m_Zugangsrecht.WriteTo(Own);
            Parent.Add(Own);
            return CSuccessResult.OK();
        }
    }
}
