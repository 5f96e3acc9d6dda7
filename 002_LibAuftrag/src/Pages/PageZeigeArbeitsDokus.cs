/*
 * Shows the ArbeitsDoku files for one order in two groups: the files passed in from the device and
 * those synced from the office into "PCArbeitsDokus/" plus the order file name without extension
 * under app data. CAktualisierungDirect_SyncArbeitsDokusBuero runs the sync by queuing a file-list
 * update and then a file-content update built on that list. The last successful sync time is kept
 * in a "sync" status file in the same folder and shown in the office group's title.
 * LadeDaten_CanBlock rescans the folder to fill the office group sorted by date. Both groups open
 * their files read-only.
 */
using LibAuftrag.Base;
using LibAuftrag.DocView;
using JobBasedPrgBase.Datenaktualisierung;
using PelbeRen.Prospekte.Datenaktualisierung;
using FenveLio.Datenaktualisierung;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using ObbeNex.Data;
using ObbeNex.DocView;
using ObbeNex.Download;
using ObbeNex.Pages;
using ObbeNex.ValueConverter;
using PlattformSpecific.Download;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using WebServerBase.Datenaktualisierung;
using WebServerBase.Assistenten;

namespace LibAuftrag.Pages
{
	class CInfoUeberDatenstand_SyncArbeitsDokusBuero : CInfoUeberDatenstandBase
    {
        private PageZeigeArbeitsDokus m_PageZeigeArbeitsDokus;
        internal CDatenstandInfo m_DatenstandInfo;

        internal CInfoUeberDatenstand_SyncArbeitsDokusBuero(PageZeigeArbeitsDokus _PageZeigeArbeitsDokus) 
        {
            m_PageZeigeArbeitsDokus = _PageZeigeArbeitsDokus;
   
            // The status file is named "sync" and placed under the page's base path, so each order
            // keeps its own sync status.
            m_DataFilename = "sync";
            m_BasePath = m_PageZeigeArbeitsDokus.GetBasePathAsString();

            // Registers a single status entry whose condition delegate returns true in every case;
            // the page and the content download both use this entry.
            m_DatenstandInfo = AddDatenstandInfo("Datenstand", "D", delegate()
            {
                return true;
            });
        }
    }

    class CDatenaktualisierung_Dateiliste_ArbeitsDokusZuMFAuftrag : CDatenaktualisierung_Dateiliste_Jobs
    {
        private PageZeigeArbeitsDokus m_PageZeigeArbeitsDokus;

        public CDatenaktualisierung_Dateiliste_ArbeitsDokusZuMFAuftrag(PageZeigeArbeitsDokus _PageZeigeArbeitsDokus, CAssistentSchritt_DatenaktualisierungBase _Parent)
            : base(_Parent)
		{
            m_PageZeigeArbeitsDokus = _PageZeigeArbeitsDokus;
            m_bIgnoreHintNurDateienJuengerInTagen = true;
        }
        public override string GetCommand()
        {
            return "XamFileListArbeitsDokusZuMFAuftrag";
        }
        public override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung))
                return false;
            
            ((CHttpPostDataEntityArray_PlattformSpecific)HttpPostDataEntityArray).AddPostData("auftrag", CFileHelper.GetFilenameWithoutExtension(m_PageZeigeArbeitsDokus.m_MFAuftrag.m_Filename));
            
            return true;
		}
        protected override CDatenaktualisierungJobBasedPrgNetworkConfig GetNetworkConfig()
        {
            return null;
        }
        protected override CDatenaktualisierungNetworkProperty GetNetwork()
        {
            return CDatenaktualisierungNetworkProperty.Always;
        }
        public override string GetBezeichnung()
        {
            return "Dateiliste ArbeitsDokus vom Büro";
        }
    }
    class CDatenaktualisierung_DateiContent_ArbeitsDokuZuMFAuftrag : CDatenaktualisierung_DateiContent_JobVomPC
    {
        private PageZeigeArbeitsDokus m_PageZeigeArbeitsDokus;

        internal CDatenaktualisierung_DateiContent_ArbeitsDokuZuMFAuftrag(PageZeigeArbeitsDokus _PageZeigeArbeitsDokus, CAssistentSchritt_DatenaktualisierungBase _Parent, 
            CDatenaktualisierung_Dateiliste_ArbeitsDokusZuMFAuftrag _Dateiliste)
            : base(new CMFAuftragDoc(), _Parent, _Dateiliste)
		{
            m_PageZeigeArbeitsDokus = _PageZeigeArbeitsDokus;
		}
		public override string GetCommand()
		{
			return "XamFileArbeitsDokuZuMFAuftrag";
		}
		public override string GetBezeichnung()
		{
			return "ArbeitsDoku vom Büro";
		}
		protected override string GetExtension()
		{
			// Downloaded files carry the CBautagebuchDoc extension, which is the only extension
			// LadeDaten_CanBlock picks up.
			return CBautagebuchDoc.m_FilesExtension;
		}
		protected override string GetSubDirName()
		{
			// Downloads go to the page's base path, the same folder that LadeDaten_CanBlock scans
			// and CBautagebuchVomBueroDoc resolves against.
			return m_PageZeigeArbeitsDokus.GetBasePathAsString();
		}
		protected override CInfoUeberJobBasedPrgDatenstand GetInfoUeberDatenstand()
		{
			return null;
		}
        protected override CDatenstandInfo GetDatenstandInfo()
        {
            // Hands the download the page's status entry, the same one AddStartViews reads for the
            // "Stand:" line.
            return m_PageZeigeArbeitsDokus.m_DatenstandInfo;
        }
		protected override void BuildDownloadDateiliste(List<string> DownloadDateiliste)
		{
			base.BuildDownloadDateiliste(DownloadDateiliste);
		}
	}

    class CAktualisierungDirect_SyncArbeitsDokusBuero : CAktualisierungDirectBase
    {
        private PageZeigeArbeitsDokus m_PageZeigeArbeitsDokus;

        internal CAktualisierungDirect_SyncArbeitsDokusBuero(PageZeigeArbeitsDokus _PageZeigeArbeitsDokus)
        {
            m_PageZeigeArbeitsDokus = _PageZeigeArbeitsDokus;
        }
        protected override void AddAktualisierungen(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
        {
            // The content step is built with a reference to the list step, and the list step is
            // queued ahead of it.
            CDatenaktualisierung_Dateiliste_ArbeitsDokusZuMFAuftrag _Dateiliste = new CDatenaktualisierung_Dateiliste_ArbeitsDokusZuMFAuftrag(m_PageZeigeArbeitsDokus, AssistentSchritt);
            Liste.Add(_Dateiliste);

            CDatenaktualisierung_DateiContent_ArbeitsDokuZuMFAuftrag DateiContent = new CDatenaktualisierung_DateiContent_ArbeitsDokuZuMFAuftrag(m_PageZeigeArbeitsDokus, AssistentSchritt,
                    _Dateiliste);
            Liste.Add(DateiContent);
        }
        protected override CInfoUeberDatenstandBase GetInfoUeberDatenstand()
        {
            return m_PageZeigeArbeitsDokus.m_InfoUeberDatenstand_SyncArbeitsDokusBuero;
        }
    }

    class CBautagebuchVomBueroDoc : CBautagebuchDoc
    {
        private PageZeigeArbeitsDokus m_PageZeigeArbeitsDokus;

        internal CBautagebuchVomBueroDoc(PageZeigeArbeitsDokus _PageZeigeArbeitsDokus)
            : base(_PageZeigeArbeitsDokus.m_MFAuftrag)
		{
            m_PageZeigeArbeitsDokus = _PageZeigeArbeitsDokus;
        }

		/// <summary>
		/// Resolves project files against the office folder instead of the default path, so
		/// documents synced from the office find their related files there.
		/// </summary>
		public override string GetProjektFilesBasePath()
		{
			return m_PageZeigeArbeitsDokus.GetBasePathAsString();
		}
	}

    class PageZeigeArbeitsDokus : PageWithStartButtons
	{
		internal CMFAuftragDoc m_MFAuftrag;

        internal CInfoUeberDatenstand_SyncArbeitsDokusBuero m_InfoUeberDatenstand_SyncArbeitsDokusBuero;
        List<CBautagebuchListViewItemFile> m_BautagebuecherVonGeraet;
        List<CBautagebuchListViewItemFile> m_BautagebuecherVonBuero = new List<CBautagebuchListViewItemFile>();

        CShortcutImage m_BtnSyncArbeitsDokusBuero;
        MFFSDirectory _Directory;

        internal PageZeigeArbeitsDokus(List<CBautagebuchListViewItemFile> _BautagebuecherVonGeraet, CMFAuftragDoc _MFAuftrag)
        {
            m_bHasShortcutPageSchliessen = true;
            m_MFAuftrag = _MFAuftrag;
            m_BautagebuecherVonGeraet = _BautagebuecherVonGeraet;

            m_InfoUeberDatenstand_SyncArbeitsDokusBuero = new CInfoUeberDatenstand_SyncArbeitsDokusBuero(this);
            // LoadNow runs only if the order's folder already exists; otherwise the status stays
            // unloaded until a sync happens.
            if (CFileSystem.GetSubdirectory(MFFSFileSystem.Current.AppData, GetBasePathAsString()) != null)
                m_InfoUeberDatenstand_SyncArbeitsDokusBuero.LoadNow();

		}

		public override string GetPageSubTitle()
		{
			return "Zeige ArbeitsDokus";
		}
		/// <summary>
		/// Adds a styled title label and then one flat button per file. A button's text is the
		/// file's creation date formatted "ddd, dd. MMM yyyy", or the file name when no date is
		/// known. Each button gets SyncAction as its side action; the device group passes null for
		/// it. An empty list shows strListEmpty instead of buttons.
		/// </summary>
		private void AddArbeitsDokus(List<CBautagebuchListViewItemFile> ArbeitsDokus, string strTitle, string strListEmpty, 
			T_OpenDocumentFct OpenDocumentFct, CFlatStartButtonAction SyncAction)
		{
			Label _Label = AddStartTextBold(strTitle);
			_Label.FontSize = PageWithStartButtonsHelper.DefaultButtonFontSize;
			_Label.HorizontalTextAlignment = TextAlignment.Center;
			_Label.TextColor = CColors.m_MenuBtnText;
			_Label.BackgroundColor = CColors.m_MenuBk;

			foreach (CBautagebuchListViewItemFile btbFile in ArbeitsDokus)
			{
				DateTime? BtbDatumOnServer = btbFile.GetErstellungsDateTime();
				string strButtonText;
				if (BtbDatumOnServer == null)
					strButtonText = btbFile.m_FileName;
				else
					strButtonText = BtbDatumOnServer.Value.ToString("ddd, dd. MMM yyyy");

                // The foreach variable is a fresh variable in each iteration, so every button's
                // lambda opens its own file.
                m_StartbuttonsHelper.AddFlatStartButton(strButtonText,
                    () => OpenDocumentFct(btbFile), CAuftragImageSourceFromName.m_ImgSrc_ArbeitsDoku_Blue, SyncAction);
            }
			if (ArbeitsDokus.Count == 0)
				m_StartbuttonsHelper.AddStartTextNormal(strListEmpty);
		}
		protected override void AddStartViews()
		{
            CFlatStartButtonAction SyncAction = new CFlatStartButtonAction(CShortcutImage.Converter.GetImageSource("aktualisieren_blueonwhite.png"), OnSyncArbeitsDokusBuero);

			AddArbeitsDokus(m_BautagebuecherVonGeraet, "auf diesem Gerät", "keine ArbeitsDokus vorhanden",
				(btbFile) => OpenBtbFileVonGeraetReadOnly(btbFile), null);

            m_StartbuttonsHelper.AddStartAbstand();
            
            string strTitleVomBuero = "vom Büro";
            // The "Stand:" line is added only once a successful sync has been recorded; before
            // that the title is just "vom Büro".
            if (m_InfoUeberDatenstand_SyncArbeitsDokusBuero.m_DatenstandInfo.IsValid_LastSuccessfulTry())
                strTitleVomBuero += string.Format("\nStand: {0}", m_InfoUeberDatenstand_SyncArbeitsDokusBuero.m_DatenstandInfo.GetLastSuccessfulTryContent());

            AddArbeitsDokus(m_BautagebuecherVonBuero, strTitleVomBuero, "keine ArbeitsDokus vorhanden/noch nicht synchronisiert",
				(btbFile) => OpenBtbFileVomBueroReadOnly(btbFile), SyncAction);
        }
        protected override void AddShortcutMenueEintraege()
        {
            base.AddShortcutMenueEintraege();

            AddShortcutImageButton(ref m_BtnSyncArbeitsDokusBuero, "aktualisieren_whiteontransparent.png", OnSyncArbeitsDokusBuero);
        }

        async void OpenBtbFileReadOnly(CBautagebuchDoc Doc, CBautagebuchListViewItemFile btbFile)
		{
			// Both flags are set before OpenDocument so the file opens read-only and no
			// temporarily saved copy replaces it.
			Doc.m_bReadOnly = true;
			Doc.m_bOpenTempSavedFile = false;

			await Doc.OpenDocument(this, btbFile.m_IFile);
		}
		void OpenBtbFileVonGeraetReadOnly(CBautagebuchListViewItemFile btbFile)
		{
			OpenBtbFileReadOnly(new CBautagebuchDoc(m_MFAuftrag), btbFile);
		}
		void OpenBtbFileVomBueroReadOnly(CBautagebuchListViewItemFile btbFile)
		{
			// CBautagebuchVomBueroDoc is used so the office copy resolves its project files under
			// the sync folder rather than the device path.
			OpenBtbFileReadOnly(new CBautagebuchVomBueroDoc(this), btbFile);
		}

        public CDatenstandInfo m_DatenstandInfo
        {
            get
            {
                return m_InfoUeberDatenstand_SyncArbeitsDokusBuero.m_DatenstandInfo;
            }
        }
        protected override CDatenstandInfo GetDatenstandInfo()
        {
            return m_DatenstandInfo;
        }

        void OnSyncArbeitsDokusBuero()
        {
            CAktualisierungDirect_SyncArbeitsDokusBuero Direct = new CAktualisierungDirect_SyncArbeitsDokusBuero(this);
            Direct.Starten(this, false, true);
        }

		internal string GetBasePathAsString()
		{
			return @"PCArbeitsDokus/" + CFileHelper.GetFilenameWithoutExtension(m_MFAuftrag.m_Filename);
		}

		/// <summary>
		/// The directory is created on the first call and cached in the field; later calls return
		/// the cached object without checking the file system again.
		/// </summary>
		internal MFFSDirectory EnsureDirectoryCreated()
		{
			if (_Directory == null)
			{
				_Directory = CFileSystem.CreateSubdirectory(MFFSFileSystem.Current.AppData, GetBasePathAsString());
			}

			return _Directory;
		}

		protected override void LadeDaten_CanBlock()
		{
			// The list is cleared first so repeated loads do not duplicate entries; if the folder
			// is missing, the office group stays empty.
			m_BautagebuecherVonBuero.Clear();

			MFFSDirectory _Directory = CFileSystem.GetSubdirectory(MFFSFileSystem.Current.AppData, GetBasePathAsString());
			if (_Directory == null)
				return;

			foreach (MFFSFile OneFile in CPathHelper.GetFilesNow(_Directory))
			{
				// string.Equals compares ordinally, so only files whose extension matches
				// m_FilesExtension exactly, including case, are listed.
				if (CFileHelper.GetExtension(OneFile.Name).Equals(CBautagebuchDoc.m_FilesExtension))
					m_BautagebuecherVonBuero.Add(new CBautagebuchListViewItemFile(OneFile));
			}

			// Sorted with CompareDatum so the buttons follow the files' dates rather than the
			// folder's order.
			m_BautagebuecherVonBuero.Sort((lhs, rhs) => lhs.CompareDatum(rhs));
		}

		protected delegate void T_OpenDocumentFct(CBautagebuchListViewItemFile btbFile);
	}
}
