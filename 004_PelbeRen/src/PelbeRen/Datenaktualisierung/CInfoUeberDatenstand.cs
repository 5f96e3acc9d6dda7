/*
 * Keeps a single, lazily created record of when each kind of app data last succeeded. The
 * constructor registers 22 kinds with the base class, each with a display name and a short key. It
 * also stores them in m_Anzeige in the same order. GetFrameContentList walks that list to show the
 * last successful update of each kind. CInfoUeberDatenstand.Current is the only way to get the
 * instance, and the first access loads its stored state.
 */
using System;
using System.Collections.Generic;
using FenveLio.SpecialFeatures;
using ObbeNex.Base;
using ObbeNex.DocView;
using ObbeNex.Pages;

namespace PelbeRen
{
    /// <summary>
    /// When each kind of data of the PelbeRen app was last fetched from or sent to the server
    /// (XINI/Datenstand.xml); loaded once on first use.
    /// </summary>
    public class CInfoUeberDatenstand : WebServerBase.Base.CInfoUeberDatenstandWebserverBase
    {
        static CInfoUeberDatenstand _Current;
        static readonly object m_Lock = new object();

        public static CInfoUeberDatenstand Current
        {
            get
            {
                // Creation and LoadNow both run under the lock. Concurrent first callers therefore
                // get one instance, and none of them gets it before it is loaded.
                lock (m_Lock)
                {
                    if (_Current == null)
                    {
                        _Current = new CInfoUeberDatenstand();
                        _Current.LoadNow();
                    }
                    return _Current;
                }
            }
        }

        /// <summary>
        /// Holds the display name and info object of each registered kind, in registration order.
        /// That order is the order of the overview page.
        /// </summary>
        readonly List<Tuple<string, CDatenstandInfo>> m_Anzeige = new List<Tuple<string, CDatenstandInfo>>();

        public CDatenstandInfo m_PropTermin;
        public CDatenstandInfo m_PropFeiertage;
        public CDatenstandInfo m_PropFotoDoku;
        public CDatenstandInfo m_PropAnrufliste;
        public CDatenstandInfo m_PropNutzer;
        public CDatenstandInfo m_PropBaustellen;
        public CDatenstandInfo m_PropStammdatenZeit;
        public CDatenstandInfo m_PropStdZettel;
        public CDatenstandInfo m_PropFileNameListPRJ;
        public CDatenstandInfo m_PropFileNameListMFW;
        public CDatenstandInfo m_PropFileNameListREP;
        public CDatenstandInfo m_PropBstPlaner;
        public CDatenstandInfo m_PropAbwesenheiten;
        public CDatenstandInfo m_PropKunden;
        public CDatenstandInfo m_PropPosten;
        public CDatenstandInfo m_PropMaterial;
        public CDatenstandInfo m_PropProspekte;
        public CDatenstandInfo m_PropIMail;
        public CDatenstandInfo m_PropStdZettelGes;
        public CDatenstandInfo m_PropZeitliste;
        public CDatenstandInfo m_PropDokumente;
        public CDatenstandInfo m_PropMFDachStammdaten;

        /// <summary>
        /// Registers a kind with the base class and also remembers it for the overview page. This
        /// is why every kind added here is listed there.
        /// </summary>
        CDatenstandInfo Add(string Bezeichnung, string Key)
        {
            CDatenstandInfo Info = AddDatenstandInfo(Bezeichnung, Key, () => true);
            m_Anzeige.Add(Tuple.Create(Bezeichnung, Info));
            return Info;
        }

        /// <summary>
        /// The constructor is private, so only Current creates the instance. To add a kind, add a
        /// field and an Add call here; no other step is needed for it to show up on the overview
        /// page.
        /// </summary>
        CInfoUeberDatenstand()
        {
            m_PropTermin = Add("Termine", "TE");
            m_PropFeiertage = Add("Feiertage", "FT");
            m_PropFotoDoku = Add("Foto-Doku", "FD");
            m_PropAnrufliste = Add("Anrufe Büro", "AN");
            m_PropNutzer = Add("Nutzer", "NU");
            m_PropBaustellen = Add("Baustellen", "BS");
            m_PropStammdatenZeit = Add("Stammdaten Zeit", "SZ");
            m_PropStdZettel = Add("Stundenzettel", "SZL");
            m_PropFileNameListPRJ = Add("Projekt-Namensliste", "NPRJ");
            m_PropFileNameListMFW = Add("Wartungs-Namensliste", "NMFW");
            m_PropFileNameListREP = Add("Reparatur-Namensliste", "NREP");
            m_PropBstPlaner = Add("Baustellenplaner", "BP");
            m_PropAbwesenheiten = Add("Abwesenheiten", "AW");
            m_PropKunden = Add("Kunden", "KU");
            m_PropPosten = Add("Posten", "PO");
            m_PropMaterial = Add("Material", "MA");
            m_PropProspekte = Add("Prospekte", "PR");
            m_PropIMail = Add("iMails", "IM");
            m_PropStdZettelGes = Add("Stundenzettel gesamt", "SZG");
            m_PropZeitliste = Add("Zeitliste", "ZL");
            m_PropDokumente = Add("Dokumente", "DO");
            m_PropMFDachStammdaten = Add("MFDach-Stammdaten", "MFD");
        }

        /// <summary>
        /// Hands the finished update to the special-features code, which refreshes the app's
        /// widgets.
        /// </summary>
        protected override void UpdateWidgets(IDatenaktualisierungBase Datenaktualisierung)
        {
            CSpecialFeaturesBase.UpdateWidgets(Datenaktualisierung);
        }

        public static DateTime? GetLastSuccessfulConnectionTime()
        {
            // Goes through Current, so the first call here also creates and loads the instance.
            return GetLastSuccessfulConnectionTime(Current);
        }

        /// <summary>One block per kind of data with the time of its last successful update.</summary>
        public void GetFrameContentList(PageBaseWithProgress Parent, List<CFrameContent> content)
        {
            // Each entry becomes one text block: its display name as the title and "letzte
            // erfolgreiche Aktualisierung: " plus its last successful try.
            foreach (var Eintrag in m_Anzeige)
                content.Add(new CFrameContent_SimpleText(Parent, Eintrag.Item1, "letzte erfolgreiche Aktualisierung: " + Eintrag.Item2.GetLastSuccessfulTryContent()));
        }
    }
}
