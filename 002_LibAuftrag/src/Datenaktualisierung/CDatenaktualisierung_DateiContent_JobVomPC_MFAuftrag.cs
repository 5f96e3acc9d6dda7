/*
 * Downloads the order jobs sent from the PC, using CMFAuftragDoc as the document type, its own
 * server command, and the order app's Datenstand info. It extends the inherited download list with
 * orders that the parent order update page requires, adding only names not yet present. When bulk
 * transfer of mobile order jobs is supported, the list is handed to bulk download steps; otherwise
 * the inherited per-file download runs.
 */
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using ObbeNex.XMLHelper;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using WebServerBase.Base;
using WebServerBase.Datenaktualisierung;
using WebServerBase.Assistenten;
using JobBasedPrgBase.Datenaktualisierung;
using JobBasedPrgBase;
using static WebServerBase.Datenaktualisierung.CDatenaktualisierungNetworkProperty;

namespace LibAuftrag.Datenaktualisierung
{
	//####################################################
	//####################################################
	//35783: 27.10.2023 alternativer Function-URL
	public class CDatenaktualisierung_DateiContent_JobVomPC_MFAuftrag : CDatenaktualisierung_DateiContent_JobVomPC
	{
		//************************************************
		public CDatenaktualisierung_DateiContent_JobVomPC_MFAuftrag(CAssistentSchritt_DatenaktualisierungBase _Parent, CDatenaktualisierung_Dateiliste_Jobs_MFAuftrag _Dateiliste) : base(new DocView.CMFAuftragDoc(),_Parent, _Dateiliste)
		{
		}//public CDatenaktualisierung_DateiContent_JobVomPC_MFAuftrag
		//************************************************
		#region alternativer Function - URL
		//************************************************
		public override string GetCommand()
		{			
			// Server command name used in place of the base class's command.
			return "XamFileJobVomPCAuftrag";
			//----------------------------------------
		}//public override string GetCommand
		//------------------------------------------------
		protected override CInfoUeberJobBasedPrgDatenstand GetInfoUeberDatenstand()
		{
			// The shared order Datenstand info is used for the status of this step.
			return CInfoUeberMFAuftragDatenstand.Current;
		}//protected override CInfoUeberJobBasedPrgDatenstand GetInfoUeberDatenstand
		//************************************************
		#endregion alternativer Function - URL
		//################################################
		#region abweichendes Verhalten der AssistentPage
		//************************************************
		//35341: 07.06.2022 bei direktem Liniendatenupload werden die Aufträge auch aktualisiert
		protected override void BuildDownloadDateiliste(List<string> DownloadDateiliste)
		{
			// The inherited list comes first; the required orders are appended after it.
			base.BuildDownloadDateiliste(DownloadDateiliste);
			//----------------------------------------
			if (m_Parent.m_Parent is CAssistentMainPage_Aktualisierung_MFAuftrag)
			{
				// Extra orders are added only when the grandparent is the order update page; under
				// any other page, the list stays as the base built it.
				var ParentPage=m_Parent.m_Parent as CAssistentMainPage_Aktualisierung_MFAuftrag;
				//----------------------------------------
				//35422: 10.08.2022  beim Download der AbrechnungsJobs kann es vorkommen, dass der Auftrag nicht im Download ist
				if (ParentPage.EnsureDownloadAuftraege.Count>0)
				{
					// Iterates the page's list without changing it; only DownloadDateiliste grows.
					foreach(var D in ParentPage.EnsureDownloadAuftraege)
					{
						// Compares raw names case-insensitively, with no local-name conversion, so
						// "A.xml" and "a.xml" count as the same order.
						if (DateiExistiertInListe(DownloadDateiliste,D)==false)
						{
							// Adds orders that are required by the page but missing from the job
							// download, so they are fetched in the same run.
							DownloadDateiliste.Add(D);
						}//if (DateiExistiertInListe(DownloadDateiliste,D)==false)
					}//foreach(var D in ParentPage.EnsureDownloadAuftraege)
				}//if (ParentPage.EnsureDownloadAuftraege.Count>0)
			}//if (m_Parent.m_Parent is CAssistentMainPage_Aktualisierung_MFAuftrag)
		}//protected override void BuildDownloadDateiliste
		//------------------------------------------------
		#region private
		//------------------------------------------------
		private bool DateiExistiertInListe(List<string> StringListe,string Text)
		{
			foreach(var f in StringListe)
			{
				// Returns on the first case-insensitive match; an empty list gives false.
				if (CCompare.CompareNoCase(f,Text)==0)
				{
					return true;
				}//if (CCompare.CompareNoCase(f,Text)==0)
			}//foreach(var f in StringListe)
			//----------------------------------------
			return false;
		}//private bool DateiExistiertInListe
		//################################################
		#endregion private
		//************************************************
		protected override void DoAktualisierung(List<string> DownloadDateiliste,List< (string Dateiname,CSuccessResult Meldung)> NichtSynchronisiert)
		{
			// In the bulk path, the files are queued and the method returns without adding
			// anything to NichtSynchronisiert.
			if (CServerSchnittstelleDaten.m_bSupportBulkTransferAuftragMobilJobs==true)
			{			
				// AddBulkDownloads splits the list and creates one step per part through the
				// factory below, passing each part its running number.
				CDatenaktualisierung_Files_Bulk.AddBulkDownloads
				(
					m_Parent,
					this,
					DownloadDateiliste,
					(WebServerBase.Assistenten.CAssistentSchritt_DatenaktualisierungBase p,List<string> l,int nLfdNr)=>
					{
						// Each bulk step is built with 50 as its send-together count and the
						// running number from AddBulkDownloads.
						return new CDatenaktualisierung_Files_Bulk_AuftraegeVomPC(p,l,/*nat. immer*/50,nLfdNr);
					}
				);
				//----------------------------------------
				return;
			}//if (CServerSchnittstelleDaten.m_bSupportBulkTransferAuftragMobilJobs==true)
			//----------------------------------------
			base.DoAktualisierung(DownloadDateiliste,NichtSynchronisiert);
		}//protected override void DoAktualisierung
		//################################################
		#endregion abweichendes Verhalten der AssistentPage
		//************************************************
	}//public class CDatenaktualisierung_DateiContent_JobVomPC_MFAuftrag
}//namespace LibAuftrag.Datenaktualisierung
