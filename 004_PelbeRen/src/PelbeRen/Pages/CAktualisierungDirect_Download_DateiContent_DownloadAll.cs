/*
 * Runs a batch download of several server files as one update run. It adds a file-list update
 * first and then one content helper per file to the list the base class executes. m_DownloadArray
 * and m_SubDirArray are parallel lists, so entry i of the second is the subdirectory path of entry
 * i of the first. When the run ends, OnCompleted counts the successful helpers, reports them
 * together with the caller's count of already-present files, and then closes the parent page.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Text;
using WebServerBase.XMLElement;
using WebServerBase.Datenaktualisierung;
using WebServerBase.Assistenten;
using PelbeRen.Datenaktualisierung;

namespace PelbeRen.Pages
{
    class CAktualisierungDirect_Download_DateiContent_DownloadAll : CAktualisierungDirect
    {
        /// <summary>
        /// Number of files already present locally. They are not downloaded but are included in the
        /// total shown at the end.
        /// </summary>
        int		m_CountExist;
        internal PageStammdatenDateiDownload m_Parent;
        List<XmlElement_Dateiliste_Item> m_DownloadArray;
        List<List<String>> m_SubDirArray;
        CAssistentSchritt_Datenaktualisierung m_AssistentSchrittDatenaktualisierung;
        internal CDatenaktualisierung_Dateiliste m_Dateiliste;

        internal List<CDatenaktualisierung_DateiContentHelper> m_DateiContentHelper = new List<CDatenaktualisierung_DateiContentHelper>();

        internal CAktualisierungDirect_Download_DateiContent_DownloadAll(PageStammdatenDateiDownload _Parent, List<XmlElement_Dateiliste_Item> _DownloadArray, List<List<String>> _SubDirArray, int _CountExist)
        {
            m_Parent = _Parent;
            m_DownloadArray = _DownloadArray;
            m_SubDirArray = _SubDirArray;
            m_CountExist = _CountExist;
        }

        protected override void AddAktualisierungen(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
        {
            // Kept for CanHideNowDirect, which asks this step about its connection test.
            m_AssistentSchrittDatenaktualisierung = AssistentSchritt as CAssistentSchritt_Datenaktualisierung;
            m_Dateiliste = m_Parent.CreateDatenaktualisierung_Dateiliste(AssistentSchritt);

            // The file list goes in first, so it comes before every content helper in the run, and
            // each helper receives this same m_Dateiliste.
            Liste.Add(m_Dateiliste);

            for (int i = 0; i < m_DownloadArray.Count; i++)
            {
                CDatenaktualisierung_DateiContentHelper DateiContentHelper = new
                    CDatenaktualisierung_DateiContentHelper(
                    AssistentSchritt, 
                    m_SubDirArray[i], 
                    m_DownloadArray[i], 
                    m_Parent.CreateDatenaktualisierung_DateiContent(AssistentSchritt, m_Dateiliste));

                DateiContentHelper.m_bIgnoreMeteredOderAusgeschaltet = true;

                // The label is 1-based. With three files, the second helper is labelled "Datei 2/3
                // herunterladen".
                DateiContentHelper.m_Bezeichnung = String.Format("Datei {0}/{1} herunterladen", i + 1, m_DownloadArray.Count);
                   
                m_DateiContentHelper.Add(DateiContentHelper);
            }

            Liste.AddRange(m_DateiContentHelper);
        }

        public override bool CanHideNowDirect(CDatenaktualisierungBase Aktualisierung)
        {
            // The update may be hidden at once when no connection test is running or has succeeded
            // and the update itself is neither running nor waiting.
            if (!m_AssistentSchrittDatenaktualisierung.HabeLaufendenVerbindungstest() &&
                !m_AssistentSchrittDatenaktualisierung.HabeErfolgreichenVerbindungstest() &&
                !Aktualisierung.IstRunningOderWartestellung())
            {
                return true;
            }

            // Verbindungstest darf nur direkt abgebrochen werden
            return Aktualisierung.IstAbgebrochen();
        }

        /// <summary>
        /// Only helpers that report success are counted. Example: 2 existing files, 5 helpers, 4
        /// successful gives "bereits heruntergeladen: 2 Dateien" and "Heruntergeladen: 4/7
        /// Dateien".
        /// </summary>
        protected override async void OnCompleted()
        {
            int CountFiles = 0;

            foreach (CDatenaktualisierung_DateiContentHelper DateiContentHelper in m_DateiContentHelper)
            {
                if (DateiContentHelper.IstErfolgreich())
                    CountFiles++;
            }

            StringBuilder Text = new StringBuilder();

            if (m_CountExist > 0)
            {
                Text.AppendFormat("bereits heruntergeladen: {0} Dateien\n", m_CountExist);
            }

            Text.AppendFormat("Heruntergeladen: {0}/{1} Dateien", CountFiles, m_DateiContentHelper.Count + m_CountExist);

            await m_Parent.DisplayAlert("Information", Text.ToString(), "OK");

            // Runs only after the alert is dismissed, because the alert is awaited first.
            await m_Parent.OnPageSchliessen();
        }

        protected override String GetTitle()
        {
            return String.Format("Download {0} Dateien", m_DownloadArray.Count);
        }
    }
}
