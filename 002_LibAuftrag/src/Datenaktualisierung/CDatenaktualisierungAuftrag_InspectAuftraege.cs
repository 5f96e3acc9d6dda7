using System;
using System.Collections.Generic;
using WebServerBase.Datenaktualisierung;
using ObbeNex.Base;

namespace LibAuftrag.Datenaktualisierung
{
	//####################################################
	//####################################################
	internal class CMFAuftragDoc_OpenDirect : DocView.CMFAuftragDoc
	{
		//************************************************
		public CMFAuftragDoc_OpenDirect()
		{
		}//public CMFAuftragDoc_OpenDirect
		//************************************************
		public override ObbeNex.AcrIOReplacement.MFFSFile GetFile(string Filename)
		{
			// Opens the given path as it is, without the document's own path mapping.
			return ObbeNex.AcrIOReplacement.MFFSFileSystem.GetFile(Filename);
		}//public override MFFSFile GetFile
		//************************************************
	}//internal class CMFAuftragDoc_OpenDirect
	//####################################################
	//####################################################
	//35410: 08.07.2022 neu
	//37100: 16.05.2024 mehr als 1000 Picture verarbeiten
	public class CDatenaktualisierungAuftrag_InspectAuftraege : CDatenaktualisierungBase
	{
		//************************************************
		private CDatenaktualisierungBase[] m_WarteAufJobs=null;
		//************************************************
		internal List<string> m_EnsureDownload_Material=new List<string>();
		/// <summary>
		/// These lists are filled by DoBkAction and read by later jobs. Entries are normalized and
		/// unique, ignoring case. Access goes through lock on the list.
		/// </summary>
		internal List<string> m_EnsureDownload_PDFAndPictures=new List<string>();
		internal List<string> m_EnsureDownload_Formulare_PDF=new List<string>();
		internal List<string> m_EnsureDownload_Formulare_PDFJPeg=new List<string>();
		internal List<string> m_EnsureDownload_Formulare_FormXml=new List<string>();
		//************************************************
		public CDatenaktualisierungAuftrag_InspectAuftraege
		(
			WebServerBase.Assistenten.CAssistentSchritt_DatenaktualisierungBase _Parent,
			params CDatenaktualisierungBase[] _WarteAufJobs
		)
		: base(_Parent)
		{
			// May be empty. The inspector then starts without waiting for other jobs.
			m_WarteAufJobs=_WarteAufJobs;
		}//public CDatenaktualisierungAuftrag_InspectAuftraege
		//************************************************
		public override string GetBezeichnung()
		{
			return "inspiziere heruntergeladene Aufträge";
		}//public override string GetBezeichnung
		//------------------------------------------------
		protected override CSuccessResult DoAktualisierung()
		{
			// The real work happens in DoBkAction. This step reports success so the run completes.
			return CSuccessResult.OK(null);
		}//protected override CSuccessResult DoAktualisierung
		//------------------------------------------------
		protected override CDatenaktualisierungNetworkProperty GetNetwork()
		{
			// Local scan only, so it may run on any network.
			return CDatenaktualisierungNetworkProperty.Always;
		}//protected override CDatenaktualisierungNetworkProperty GetNetwork
		//------------------------------------------------
		protected override bool CanStartTaskNow()
		{
			if (base.CanStartTaskNow()==false)
			{
				return false;
			}//if (base.CanStartTaskNow()==false)
			//----------------------------------------
			if (this.m_WarteAufJobs!=null)
			{
				foreach(var o in this.m_WarteAufJobs)
				{
					if (o.IstRunningOderWartestellung()==true)
					{
						// The inspector waits for every listed job, for example the job download,
						// so it scans the current order files.
						return false;
					}//if (o.IstRunningOderWartestellung()==true)
				}//foreach(var o in this.m_WarteAufJobs)
			}//if (this.m_WarteAufJobs!=null)
			//----------------------------------------
			return true;
			//----------------------------------------
		}//protected override bool CanStartTaskNow
		//************************************************
		internal static bool IsEnsuredDownload(List<string> Liste,string strName)
		{
			// The name is normalized the same way as in EnsureDownload_NoLock. Otherwise lookups
			// would miss stored entries.
			ObbeNex.Base.CPathHelper.NormiereDir(ref strName);
			//----------------------------------------
			lock(Liste)
			{
				foreach(var o in Liste)
				{
					if (CCompare.CompareNoCase(o,strName)==0)
					{
						return true;
					}//if (CCompare.CompareNoCase(o,strName)==0)
				}//foreach(var o in Liste)
			}//lock(Liste)
			//----------------------------------------
			return false;
			//----------------------------------------
		}//internal static bool IsEnsuredDownload
		//************************************************
		private static void EnsureDownload_NoLock(List<string> Liste,string strName)
		{
			// Callers must hold the lock on Liste.
			ObbeNex.Base.CPathHelper.NormiereDir(ref strName);
			//----------------------------------------
			foreach(var o in Liste)
			{
				if (CCompare.CompareNoCase(o,strName)==0)
				{
					return;
				}//if (CCompare.CompareNoCase(o,strName)==0)
			}//foreach(var o in Liste)
			//----------------------------------------
			Liste.Add(strName);
		}//private static void EnsureDownload_NoLock
		//************************************************
		private static void EnsureDownload(List<string> Liste,List<string> Namen)
		{
			// The lock is held for the whole batch, so readers never see a half-added set.
			lock(Liste)
			{
				foreach(var o in Namen)
				{
					EnsureDownload_NoLock(Liste,o);
				}//foreach(var o in Namen)
			}//lock(Liste)
		}//private static void EnsureDownload
		//------------------------------------------------
		//37100: 16.05.2024 mehr als 1000 Picture verarbeiten
		private static void EnsureDownload(List<string> Liste,List<XMLElement.XmlElementBild> Pictures)
		{
			lock(Liste)
			{
				foreach(var o in Pictures)
				{
					// Uses each picture's link value as the name.
					EnsureDownload_NoLock(Liste,o.m_XmlLink.Value);
				}//foreach(var o in Pictures)
			}//lock(Liste)
		}//private static void EnsureDownload
		//------------------------------------------------
		private void EnsureDownload(XMLElement.XMLElementAuftrag Data)
		{
			// Only orders with status 0 are scanned, because other statuses mean only the last
			// page is needed.
			if (Data.m_XmlAuftragDatum.m_XmlAuftragStatus.Value!=0)
			{
				//Status != 0 => nur die letzte Seite!
				return;
			}//if (Data.m_XmlAuftragDatum.m_XmlAuftragStatus.Value!=0)
			//----------------------------------------
			//Bilder und PDF
			EnsureDownload(this.m_EnsureDownload_PDFAndPictures,Data.m_XmlPDF.GetList());
			EnsureDownload(this.m_EnsureDownload_PDFAndPictures,Data.m_PictArray.GetList());

			//Material
			EnsureDownload(this.m_EnsureDownload_Material,Data.m_XmlMaterialDatei.GetList());
			//----------------------------------------
			//Formulare
			//PDF und Formular.xml
			var FormularNames=Data.m_XmlFormulare.GetFNamen();
			EnsureDownload(this.m_EnsureDownload_Formulare_PDF,FormularNames);
			// The same form names go into both the PDF list and the form XML list.
			EnsureDownload(this.m_EnsureDownload_Formulare_FormXml,FormularNames);
			//35655: 10.04.2023 auswählbar, ob PDFJpeg ignoriert wird, das wäre besser
			if (MobilFormular.CPDFMobilFormularItemBase.m_UsingPDFJPeg==true)
			{
				// PDF-JPEG forms are queued only when that mode is on.
				EnsureDownload(this.m_EnsureDownload_Formulare_PDFJPeg,FormularNames);
			}//if (MobilFormular.CPDFMobilFormularItemBase.m_UsingPDFJPeg==true)
		}//private void EnsureDownload 
		//------------------------------------------------
		//Material aus alten Aufträgen herunterladen, falls nicht von den neuen heruntergeladen wird.
		//37100: 16.05.2024 mehr als 1000 Picture verarbeiten
		private void EnsureDownload_Auftraege()
		{
			// Local time is compared with a UTC write time. Near the 30-day limit this can be off
			// by the UTC offset.
			DateTime DateNow=DateTime.Now;
			//----------------------------------------
			var dstLocal=new DocView.CMFAuftragDoc();
			//----------------------------------------
			dstLocal.m_bIsMobilePath=false;
			// Reads the device's document folder directly, not the mobile path.
			foreach (var File in dstLocal.GetDocumentFolder().GetFiles("*."+dstLocal.GetProjektFilesExtension()))
			{
				DateTime Datelock=File.GetLastWriteTimeUTC();
				// Files not written for over 30 days are skipped. Example: last written 31 days
				// ago, so it is skipped.
				if ((DateNow-Datelock).TotalDays>30)
				{
					//älter als 30 Tage
					continue;
				}//if ((DateNow-Datelock).TotalDays>30)
				//----------------------------------------
				var doc=new CMFAuftragDoc_OpenDirect();
				// Files that fail to open are skipped quietly, without stopping the scan.
				if (CSuccessResult.Success(doc.OnOpenDocumentNow(File.FullName))==true)
				{
					EnsureDownload(doc.m_Data);
				}//if (CSuccessResult.Success(doc.OnOpenDocumentNow(File.FullName))==true)
			}//foreach (var File in dstLocal.GetDocumentFolder().GetFiles)
		}//private void EnsureDownload_Auftraege
		//************************************************
		public override void DoBkAction(out T_DatenaktualisierungStatus Status,out string Meldung)
		{
			// The scan runs before the base action, so the lists are filled by the time the base
			// run finishes.
			EnsureDownload_Auftraege();
			//----------------------------------------
			base.DoBkAction(out Status,out Meldung);
		}//public override void DoBkAction
		//************************************************
		protected override bool NeedForStart_Verbindungstest()
		{
			// No connection test or access check, because no server is contacted.
			return false;
		}//protected override bool NeedForStart_Verbindungstest
		//------------------------------------------------
		protected override bool NeedForStart_Zugangsrecht()
		{
			return false;
		}//protected override bool NeedForStart_Zugangsrecht
		//------------------------------------------------
		protected override bool HabeZugangsrecht()
		{
			// No access check; the scan only reads local files.
			return true;
		}//protected override bool HabeZugangsrecht
		//************************************************
	}//public class CDatenaktualisierungAuftrag_InspectAuftraege
}//namespace LibAuftrag.Datenaktualisierung
