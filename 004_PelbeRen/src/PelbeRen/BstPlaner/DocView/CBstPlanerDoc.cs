using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObbeNex.AssistentBase;
using ObbeNex.Base;
using ObbeNex.DocView;
using PelbeRen.BstPlaner.Base;
using PelbeRen.BstPlaner.XMLElement;
using PelbeRen.Termine.Base;

namespace PelbeRen.BstPlaner.DocView
{
    /// <summary>
    /// One month of the site planner, stored as BstPlaner/Planer_yyyy_MM.XBST (the name the
    /// server's file list uses). Without a month the document has no file name of its own.
    /// </summary>
    public class CBstPlanerMonatDoc : CDocument
    {
        public static readonly string BasePath = "BstPlaner";
        public static readonly string Extension = "XBST";

        public CMonatJahr m_MonatJahr;
        public XmlElementBstPlanerDoc m_XmlData;
        /// <summary>The file's write time when the planner's cache read it.</summary>
        internal DateTime m_GelesenStand;

        public CBstPlanerMonatDoc(CMonatJahr _MonatJahr)
        {
            RootName = "BstPlaner";
            m_XmlData = CreateData();
            if (_MonatJahr != null)
            {
                m_MonatJahr = new CMonatJahr(_MonatJahr);
                m_Filename = GetDateiname(_MonatJahr) + "." + Extension;
            }
        }

        /// <summary>
        /// "Planer_yyyy_MM", e.g. "Planer_2024_03" for March 2024.
        /// </summary>
        public static string GetDateiname(CMonatJahr MonatJahr)
        {
            return string.Format("Planer_{0:0000}_{1:00}", MonatJahr.Jahr, MonatJahr.Monat);
        }

        protected virtual XmlElementBstPlanerDoc CreateData()
        {
            return new XmlElementBstPlanerDoc();
        }

        public virtual void SetData(XmlElementBstPlanerDoc Data)
        {
            m_XmlData = Data;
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
        public override string GetProjektTitle() { return "Baustellenplaner"; }
        protected override CAssistentMainPage_NewDocument CreateNewDocumentAssistent() { return null; }
    }

    /// <summary>
    /// The site planner: keeps the month files around the shown month in a cache and builds the
    /// planner list (day headings, holidays, jobs) for a range of days.
    /// </summary>
    public class CBstPlanerDoc : CBstPlanerMonatDoc
    {
        public CFeiertagVerwaltung m_FeiertagVerwaltung;
        readonly Dictionary<string, CBstPlanerMonatDoc> m_Cache = new Dictionary<string, CBstPlanerMonatDoc>();

        public CBstPlanerDoc(CMonatJahr _MonatJahr) : base(_MonatJahr)
        {
        }

        public override CView CreateView()
        {
            return CreateBstPlanerView();
        }

        public CBstPlanerView CreateBstPlanerView()
        {
            return new CBstPlanerView(this);
        }

        protected virtual CBstPlanerMonatDoc CreateCacheBstPlanerMonatDoc(CMonatJahr MonatJahr)
        {
            return new CBstPlanerMonatDoc(MonatJahr);
        }

        public void ClearCache()
        {
            lock (m_Cache)
                m_Cache.Clear();
        }

        /// <summary>
        /// The cached month, or null when it has not been loaded (EnsureCache).
        /// </summary>
        public CBstPlanerMonatDoc FindDoc(CMonatJahr MonatJahr)
        {
            lock (m_Cache)
                return m_Cache.TryGetValue(GetDateiname(MonatJahr), out var Doc) ? Doc : null;
        }

        /// <summary>
        /// Loads the months from nMonate before to nMonate after the given month into the cache
        /// (a month without a file stays empty; a month whose file was rewritten since is read again);
        /// with bMitFeiertagen the holidays of those years are loaded as well.
        /// </summary>
        public Task EnsureCache(CMonatJahr MonatJahr, int nMonate, bool bMitFeiertagen)
        {
            return Task.Run(() =>
            {
                CMonatJahr Monat = new CMonatJahr(MonatJahr);
                Monat.Add(-nMonate);
                for (int i = 0; i <= 2 * nMonate; i++, Monat.Incr())
                {
                    CBstPlanerMonatDoc Cached = FindDoc(Monat);
                    if (Cached != null && Cached.GetDateiStand() == Cached.m_GelesenStand)
                        continue;
                    CBstPlanerMonatDoc Doc = CreateCacheBstPlanerMonatDoc(Monat);
                    Doc.m_GelesenStand = Doc.GetDateiStand();
                    if (Doc.m_GelesenStand != DateTime.MinValue)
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
        /// Fills Liste with one block per day from Start to Ende: the day heading, the day's
        /// holidays and its jobs in time order; a day without jobs gets a "Keine Planung" row when
        /// bKeinePlanungAnzeigen is set.
        /// </summary>
        public async Task BuildBstPlanerDataListe(CBstPlanerView View, List<CBstPlanerListEntryBase> Liste, T_Datum Start, T_Datum Ende, bool bKeinePlanungAnzeigen)
        {
            Liste.Clear();
            CMonatJahr Monat = new CMonatJahr(Start.Jahr, Start.Monat);
            CMonatJahr Letzter = new CMonatJahr(Ende.Jahr, Ende.Monat);
            for (; Monat.Compare(Letzter) <= 0; Monat.Incr())
                await EnsureCache(Monat, 0, false);

            for (T_Datum Datum = new T_Datum(Start); Datum.Compare(Ende) <= 0; Datum.Incr())
            {
                Liste.Add(new CBstPlanerHeaderListEntry(new T_Datum(Datum)));

                if (m_FeiertagVerwaltung != null)
                {
                    var Feiertage = new List<CFeiertagInfoTermin>();
                    m_FeiertagVerwaltung.AddFeiertage(Datum, Feiertage, false);
                    foreach (var Feiertag in Feiertage)
                        Liste.Add(new CBstPlanerFeiertagListEntry(Feiertag));
                }

                CBstPlanerTag Tag = new CBstPlanerTag(Datum);
                CBstPlanerMonatDoc Doc = FindDoc(new CMonatJahr(Datum.Jahr, Datum.Monat));
                foreach (XmlElementBstPlaner Item in Doc.m_XmlData.GetList())
                {
                    if (Item.m_XmlDatum.Value.Compare(Datum) == 0)
                        Tag.Insert(Item);
                }

                if (Tag.Count == 0 && bKeinePlanungAnzeigen)
                {
                    var Leer = new XmlElementBstPlaner { bTempMarkierungIstKeinePlanungItem = true };
                    Leer.m_XmlDatum.Value = new T_Datum(Datum);
                    Tag.Add(Leer);
                }

                for (int i = 0; i < Tag.Count; i++)
                    Liste.Add(new CBstPlanerListEntry(View, this, Tag[i], i));
            }
        }
    }
}
