using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using ObbeNex.AcrIOReplacement;
using ObbeNex.DocView;
using ObbeNex.Pages;

namespace ObbeNex.Base
{
    /// <summary>One data update step, as the data state and the widgets see it.</summary>
    public interface IDatenaktualisierungBase
    {
    }

    /// <summary>A module's own data update started from its view.</summary>
    public interface IAktualisierungDirect
    {
        /// <summary>Runs the update in its own page and returns when that page has closed.</summary>
        Task Starten(PageBaseWithProgress Parent, bool _bResetAll, bool _bIgnoreMeteredOderAusgeschaltet);
    }

    /// <summary>
    /// When one kind of data was last fetched: the last try with its result and the last success.
    /// Belongs to one CInfoUeberDatenstandBase, which stores it under its key.
    /// </summary>
    public class CDatenstandInfo
    {
        internal CInfoUeberDatenstandBase m_Parent;
        internal string m_Bezeichnung;
        internal string m_Key;
        internal Func<bool> m_IstAktiv;
        internal DateTime? m_LastTry;
        internal string m_LastTryResult = "";
        internal DateTime? m_LastSuccessfulTry;

        public bool IsValid_LastSuccessfulTry()
        {
            return m_LastSuccessfulTry.HasValue;
        }

        public string GetLastSuccessfulTryContent()
        {
            return m_LastSuccessfulTry.HasValue ? m_LastSuccessfulTry.Value.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture) : "nie";
        }

        internal string GetAlsText()
        {
            if (!m_LastTry.HasValue)
                return "noch nicht aktualisiert";
            string s = "letzter Versuch: " + m_LastTry.Value.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture) + " " + m_LastTryResult;
            return s + "\nletzter Erfolg: " + GetLastSuccessfulTryContent();
        }
    }

    /// <summary>
    /// The data state of an app: one CDatenstandInfo per kind of data plus the general connection,
    /// kept in the XML file m_DataFilename under the app data folder m_BasePath.
    /// </summary>
    public class CInfoUeberDatenstandBase
    {
        protected string m_BasePath = "XINI";
        protected string m_DataFilename = "Datenstand";

        readonly List<CDatenstandInfo> m_Infos = new List<CDatenstandInfo>();
        readonly CDatenstandInfo m_AllgemeineVerbindung;
        bool m_bModified;

        public CInfoUeberDatenstandBase()
        {
            m_AllgemeineVerbindung = new CDatenstandInfo { m_Parent = this, m_Bezeichnung = "Verbindung", m_Key = "VB", m_IstAktiv = () => true };
        }

        protected CDatenstandInfo AddDatenstandInfo(string Bezeichnung, string Key, Func<bool> IstAktiv)
        {
            var Info = new CDatenstandInfo { m_Parent = this, m_Bezeichnung = Bezeichnung, m_Key = Key, m_IstAktiv = IstAktiv };
            lock (m_Infos)
                m_Infos.Add(Info);
            return Info;
        }

        MFFSFile GetDataFile()
        {
            return MFFSFileSystem.Current.AppData.CreateSubdirectory(m_BasePath).CreateFile(m_DataFilename + ".xml");
        }

        IEnumerable<CDatenstandInfo> GetAlleInfos()
        {
            lock (m_Infos)
                return new[] { m_AllgemeineVerbindung }.Concat(m_Infos).ToList();
        }

        static DateTime? ReadTime(XElement Item, string Name)
        {
            string s = (string)Item.Element(Name);
            if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime t))
                return t;
            return null;
        }

        /// <summary>Reads the stored state; a missing or broken file leaves every entry empty.</summary>
        public virtual void LoadNow()
        {
            MFFSFile File = GetDataFile();
            if (!File.Exists)
                return;
            XElement Root;
            try
            {
                using (var Stream = File.OpenRead())
                    Root = XElement.Load(Stream);
            }
            catch (Exception)
            {
                return;
            }
            foreach (CDatenstandInfo Info in GetAlleInfos())
            {
                XElement Item = Root.Elements("IT").FirstOrDefault(e => (string)e.Element("K") == Info.m_Key);
                if (Item == null)
                    continue;
                Info.m_LastTry = ReadTime(Item, "T");
                Info.m_LastTryResult = (string)Item.Element("R") ?? "";
                Info.m_LastSuccessfulTry = ReadTime(Item, "S");
            }
        }

        void SaveNow()
        {
            var Root = new XElement("Datenstand");
            foreach (CDatenstandInfo Info in GetAlleInfos())
            {
                Root.Add(new XElement("IT",
                    new XElement("K", Info.m_Key),
                    new XElement("T", Info.m_LastTry?.ToString("o") ?? ""),
                    new XElement("R", Info.m_LastTryResult),
                    new XElement("S", Info.m_LastSuccessfulTry?.ToString("o") ?? "")));
            }
            using (var Stream = GetDataFile().OpenWrite())
                Root.Save(Stream);
        }

        /// <summary>Writes the state if a step changed it since the last save.</summary>
        public static Task SaveModifiedAsync(CInfoUeberDatenstandBase Info)
        {
            if (Info == null)
                return Task.CompletedTask;
            return Task.Run(() =>
            {
                lock (Info.m_Infos)
                {
                    if (!Info.m_bModified)
                        return;
                    Info.m_bModified = false;
                    Info.SaveNow();
                }
            });
        }

        /// <summary>Records a finished try of the step Datenaktualisierung for Info (null: nothing).</summary>
        public static void SetNow(CDatenstandInfo Info, CSuccessResult Result, IDatenaktualisierungBase Datenaktualisierung)
        {
            Info?.m_Parent.OnSetNow(Info, Result, Datenaktualisierung);
        }

        protected virtual void OnSetNow(CDatenstandInfo Info, CSuccessResult Result, IDatenaktualisierungBase Datenaktualisierung)
        {
            lock (m_Infos)
            {
                Info.m_LastTry = DateTime.Now;
                bool bOk = CSuccessResult.Success(Result);
                // Callers that record a step's failed status pass its text, which has the prefix already.
                string Meldung = CSuccessResult.GetFehlermeldung(Result);
                Info.m_LastTryResult = bOk ? "erfolgreich" : Meldung.StartsWith("Fehler: ") ? Meldung : "Fehler: " + Meldung;
                if (bOk)
                    Info.m_LastSuccessfulTry = Info.m_LastTry;
                m_bModified = true;
            }
        }

        /// <summary>Records the result of this run's connection test: the server reached (a success) or "keine Verbindung".</summary>
        public static void SetNowAllgemeineVerbindung(CInfoUeberDatenstandBase Info, string Text)
        {
            if (Info == null)
                return;
            lock (Info.m_Infos)
            {
                Info.m_AllgemeineVerbindung.m_LastTry = DateTime.Now;
                Info.m_AllgemeineVerbindung.m_LastTryResult = Text;
                if (Text != "keine Verbindung")
                    Info.m_AllgemeineVerbindung.m_LastSuccessfulTry = Info.m_AllgemeineVerbindung.m_LastTry;
                Info.m_bModified = true;
            }
        }

        /// <summary>The latest successful try of any kind of data; null if none succeeded yet.</summary>
        public static DateTime? GetLastSuccessfulConnectionTime(CInfoUeberDatenstandBase Info)
        {
            if (Info == null)
                return null;
            return Info.GetAlleInfos().Max(i => i.m_LastSuccessfulTry);
        }

        /// <summary>One frame with the connection and every active kind of data.</summary>
        public void GetFrameContentList(PageBaseWithProgress Parent, List<CFrameContent> content)
        {
            var Text = new System.Text.StringBuilder();
            foreach (CDatenstandInfo Info in GetAlleInfos())
            {
                if (Info.m_IstAktiv != null && !Info.m_IstAktiv())
                    continue;
                if (Text.Length > 0)
                    Text.Append("\n\n");
                Text.Append(Info.m_Bezeichnung).Append(":\n").Append(Info.GetAlsText());
            }
            content.Add(new CFrameContent_SimpleText(Parent, "Datenstand", Text.ToString()));
        }
    }
}
