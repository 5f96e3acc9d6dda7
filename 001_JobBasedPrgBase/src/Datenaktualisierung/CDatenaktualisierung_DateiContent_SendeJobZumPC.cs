using System;

using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;
using WebServerBase.DownloadTask;
using WebServerBase.XMLElement;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using ObbeNex.Download;


namespace JobBasedPrgBase.Datenaktualisierung
{
    public abstract class CDatenaktualisierung_DateiContent_SendeJobZumPC
        : CDatenaktualisierung_SendeDateiContent
    {
        private CJobBasedDocBase m_TempDoc;
        private CDatenaktualisierung_Dateiliste_Jobs m_Dateiliste_Jobs;

        public CDatenaktualisierung_DateiContent_SendeJobZumPC(CJobBasedDocBase _TempDoc, CAssistentSchritt_DatenaktualisierungBase _Parent, CDatenaktualisierung_Dateiliste_Jobs _Dateiliste)
            : base(_Parent, _Dateiliste)
        {
            m_Dateiliste_Jobs = _Dateiliste;
            m_TempDoc = _TempDoc;
        }

        public override string GetBezeichnung()
        {
            string s;
            s = "sende Datei:" + m_Dateiliste_Jobs.GetBezeichnung_H();

            return s;
        }

        protected override CDatenaktualisierungNetworkProperty GetNetwork()
        {
            return m_Dateiliste_Jobs.GetNetwork_P();
        }

        protected override string GetExtension()
        {
            return m_TempDoc.GetProjektFilesExtension();
        }

        protected override string GetSubDirName()
        {
            if (m_Dateiliste_Jobs.m_bSrcDateilistePC == false)
                return "ProjekteMobil";
            else
                return "ProjekteMobil"; // Nur mobile Dateien werden übertragen
        }

        protected override CDatenstandInfo GetDatenstandInfo()
        {
            // The cast yields null for any other status type, so the status entry is then null as
            // well.
            return GetInfoUeberJobBasedPrgDatenstand()?.m_PropMobileJobsZumPC;
        }
        
        protected override CSuccessResult DoAktualisierung()
        {
            CSuccessResult Res = base.DoAktualisierung();
            // Records the upload result in the "mobile jobs to PC" status entry.
            CInfoUeberDatenstandBase.SetNow(GetDatenstandInfo(), Res, this);

            return Res;
        }

        protected override void OnStatusChanged()
        {
            if (IstStatusFuerBeendetOhneErfolg())
            {
                // Records failure statuses that end the task without a DoAktualisierung result.
                CInfoUeberDatenstandBase.SetNow(GetDatenstandInfo(), CSuccessResult.Fehler(GetStatus()), this);
            }
            base.OnStatusChanged();
        }
        /// <summary>
        /// The content upload needs no access right of its own.
        /// </summary>
        protected override bool NeedForStart_Zugangsrecht()
        {
            return false;
        }

        protected override bool HabeZugangsrecht()
        {
            return true;
        }

        public override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung))
                return false;

            m_Dateiliste_Jobs.AddHttpPostData(HttpPostDataEntityArray);

            return true;
        }

        protected override CSuccessResult OnDataLoaded(CDownloadTaskWebServer_SendeDateiContent DownloadTask)
        {
            CSuccessResult Res;
            Res = base.OnDataLoaded(DownloadTask);

            if (CSuccessResult.Success(Res))
            {
                // Only a successful upload writes the ".sync" marker. A failed upload is retried
                // on the next run.
                CJobBasedDocBase.AddSyncFileFor(GetFile());
            }

            return Res;
        }

        protected CInfoUeberJobBasedPrgDatenstand GetInfoUeberJobBasedPrgDatenstand()
        {
            return GetInfoUeberDatenstand() as CInfoUeberJobBasedPrgDatenstand;
        }


        /// <summary>
        /// Returns true only if the ".sync" marker and the local file both exist, and the marker is
        /// at least as new as the file. Editing the file after a sync makes it newer again, so it
        /// is uploaded again.
        /// </summary>
        private bool WurdeBereitsSynxhronisiert(MFFSFile LokalFile)
        {
            MFFSFile SyncFile = MFFSFileSystem.Current.AppData.CreateFile(LokalFile.FullName + ".sync");
            if (SyncFile == null)
                return false;
            if (!SyncFile.Exists)
                return false;
            if (!LokalFile.Exists)
                return false;

            DateTime LokalFileLastWriteUtc = LokalFile.GetLastWriteTimeUTC();
            DateTime SyncFileLastWriteUtc = SyncFile.GetLastWriteTimeUTC();

            return CCompare.Compare(SyncFileLastWriteUtc, LokalFileLastWriteUtc) >= 0;
        }

        private bool IstAlteLokaleDatei(MFFSFile LokalFile)
        {
            int TageSub = m_Dateiliste_Jobs.m_HttpEntityHintNurDateienJuengerAlsTage;
            // Shrinks the window by a quarter using integer division. For example, 60 days gives
            // 60 - 15 = 45, and 3 days gives 3 - 0 = 3.
            TageSub = TageSub - (TageSub/4);  // 1/4 Überlappung wegen Zeitunsicherheiten
            // A window of zero or less disables the age filter, so no file counts as old.
            if (TageSub <= 0)
                return false;

            if (!LokalFile.Exists)
                return false;

            T_Datum dtSub = new T_Datum();
            dtSub.SetCurrent();
            dtSub.Sub(TageSub);
            
            T_Datum DateiDate = new T_Datum();
            DateiDate.InitFrom(LokalFile.GetLastWriteTimeUTC());

            // Files last written before now minus the reduced window are skipped.
            return DateiDate.Compare(dtSub) < 0;
        }

        protected override bool NeedUpload(XmlElement_Dateiliste_Item WebItem, MFFSFile LokalFile)
        {
            // The local skip checks run before the base comparison with the web item. A file that
            // is already synced or too old is never uploaded.
            if (WurdeBereitsSynxhronisiert(LokalFile))
            {
                return false;
            }

            if (IstAlteLokaleDatei(LokalFile))
            {
                return false;
            }

            return base.NeedUpload(WebItem, LokalFile);
        }
    }
}
