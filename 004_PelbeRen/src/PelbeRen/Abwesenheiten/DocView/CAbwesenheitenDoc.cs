using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObbeNex.AssistentBase;
using ObbeNex.Base;
using ObbeNex.DocView;
using PelbeRen.Abwesenheiten.Base;
using PelbeRen.Abwesenheiten.XMLElement;
using PelbeRen.Termine.Base;

namespace PelbeRen.Abwesenheiten.DocView
{
    /// <summary>
    /// One month of absences, stored as Abwesenheiten/Abwesenheiten_yyyy_MM.XABW (the name the
    /// server's file list uses). Without a month the document has no file name of its own.
    /// </summary>
    public class CAbwesenheitenMonatDoc : CDocument
    {
        public static readonly string BasePath = "Abwesenheiten";
        public static readonly string Extension = "XABW";

        public XmlElementAbwesenheitenDoc m_XmlData = new XmlElementAbwesenheitenDoc();

        public CAbwesenheitenMonatDoc(CMonatJahr _MonatJahr)
        {
            RootName = "Abwesenheiten";
            if (_MonatJahr != null)
                m_Filename = GetDateiname(_MonatJahr) + "." + Extension;
        }

        /// <summary>
        /// "Abwesenheiten_yyyy_MM", e.g. "Abwesenheiten_2024_03" for March 2024.
        /// </summary>
        public static string GetDateiname(CMonatJahr MonatJahr)
        {
            return string.Format("Abwesenheiten_{0:0000}_{1:00}", MonatJahr.Jahr, MonatJahr.Monat);
        }

        public bool FileExists()
        {
            return !string.IsNullOrEmpty(m_Filename) && FileExists(m_Filename);
        }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlData);
        }

        public override CView CreateView() { return null; }
        public override string GetProjektFilesBasePath() { return BasePath; }
        public override string GetProjektFilesExtension() { return Extension; }
        public override string GetProjektTitle() { return "Abwesenheiten"; }
        protected override CAssistentMainPage_NewDocument CreateNewDocumentAssistent() { return null; }
    }

    /// <summary>
    /// The absence planner: keeps the month files around the shown month in a cache and builds the
    /// list (day headings, holidays, absences) for a range of days. Its own m_XmlData holds the
    /// entries of a details page.
    /// </summary>
    public class CAbwesenheitenDoc : CAbwesenheitenMonatDoc
    {
        public CFeiertagVerwaltung m_FeiertagVerwaltung;
        readonly Dictionary<string, CAbwesenheitenMonatDoc> m_Cache = new Dictionary<string, CAbwesenheitenMonatDoc>();

        public CAbwesenheitenDoc() : base(null)
        {
        }

        public override CView CreateView()
        {
            return new CAbwesenheitenView(this);
        }

        public void ClearCache()
        {
            lock (m_Cache)
                m_Cache.Clear();
        }

        /// <summary>
        /// The cached month, or null when it has not been loaded (EnsureCache).
        /// </summary>
        public CAbwesenheitenMonatDoc FindDoc(CMonatJahr MonatJahr)
        {
            lock (m_Cache)
                return m_Cache.TryGetValue(GetDateiname(MonatJahr), out var Doc) ? Doc : null;
        }

        /// <summary>
        /// Loads the months from nMonate before to nMonate after the given month into the cache
        /// (a month without a file stays empty); with bMitFeiertagen the holidays as well.
        /// </summary>
        public Task EnsureCache(CMonatJahr MonatJahr, int nMonate, bool bMitFeiertagen)
        {
            return Task.Run(() =>
            {
                CMonatJahr Monat = new CMonatJahr(MonatJahr);
                Monat.Add(-nMonate);
                for (int i = 0; i <= 2 * nMonate; i++, Monat.Incr())
                {
                    if (FindDoc(Monat) != null)
                        continue;
                    var Doc = new CAbwesenheitenMonatDoc(Monat);
                    if (Doc.FileExists())
                        Doc.OnOpenDocumentNow();
                    lock (m_Cache)
                        m_Cache[GetDateiname(Monat)] = Doc;
                }
                if (bMitFeiertagen)
                {
                    if (m_FeiertagVerwaltung == null)
                        m_FeiertagVerwaltung = new CFeiertagVerwaltung();
                    m_FeiertagVerwaltung.EnsureCache(MonatJahr.Jahr, 1, false);
                }
            });
        }

        /// <summary>
        /// True for an absence on a Saturday, Sunday or holiday: such a day is free anyway and is
        /// not counted as an absence day.
        /// </summary>
        public bool IstImmerFrei(XmlElementAbwesenheit Item)
        {
            T_Datum Datum = Item.m_XmlDatum.Value;
            if (!Datum.IsValid())
                return false;
            DayOfWeek Tag = new DateTime(Datum.Jahr, Datum.Monat, Datum.Tag).DayOfWeek;
            if (Tag == DayOfWeek.Saturday || Tag == DayOfWeek.Sunday)
                return true;
            return m_FeiertagVerwaltung != null && m_FeiertagVerwaltung.IstFeiertag(Datum);
        }

        /// <summary>
        /// Fills Liste with every day from Start to Ende and the cached absences of those days.
        /// </summary>
        public async Task BuildAbwesenheitenDataListe(List<CAbwesenheitenListEntry> Liste, T_Datum Start, T_Datum Ende)
        {
            CMonatJahr Monat = new CMonatJahr(Start.Jahr, Start.Monat);
            CMonatJahr Letzter = new CMonatJahr(Ende.Jahr, Ende.Monat);
            for (; Monat.Compare(Letzter) <= 0; Monat.Incr())
                await EnsureCache(Monat, 0, false);

            var Tage = new CAbwesenheitenTagListe();
            for (T_Datum Datum = new T_Datum(Start); Datum.Compare(Ende) <= 0; Datum.Incr())
            {
                CAbwesenheitenTag Tag = Tage.GetOrCreate(Datum);
                foreach (XmlElementAbwesenheit Item in FindDoc(new CMonatJahr(Datum.Jahr, Datum.Monat)).m_XmlData.GetList())
                {
                    if (Item.m_XmlDatum.Value.Compare(Datum) == 0)
                        Tag.Insert(Item);
                }
            }
            BuildAbwesenheitenDataListeFrom(Liste, Tage, true);
        }

        /// <summary>
        /// One block per day: the day heading, with bMitFeiertagen the day's holidays, then its
        /// absences.
        /// </summary>
        public void BuildAbwesenheitenDataListeFrom(List<CAbwesenheitenListEntry> Liste, CAbwesenheitenTagListe Tage, bool bMitFeiertagen)
        {
            Liste.Clear();
            foreach (CAbwesenheitenTag Tag in Tage)
            {
                Liste.Add(new CAbwesenheitenListEntry(Tag.m_Datum));
                if (bMitFeiertagen && m_FeiertagVerwaltung != null)
                {
                    var Feiertage = new List<CFeiertagInfoTermin>();
                    m_FeiertagVerwaltung.AddFeiertage(Tag.m_Datum, Feiertage, false);
                    foreach (var Feiertag in Feiertage)
                        Liste.Add(new CAbwesenheitenListEntry(Feiertag.m_Bezeichnung));
                }
                foreach (XmlElementAbwesenheit Item in Tag)
                    Liste.Add(new CAbwesenheitenListEntry(this, Item));
            }
        }
    }
}
