using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObbeNex.AssistentBase;
using ObbeNex.Base;
using ObbeNex.DocView;
using PelbeRen.Nutzer.XMLElement;
using PelbeRen.Termine.Base;
using PelbeRen.Termine.XMLElement;
using WebServerBase.Zugriffsrechte;

namespace PelbeRen.Termine.DocView
{
    /// <summary>
    /// The changes not yet sent to the server, kept in Termine/TerminUpdateAtServer.XTRU until the
    /// upload step has sent them.
    /// </summary>
    public class CTerminUpdateAtServerDoc : CSimpleOnlyDataDocument
    {
        public XmlElementTerminUpdateAtServerListe m_XmlData = new XmlElementTerminUpdateAtServerListe();

        public CTerminUpdateAtServerDoc() : base("XTRU", "Termine", "TerminUpdateAtServer")
        {
            RootName = "TerminUpdateAtServer";
        }

        public override string GetProjektTitle()
        {
            return "Terminänderungen";
        }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlData);
        }

        /// <summary>Reads the file; a missing file means no pending changes.</summary>
        public CSuccessResult Laden()
        {
            if (!GetFile().Exists)
            {
                m_XmlData.GetList().Clear();
                return CSuccessResult.OK();
            }
            return OnOpenDocumentNow();
        }
    }

    /// <summary>
    /// The appointments: the server's list in Termine/Termine.XTRM (written by the download step)
    /// with the pending changes of this device laid over it.
    /// </summary>
    public class CTerminDoc : CSimpleOnlyDataDocument
    {
        public XmlElementTerminListe m_XmlData = new XmlElementTerminListe();
        public CFeiertagVerwaltung m_FeiertagVerwaltung = new CFeiertagVerwaltung();
        protected ITerminWidgetStartApplicationWithData m_StartData;

        bool m_bCacheGeladen;
        /// <summary>The file's write time when the cache read it.</summary>
        DateTime m_GelesenStand;
        CTerminUpdateAtServerDoc m_PendingDoc;

        public CTerminDoc(ITerminWidgetStartApplicationWithData _StartData) : base("XTRM", "Termine", "Termine")
        {
            RootName = "Termine";
            m_StartData = _StartData;
        }

        public override string GetProjektTitle()
        {
            return "Terminplaner";
        }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlData);
        }

        public override bool HabeZugangsrecht()
        {
            return CZugangsrecht.Current.ZugangsInformation_Termine.m_MainZugang;
        }

        public override CView CreateView()
        {
            return CreateTerminView();
        }

        public virtual CTerminView CreateTerminView()
        {
            return new CTerminView(this, m_StartData);
        }

        // ------------------------------------------------------------ server data (cache)

        /// <summary>
        /// Loads the appointment file (all months are in it) and the holidays around the month; the
        /// file is read again when it was rewritten since (e.g. by an update run of another document).
        /// </summary>
        public Task EnsureCache(CMonatJahr MonatJahr, int AnzahlMonate)
        {
            return Task.Run(() =>
            {
                lock (this)
                {
                    m_FeiertagVerwaltung.EnsureCache(MonatJahr.Jahr, 1, false);
                    DateTime Stand = GetDateiStand();
                    if (m_bCacheGeladen && Stand == m_GelesenStand)
                        return;
                    if (Stand != DateTime.MinValue)
                        OnOpenDocumentNow();
                    else
                        m_XmlData.GetList().Clear();
                    m_GelesenStand = Stand;
                    m_bCacheGeladen = true;
                }
            });
        }

        public void ClearCache()
        {
            lock (this)
            {
                m_bCacheGeladen = false;
                m_XmlData.GetList().Clear();
                m_FeiertagVerwaltung = new CFeiertagVerwaltung();
            }
        }

        // ------------------------------------------------------------ pending changes

        public IEnumerable<XmlElementTerminUpdateAtServerItem> PendingUpdateData
        {
            get
            {
                CTerminUpdateAtServerDoc Doc = m_PendingDoc;
                return Doc == null ? new List<XmlElementTerminUpdateAtServerItem>() : Doc.m_XmlData.GetList().ToList();
            }
        }

        public Task UpdateTerminDocPendingUpdateData()
        {
            return Task.Run(() =>
            {
                CTerminUpdateAtServerDoc Doc = new CTerminUpdateAtServerDoc();
                Doc.Laden();
                m_PendingDoc = Doc;
            });
        }

        public void ClearPendingUpdateData()
        {
            m_PendingDoc = null;
        }

        CTerminUpdateAtServerDoc GetPendingDoc()
        {
            if (m_PendingDoc == null)
            {
                CTerminUpdateAtServerDoc Doc = new CTerminUpdateAtServerDoc();
                Doc.Laden();
                m_PendingDoc = Doc;
            }
            return m_PendingDoc;
        }

        public int GetCountNotSync()
        {
            return GetPendingDoc().m_XmlData.GetList().Count;
        }

        /// <summary>
        /// Records a change for the server: Old null = new appointment, New null = delete, both =
        /// change. Unless bOhneZugangsrechtPruefung (switching off one's own reminder), the matching
        /// right (Neuanlage, Aendern, Loeschen) is required. A new appointment gets a GUID.
        /// </summary>
        public async Task<CSuccessResult> OnNewItemMain(XmlElementTermin Old, XmlElementTermin New, bool bOhneZugangsrechtPruefung)
        {
            if (Old == null && New == null)
                return CSuccessResult.Fehler("Kein Termin angegeben");
            if (!bOhneZugangsrechtPruefung)
            {
                CZugangsInformation_Termine Recht = CZugangsrecht.Current.ZugangsInformation_Termine;
                if (Old == null && !Recht.m_HabeNeuanlageZugang)
                    return CSuccessResult.Fehler("Kein Zugangsrecht für die Neuanlage von Terminen");
                if (Old != null && New != null && !Recht.m_HabeAendernZugang)
                    return CSuccessResult.Fehler("Kein Zugangsrecht für das Ändern von Terminen");
                if (New == null && !Recht.m_HabeLoeschenZugang)
                    return CSuccessResult.Fehler("Kein Zugangsrecht für das Löschen von Terminen");
            }
            if (New != null && string.IsNullOrEmpty(New.m_XmlGuid.Value))
                New.m_XmlGuid.Value = Guid.NewGuid().ToString();

            return await Task.Run(() =>
            {
                lock (this)
                {
                    CTerminUpdateAtServerDoc Doc = GetPendingDoc();
                    Doc.m_XmlData.GetList().Add(new XmlElementTerminUpdateAtServerItem(Old, New));
                    return Doc.OnSaveDocumentNow();
                }
            });
        }

        /// <summary>Drops a pending change (deleted or ignored by the user) and saves the rest.</summary>
        public Task OnLoeschen_DataUpdateAtServer(XmlElementTerminUpdateAtServerItem Item)
        {
            return Task.Run(() =>
            {
                lock (this)
                {
                    CTerminUpdateAtServerDoc Doc = GetPendingDoc();
                    Doc.m_XmlData.GetList().Remove(Item);
                    Doc.OnSaveDocumentNow();
                }
            });
        }

        /// <summary>
        /// Writes a change the server has accepted into the local appointment file, so the
        /// appointments stay complete until the next download brings the server's list.
        /// </summary>
        public static CSuccessResult UebernehmeAenderung(XmlElementTerminUpdateAtServerItem Item)
        {
            CTerminDoc Doc = new CTerminDoc(null);
            if (Doc.GetFile().Exists)
            {
                CSuccessResult Res = Doc.OnOpenDocumentNow();
                if (!CSuccessResult.Success(Res))
                    return Res;
            }
            List<XmlElementTermin> Liste = Doc.m_XmlData.GetList();
            if (Item.m_XmlHasOldData.Value)
                Liste.RemoveAll(t => t.m_XmlGuid.Value == Item.m_XmlOldData.m_XmlGuid.Value);
            if (Item.m_XmlHasNewData.Value)
            {
                Liste.RemoveAll(t => t.m_XmlGuid.Value == Item.m_XmlNewData.m_XmlGuid.Value);
                Liste.Add(Item.m_XmlNewData);
            }
            return Doc.OnSaveDocumentNow();
        }

        // ------------------------------------------------------------ list

        /// <summary>The server's appointments with every pending change applied (by GUID).</summary>
        public List<XmlElementTermin> GetTermineMitAenderungen()
        {
            List<XmlElementTermin> Liste;
            lock (this)
                Liste = new List<XmlElementTermin>(m_XmlData.GetList());
            foreach (XmlElementTerminUpdateAtServerItem Item in PendingUpdateData)
            {
                if (Item.m_XmlHasOldData.Value)
                    Liste.RemoveAll(t => t.m_XmlGuid.Value == Item.m_XmlOldData.m_XmlGuid.Value);
                if (Item.m_XmlHasNewData.Value)
                {
                    Liste.RemoveAll(t => t.m_XmlGuid.Value == Item.m_XmlNewData.m_XmlGuid.Value);
                    Liste.Add(Item.m_XmlNewData);
                }
            }
            return Liste;
        }

        static bool BinBeteiligt(XmlElementTermin Termin, string Nutzer)
        {
            foreach (XMLElementNutzer n in Termin.m_XmlNutzerArray.GetList())
            {
                if (n.GetName() == Nutzer)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Fills Liste for the days Start..Ende: per day with entries a heading, the holidays, then
        /// the appointments by start time. With bBeachteIchFilter and the "ich" filter on, only
        /// appointments of the current user are listed.
        /// </summary>
        public async Task BuildTerminDataListe(CTerminView View, CTerminListe Liste, T_Datum Start, T_Datum Ende, bool bBeachteIchFilter)
        {
            await EnsureCache(new CMonatJahr(Start.Jahr, Start.Monat), 1);
            if (m_PendingDoc == null)
                await UpdateTerminDocPendingUpdateData();
            List<XmlElementTermin> Termine = GetTermineMitAenderungen();
            if (bBeachteIchFilter && StammdatenIchFilter.HabeIchFilter_Termin() && StammdatenIchFilter.m_bNurMeineTermine)
            {
                string Ich = CZugangsrecht.Current.ZugangsInformation_BearbeiterInfos.m_Nutzer;
                Termine = Termine.Where(t => BinBeteiligt(t, Ich)).ToList();
            }
            Termine.Sort((a, b) => a.GetStartzeit().Compare(b.GetStartzeit()));

            CTerminListe Neu = new CTerminListe();
            for (T_Datum Tag = new T_Datum(Start); Tag.IsValid() && Tag.Compare(Ende) <= 0; Tag.Incr())
            {
                List<CFeiertagInfoTermin> Feiertage = new List<CFeiertagInfoTermin>();
                m_FeiertagVerwaltung.AddFeiertage(Tag, Feiertage, true);
                List<XmlElementTermin> TermineTag = Termine.Where(t => t.IstAmTag(Tag)).ToList();
                if (Feiertage.Count == 0 && TermineTag.Count == 0)
                    continue;
                Neu.Add(new CTerminTextListEntry(Tag.GetWochentagKurztext() + " " + Tag.ToString(), true));
                foreach (CFeiertagInfoTermin f in Feiertage)
                    Neu.Add(new CTerminTextListEntry(f.m_Bezeichnung, false));
                foreach (XmlElementTermin t in TermineTag)
                    Neu.Add(new CTerminListEntry(t, Tag));
            }
            if (Neu.Count == 0)
                Neu.Add(new CTerminTextListEntry("Keine Termine", false));
            lock (Liste)
            {
                Liste.Clear();
                Liste.AddRange(Neu);
            }
        }
    }

    /// <summary>The appointments as one list of the year, with a search field.</summary>
    public class CTerminDoc_JahresListe : CTerminDoc
    {
        public CTerminDoc_JahresListe(ITerminWidgetStartApplicationWithData _StartData) : base(_StartData)
        {
        }

        public CTerminView CreateView_JahresListe()
        {
            return new CTerminView_JahresListe(this);
        }

        public override CTerminView CreateTerminView()
        {
            return CreateView_JahresListe();
        }
    }
}
