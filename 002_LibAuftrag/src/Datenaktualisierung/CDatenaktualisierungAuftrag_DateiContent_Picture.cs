/*
 * Downloads the PDF and picture files that the linked inspect step has collected, and stores each
 * one in the local cache under its converted local name. DoAktualisierung() builds the file list
 * from m_InspectAuftraege, dropping entries whose local names match case-insensitively. When bulk
 * picture transfer is supported, a bulk check step runs, and the files it reports in
 * m_MobilIsOlder are queued as bulk download steps. Otherwise each file goes through
 * DoAktualisierung(Filename), which sets m_CurFilename before the base flow runs, because
 * CreateDownloadTask, OnDataLoaded and SetProgress all read it. CanStartTaskNow holds the step
 * back until the inspect step is no longer running or waiting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ObbeNex.Base;
using WebServerBase.Base;
using WebServerBase.Datenaktualisierung;

namespace LibAuftrag.Datenaktualisierung
{
	//####################################################
	//####################################################
	/// <summary>
	/// ersetzt CDatenaktualisierungFotosOnDemand
	/// </summary>
	public class CDatenaktualisierungAuftrag_DateiContent_Picture : CDatenaktualisierung<CDownloadTaskWebServer_PictContent>
	{
		//************************************************
		internal CDatenaktualisierungAuftrag_InspectAuftraege m_InspectAuftraege;
		//************************************************
		private string m_CurFilename = null;
		/// <summary>
		/// Counter text such as "3/10", set by the per-file loop. SetProgress puts it in front of
		/// each message; when it is null or blank, no prefix is added.
		/// </summary>
		protected string m_ZusatzProgressText = null;
		//************************************************
		public CDatenaktualisierungAuftrag_DateiContent_Picture
		(
			CDatenaktualisierungAuftrag_InspectAuftraege _InspectAuftraege,
			WebServerBase.Assistenten.CAssistentSchritt_DatenaktualisierungBase _Parent
		)
		: base(_Parent)
		{
			// The inspect step does two jobs here: its m_EnsureDownload_PDFAndPictures list is the
			// only source for BuildDownloadDateiliste, and its running state gates
			// CanStartTaskNow.
			m_InspectAuftraege = _InspectAuftraege;
		}//public CDatenaktualisierungAuftrag_DateiContent_Picture
		//************************************************
		protected override CDownloadTaskWebServer_PictContent CreateDownloadTask()
		{
			// Each task downloads the file currently held in m_CurFilename, so that field must be
			// set before the base flow creates the task. The reset-all flag of this step is passed
			// on to the task.
			return new CDownloadTaskWebServer_PictContent(m_CurFilename)
			{
				bResetAll = m_bResetAll
			};
		}//protected override CDownloadTaskWebServer_PictContent CreateDownloadTask
		//************************************************
		protected override CDatenaktualisierungNetworkProperty GetNetwork()
		{
			// Uses the shared network setting registered as "Bilder/PDF/Formulare" with key "PICT"
			// in the order network config.
			return CDatenaktualisierungMFAuftragNetworkConfig.Current.m_Pictures_PDF_Formulare;
		}//protected override CDatenaktualisierungNetworkProperty GetNetwork
		//------------------------------------------------
		protected override bool HabeZugangsrecht()
		{
			// The access check for this step always passes.
			return true;
		}//protected override bool HabeZugangsrecht
		//************************************************
		public override string GetBezeichnung()
		{
			// Display name for this step in the update list.
			return "PDF/Bilder";
		}//public override string GetBezeichnung
		//************************************************
		public static string ConvertLinkNameToLokalName(string LinkName)
		{
			// Delegates to the bulk download task, so the bulk path and the per-file path map a
			// link name to the same local file name. AddIfNotExist and OnDataLoaded depend on this
			// match.
			return CDownloadTaskWebServer_Files_Bulk.ConvertLinkNameToLokalName(LinkName);
		}//public static string ConvertLinkNameToLokalName
		//------------------------------------------------
		protected override ObbeNex.Base.CSuccessResult OnDataLoaded(CDownloadTaskWebServer_PictContent DownloadTask)
		{
			// A task without result data is reported as an internal error, and no temp file is
			// created.
			if (DownloadTask.m_Data == null)
			{
				return ObbeNex.Base.CSuccessResult.Fehler("Interner Fehler: keine Daten im Typ CDownloadTaskWebServer_PictContent");
			}//if (DownloadTask.m_Data==null)
			//----------------------------------------
			if (DownloadTask.m_Data.m_XmlResult.m_XmlSrcIsOlder.Value==false)
			{
				// When m_XmlSrcIsOlder is false, nothing is fetched and the file counts as done,
				// with no temp file and no change in the cache.
				return ObbeNex.Base.CSuccessResult.OK(null);
			}//if (DownloadTask.m_Data.m_XmlResult.m_XmlSrcIsOlder.Value==false)
			//----------------------------------------
			ObbeNex.AcrIOReplacement.MFFSFile downloadFile;
			// CreateTempFile fills these three out values with a new temp file inside the
			// "PDFAndPictures" cache folder: its directory, its name, and a handle to it. The
			// download writes to that name.
			ObbeNex.AcrIOReplacement.MFFSDirectory temporaryTargetDir;
			string temporaryTargetFileName;
			//----------------------------------------
			string cachefolder="PDFAndPictures";
			//----------------------------------------
			ObbeNex.Base.CTempFileHelper.CreateTempFile
			(
				cachefolder,
				"tmp",
				out temporaryTargetDir,
				out temporaryTargetFileName,
				out downloadFile
			);
			//----------------------------------------
			string FlatUrl=GetUrl()+@"/"+DownloadTask.m_Data.m_XmlResult.m_XmlURL.Value;
			//----------------------------------------
			System.Threading.Tasks.Task<bool> downloadtask=DownloadTask.DoDownloadAsync(FlatUrl,GetUrlZertifikatFingerabdruck(),cachefolder,temporaryTargetFileName,cancelTokenSource.Token,this);
			// Blocks this step until the async download ends. The URL is the step's base URL, a
			// slash, and the link from the task result, for example "<base>/<link>". Cancelling
			// cancelTokenSource stops the download.
			downloadtask.Wait();
			//----------------------------------------
			if (downloadtask.Result==false)
			{
				// On a failed download, the temp file is removed so that no partial file stays in
				// the cache folder.
				downloadFile.DeleteIfExists();
				return ObbeNex.Base.CSuccessResult.Fehler("Download fehlgeschlagen");
			}//if (downloadtask.Result==false)
			//----------------------------------------
			string TargetFullPath=downloadFile.Directory.CreateFile(ConvertLinkNameToLokalName(m_CurFilename)).FullName;
			//----------------------------------------
			ObbeNex.AcrIOReplacement.MFFSFileSystem.GetFile(TargetFullPath).DeleteIfExists();
			// The final file sits in the same directory as the temp file and is named by
			// ConvertLinkNameToLokalName(m_CurFilename). An older copy is deleted just before this
			// call, so the new download replaces it.
			downloadFile.MoveTo
			(
				TargetFullPath
			);			
			//----------------------------------------
			return ObbeNex.Base.CSuccessResult.OK(null);
		}//protected override CSuccessResult OnDataLoaded
		//************************************************
		public ObbeNex.Base.CSuccessResult DoAktualisierung(string Filename)
		{
			// Must come before the base call, because the task creation and the progress text read
			// the current file name from this field.
			m_CurFilename=Filename;

			// Runs the inherited flow for this single file: it creates the task and later calls
			// OnDataLoaded with it.
			return base.DoAktualisierung();
		}//public CSuccessResult DoAktualisierung
		//************************************************
		private static void AddIfNotExist(List<string> DownloadDateiliste,string Filename)
		{
			// Linear scan that compares converted local names case-insensitively. If two links
			// lead to local names that differ only in case, only the first link is kept.
			foreach(var o in DownloadDateiliste)
			{
				if (ObbeNex.Base.CCompare.CompareNoCase(ConvertLinkNameToLokalName(o),ConvertLinkNameToLokalName(Filename))==0)
				{
					return;
				}//if (ObbeNex.Base.CCompare.CompareNoCase(ConvertLinkNameToLokalName(o),ConvertLinkNameToLokalName(Filename))==0)
			}//foreach(var o in DownloadDateiliste)
			//----------------------------------------
			DownloadDateiliste.Add(Filename);
		}//private static void AddIfNotExist
		//************************************************
		protected void BuildDownloadDateiliste(List<string> DownloadDateiliste)
		{
			//35690: 14.04.2023 Picture/PDF-Download an zentrale Stelle auslagern
			foreach(var o in m_InspectAuftraege.m_EnsureDownload_PDFAndPictures)
			{
				// Copies the inspect step's list in its current order, with duplicates removed by
				// local name.
				AddIfNotExist(DownloadDateiliste,o);
			}//foreach(var o in m_InspectAuftraege.m_EnsureDownload_PDFAndPictures)
		}//protected void BuildDownloadDateiliste
		//************************************************
		protected override ObbeNex.Base.CSuccessResult DoAktualisierung()
		{			
			// A new list is built on every run, so names from an earlier run are not carried over.
			List<string> DownloadDateiliste=new List<string>();
			//----------------------------------------
			BuildDownloadDateiliste(DownloadDateiliste);
			//----------------------------------------
			if (DownloadDateiliste.Count==0)
			{
				// With nothing to download, the step reports success without writing the picture
				// Datenstand info.
				return ObbeNex.Base.CSuccessResult.OK(null);
			}//if (DownloadDateiliste.Count==0)
			//----------------------------------------
			if (CServerSchnittstelleDaten.m_bSupportBulkTransferPictures==true)
			{
				//----------------------------------------
				//Bulk Überprüfung
				var CheckBulk=new CDatenaktualisierung_Files_Bulk_Pictures_CheckFiles(m_Parent,DownloadDateiliste);
				// Passes this step's URL data to the checker, so the check runs against the same
				// server as the downloads.
				CheckBulk.SetUrlData(this);
				// The check's result is what this step returns. The bulk downloads queued below
				// run as their own steps and are not awaited here.
				var Result=CheckBulk.DoAktualisierungNow();
				//----------------------------------------
				//vereinbartes BulkSendeGemeinsam
				int nSendeGemeinsam=2;
				//----------------------------------------
				//alle Dateien holen, die nicht vorhanden waren
				if (CheckBulk.m_MobilIsOlder.Count>0)
				{
					//----------------------------------------
					CDatenaktualisierung_Files_Bulk.AddBulkDownloads
					(
						m_Parent,
						this,
						CheckBulk.m_MobilIsOlder,
						(WebServerBase.Assistenten.CAssistentSchritt_DatenaktualisierungBase p,List<string> l,int nLfdNr)=>
						{
							// Each bulk step gets the agreed send-together count of 2 and the
							// running number nLfdNr that AddBulkDownloads provides.
							return new CDatenaktualisierung_Files_Bulk_Pictures(p,l,nSendeGemeinsam,nLfdNr);
						}
					);
				}//if (CheckBulk.m_MobilIsOlder.Count>0)
				//----------------------------------------
				return Result;
			}//if (CServerSchnittstelleDaten.m_bSupportBulkTransferPictures==true)
			//----------------------------------------
			#pragma warning disable CS0162
			List<string> Erfolglos=new List<string>();
			// Kept in step with Erfolglos: the same index holds the failed file name and its
			// result.
			List<ObbeNex.Base.CSuccessResult> ErfolglosMeldung=new List<ObbeNex.Base.CSuccessResult>();
			for(int i=0;i<DownloadDateiliste.Count;i++)
			{
				// One-based counter for the progress text. For the third of ten files it reads
				// "3/10".
				m_ZusatzProgressText=string.Format("{0}/{1}",i+1,DownloadDateiliste.Count);
				//----------------------------------------
				var erg=DoAktualisierung(DownloadDateiliste[i]);
				if (ObbeNex.Base.CSuccessResult.Success(erg)==false)
				{
					Erfolglos.Add(DownloadDateiliste[i]);
					ErfolglosMeldung.Add(erg);
				}//if (CSuccessResult.Success(erg)==false)
			}//for(int i=0;i<DownloadDateiliste.Count;i++)
			//----------------------------------------
			ObbeNex.Base.CSuccessResult ret=Erfolglos.Count==0
			?
				ObbeNex.Base.CSuccessResult.OK(null)
			:
				ObbeNex.Base.CSuccessResult.Fehler(string.Format
				(
					"{0}/{1} nicht abgeglichen. Z.B. {2}\n{3}",
					Erfolglos.Count,
					DownloadDateiliste.Count,
					Erfolglos[0],
					ObbeNex.Base.CSuccessResult.GetFehlermeldung(ErfolglosMeldung[0])

				));
			//----------------------------------------
			CInfoUeberDatenstandBase.SetNow
			(
				GetDatenstandInfo(),
				ret,
				this
			);
			//----------------------------------------
			return ret;
		}//protected override CSuccessResult DoAktualisierung
		//************************************************
		public override void SetProgress(int Prozent,string HinweisText)
		{
			var o=new System.Text.StringBuilder();
			//----------------------------------------
			if (string.IsNullOrWhiteSpace(m_ZusatzProgressText)==false)
			{
				o.Append(m_ZusatzProgressText);
				o.Append(" ");
			}//if (string.IsNullOrWhiteSpace(m_ZusatzProgressText)==false)
			//----------------------------------------
			o.Append(m_CurFilename);			
			o.Append(": ");
			o.Append(HinweisText);
			//----------------------------------------
			base.SetProgress(Prozent,o.ToString());
		}//public override void SetProgress
		//************************************************
		protected CDatenstandInfo GetDatenstandInfo()
		{
			// The picture Datenstand entry. It is written once after the per-file loop and again
			// in OnStatusChanged when the step ends without success.
			return CInfoUeberMFAuftragDatenstand.Current.m_PropPictures;
		}//protected CDatenstandInfo GetDatenstandInfo
		//------------------------------------------------
		protected override void OnStatusChanged()
		{
			// A step that ends without success records an error built from its status text in the
			// picture Datenstand, before the base handler runs.
			if (IstStatusFuerBeendetOhneErfolg()==true)
			{
				//gescheitert
				CInfoUeberDatenstandBase.SetNow
				(
					GetDatenstandInfo(),
					ObbeNex.Base.CSuccessResult.Fehler(GetStatus()),
					this
				);
			}//if (IstStatusFuerBeendetOhneErfolg()==true)
			 //----------------------------------------
			base.OnStatusChanged();
		}//void OnStatusChanged
		//************************************************
		protected override bool CanStartTaskNow()
		{
			if (base.CanStartTaskNow()==false)
			{
				// The base conditions come first; if they block the start, the inspect step is not
				// asked at all.
				return false;
			}//if (base.CanStartTaskNow()==false)
			//----------------------------------------
			if (m_InspectAuftraege.IstRunningOderWartestellung()==true)
			{
				// The download list comes from the inspect step, so starting while that step is
				// running or waiting would work from a list that is still being filled.
				return false;
			}//if (m_InspectAuftraege.IstRunningOderWartestellung()==true)
			//----------------------------------------
			return true;
			//----------------------------------------
		}//protected override bool CanStartTaskNow
		//************************************************
	}//public class CDatenaktualisierungAuftrag_DateiContent_Picture	
}//namespace LibAuftrag.Datenaktualisierung
