/*
 * Builds the job file list, which merges edited documents from the mobile folder with new jobs
 * from the normal folder. PageJobDateiListe lists each folder by switching the template document's
 * mobile flag and wraps every file in a CListViewItemJobFile. For mobile files it also records
 * sync, email and temp-save status from the ".sync", ".mail" and ".tmpsav" sidecar files. A name
 * found in both folders is shown only from the mobile list. Each row colours and bolds its name
 * from that status and keeps its sidecar files in step on rename and delete. Opening a row passes
 * its flags on to the new document.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.AcrIOReplacement;
using ObbeNex.DocView;
using ObbeNex.Pages;


namespace JobBasedPrgBase.Pages
{
	/// <summary>
	/// List row for one job file. The nullable times are filled in only for mobile files, so for
	/// normal files they stay null.
	/// </summary>
	public class CListViewItemJobFile : CListViewItemFile
	{
		public DateTime? m_SyncTimeUTC;
		public DateTime? m_SentToEmailUTC;

		public bool m_bHasTempSavedFile
		{
			get{ return _bHasTempSavedFile != null && _bHasTempSavedFile.Value; }
			set{ _bHasTempSavedFile = value; }
		}
		/// <summary>
		/// A value that was never assigned reads as false through m_bHasTempSavedFile.
		/// </summary>
		private bool? _bHasTempSavedFile;
		
		protected bool m_bSyncExists
		{
			get{ return m_SyncTimeUTC != null; }
		}

		protected bool m_bHasSentToEmail
		{
			get{ return m_SentToEmailUTC != null; }
		}

		public Color m_DisplayName_Color
		{
			get{ return GetDisplayNameColor(); }
		}
		public FontAttributes m_DisplayName_FontAttribute
		{
			get{ return GetDisplayNameFontAttribute(); }
		}
		public TextDecorations m_DisplayName_TextDecorations
		{
			get{ return GetTextDecorations(); }
		}
		protected virtual TextDecorations GetTextDecorations()
		{
			return TextDecorations.None;
		}

		/// <summary>
		/// True marks an edited file from the mobile folder and false a new job from the normal
		/// folder. Both constructors overwrite the default.
		/// </summary>
		public bool m_bIsMobilePath = true;


		public CListViewItemJobFile(MFFSFile file, bool _bIsMobilePath) : base(file, null)
		{
			m_bIsMobilePath = _bIsMobilePath;
		}
		/// <summary>
		/// Only the file and directory of the generic row are carried over.
		/// </summary>
		public CListViewItemJobFile(CListViewItemFile Other, bool _bIsMobilePath) : base(Other.m_IFile, Other.m_IDirectory)
		{
			m_bIsMobilePath = _bIsMobilePath;
		}
		/// <summary>
		/// Sync status wins: a synced file is green. Otherwise, normal-folder files use the
		/// foreground colour and unsynced mobile files are blue.
		/// </summary>
		public virtual Color GetDisplayNameColor()
		{
			if (m_bSyncExists == true)
			{
				return CColors.m_GetGreenColor;
			}
			else if (m_bIsMobilePath == false)
			{
				return CColors.m_ColorForeground;
			}
			else
			{
				return CColors.m_GetBlueColor;
			}
		}
		public virtual FontAttributes GetDisplayNameFontAttribute()
		{
			if (m_bIsMobilePath == false)
			{
				return FontAttributes.None;
			}
			return FontAttributes.Bold;
		}

		protected override string GetFileName()
		{
			string Result = base.GetFileName();
			if (m_bHasTempSavedFile == true)
			{
				// Puts an asterisk and a dot between the base name and the extension, so
				// temp-saved files stand out in the list.
				Result = CFileHelper.GetFilenameWithoutExtension(Result) + "*." + CFileHelper.GetExtension(Result);

			}
			return Result;
		}

		private void DeleteEmailMarkFileFor()
		{
			CJobBasedDocBase.DeleteEmailMarkFileFor(m_IFile);
		}
		private void DeleteSyncFileFor()
		{
			CJobBasedDocBase.DeleteSyncFileFor(m_IFile);
		}
		private void DeleteTempSavedFileFor()
		{
			CJobBasedDocBase.DeleteTempSavedFileFor(m_IFile);
		}

		private void RenameSyncFileFor(string OldFilename, string NewName)
		{
			CJobBasedDocBase.RenameSyncFileFor(m_IFile, OldFilename, NewName);
		}
		private void RenameTempSavedFileFor(string OldFilename, string NewName)
		{
			CJobBasedDocBase.RenameTempSavedFileFor(m_IFile, OldFilename, NewName);
		}


		public override void Rename(string NewName)
		{
			// The old name is captured before base.Rename changes the file, so that the sidecar
			// files can still be found under it.
			string OldFilename = CFileHelper.GetFilenameWithoutExtension(m_IFile.FullName);
			base.Rename(NewName);
			RenameSyncFileFor(OldFilename, NewName);
			RenameTempSavedFileFor(OldFilename, NewName);
		}

		public override void DeleteOhneAbfrage()
		{
			// Sidecar files are removed only after the document itself.
			base.DeleteOhneAbfrage();
			DeleteEmailMarkFileFor();
			DeleteSyncFileFor();
			DeleteTempSavedFileFor();
		}

		private string GetSyncText()
		{
			// Shows the local time in the default DateTime format, or "noch nicht" when there is
			// no sync time.
			string strSyncDatum = (m_SyncTimeUTC == null ? "noch nicht" : string.Format("{0}", m_SyncTimeUTC?.ToLocalTime()));
			return "Synchronisiert: " + strSyncDatum;
		}

		protected string GetSentEmailText()
		{
			string strSentEmail = (m_SentToEmailUTC == null ? "noch nicht" : string.Format("{0}", m_SentToEmailUTC?.ToLocalTime()));
			return "An EMail übergeben: " + strSentEmail;
		}

		protected virtual string GetFileStatusAsText()
		{
			string Result = "";
			if (m_bIsMobilePath == true)
			{
				// Each line is put in front of the previous text. The result reads as the email
				// line, then the sync line, then "Auftrag wurde bearbeitet", each followed by a
				// newline.
				Result = "Auftrag wurde bearbeitet\n" + Result;
				Result = GetSyncText() + "\n" + Result;
				Result = GetSentEmailText() + "\n" + Result;
			}
			else
			{
				Result = "Neuer, unbearbeiteter Auftrag\n" + Result;
			}

			return Result;
		}

		public override string GetFileInfoAsText()
		{
			return base.GetFileInfoAsText() + "\n\n" + GetFileStatusAsText();
		}


	}

	/// <summary>
	/// File list page for job documents of type T_DocClass. It builds its rows from two passes of
	/// the base listing, one for the mobile folder and one for the normal folder.
	/// </summary>
	public class PageJobDateiListe<T_DocClass> : PageProjektDateiListe<T_DocClass> where T_DocClass : CJobBasedDocBase, new()
	{
		/// <summary>
		/// Expects GetTemplate to return a CJobBasedDocBase. It returns the previous flag, which
		/// AddFiles uses to restore the template after listing.
		/// </summary>
		private bool SetTemplateAsMobilePath(bool _bIsMobilePath)
		{
			CJobBasedDocBase PtBasedDocBase = GetTemplate() as CJobBasedDocBase;
			bool bOldValue = PtBasedDocBase.m_bIsMobilePath;
			PtBasedDocBase.m_bIsMobilePath = _bIsMobilePath;
			return bOldValue;
		}

		protected override MFFSDirectory GetFolder()
		{
			return base.GetFolder();
		}

		static private void RemoveDuplette(CListViewItemFile File, List<CListViewItemFile> OtherArray)
		{
			// Walks backward so RemoveAt does not shift entries that are still to be checked.
			// Every case-insensitive name match is removed, not just the first one.
			for (int i = OtherArray.Count - 1; i >= 0; i--)
			{
				CListViewItemFile OtherFile = OtherArray[i];
				if (CCompare.CompareNoCase(File.m_Name, OtherFile.m_Name) == 0)
				{
					OtherArray.RemoveAt(i);
				}
			}
		}
		static private void RemoveDupletten(List<CListViewItemFile> BaseArray, List<CListViewItemFile> OtherArray)
		{
			foreach (CListViewItemFile File in BaseArray)
			{
				RemoveDuplette(File, OtherArray);
			}
		}

		/// <summary>
		/// Mobile entries win and come first. For example, mobile {A, B} and normal {b, C} give A,
		/// B, C.
		/// </summary>
		protected override IListViewItemSource<CListViewItemFile> BuildList_CanBlock()
		{
			List<CListViewItemFile> MobilFileList = new List<CListViewItemFile>();
			AddFiles(MobilFileList, true);

			List<CListViewItemFile> NormaleFileList = new List<CListViewItemFile>();
			AddFiles(NormaleFileList, false);
			RemoveDupletten(MobilFileList, NormaleFileList);

			List<CListViewItemFile> GesamtArray = new List<CListViewItemFile>();
			GesamtArray.AddRange(MobilFileList);
			GesamtArray.AddRange(NormaleFileList);

			return CreateListViewItemSource(GesamtArray);
		}

		public virtual CListViewItemJobFile CreateListItem(CListViewItemFile File, bool bIsMobilePath)
		{
			return new CListViewItemJobFile(File, bIsMobilePath);
		}
		protected DateTime? GetDateTimeOtherTempFileUTC(string Filename, MFFSFile OrigFile, string OtherExtensionMitPunkt)
		{
			// Looks for the sidecar in the current folder under the row's name plus the given
			// extension.
			MFFSFile OtherFile = GetFolder().CreateFile(Filename + OtherExtensionMitPunkt);
			return GetDateTimeOtherTempFileUTC(OtherFile, OrigFile);
		}

		/// <summary>
		/// Looks for the sidecar in app data under the original's full path. It returns the
		/// sidecar's write time only if the sidecar exists and is not older than the original. For
		/// example, with the original at 10:00, a sidecar at 10:05 gives 10:05, and a sidecar at
		/// 09:55 gives null.
		/// </summary>
		public static DateTime? GetDateTimeOtherTempFileUTC(MFFSFile OrigFile, string OtherExtensionMitPunkt)
		{
			MFFSFile OtherFile = MFFSFileSystem.Current.AppData.CreateFile(OrigFile.FullName + OtherExtensionMitPunkt);
			if (OtherFile != null)
			{
				if (OtherFile.Exists == true)
				{
					DateTime OrigTime = OrigFile.GetLastWriteTimeUTC();
					DateTime OtherTime = OtherFile.GetLastWriteTimeUTC();
					if (CCompare.Compare(OtherTime, OrigTime) >= 0)
					{
						return OtherTime;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Same rule as above: a missing or older sidecar gives null, and an equal or newer one
		/// gives its write time.
		/// </summary>
		protected DateTime? GetDateTimeOtherTempFileUTC(MFFSFile OtherFile, MFFSFile OrigFile)
		{
			if (OtherFile != null)
			{
				if (OtherFile.Exists == true)
				{
					DateTime OrigTime = OrigFile.GetLastWriteTimeUTC();
					DateTime OtherTime = OtherFile.GetLastWriteTimeUTC();
					if (CCompare.Compare(OtherTime, OrigTime) >= 0)
					{
						return OtherTime;
					}
				}
			}
			return null;
		}

		protected virtual void AddFiles(List<CListViewItemFile> Result, bool bIsMobilePath)
		{
			// The template flag stays switched for the whole listing pass and is set back
			// afterwards.
			bool bLastMobilePath = SetTemplateAsMobilePath(bIsMobilePath);

			// Each call runs the base listing again with the template flag just set.
			foreach (CListViewItemFile File in base.BuildList_CanBlock().GetGesamtArray())
			{
				// A row without a file is asserted against and left out of the result.
				if (File.m_IFile == null)
				{
					ObbeNex.CObject.ASSERT(false);
				}
				else
				{
					CListViewItemJobFile NewItem = CreateListItem(File, bIsMobilePath);

					if (bIsMobilePath == true)
					{
						// If a status lookup fails, the exception is swallowed and the row is
						// still added with whatever values were set before the failure.
						try
						{
							NewItem.m_SyncTimeUTC = GetDateTimeOtherTempFileUTC(NewItem.m_Name, File.m_IFile, ".sync");
							NewItem.m_SentToEmailUTC = GetDateTimeOtherTempFileUTC(NewItem.m_Name, File.m_IFile, ".mail");

							// For the ".tmpsav" sidecar only its existence counts; its time is not
							// compared with the document.
							MFFSFile F = GetFolder().CreateFile(NewItem.m_Name + ".tmpsav");
							NewItem.m_bHasTempSavedFile = F != null && F.Exists;
						}
						catch (Exception)
						{

						}
					}
					Result.Add(NewItem);
				}
			}

			SetTemplateAsMobilePath(bLastMobilePath);
		}

		protected override void InitItemLabel(Label lbl)
		{
			// Binds to the row's computed properties, so the colour, weight and decoration follow
			// the item's status.
			lbl.SetBinding(Label.TextColorProperty, "m_DisplayName_Color");
			lbl.SetBinding(Label.FontAttributesProperty, "m_DisplayName_FontAttribute");
			lbl.SetBinding(Label.TextDecorationsProperty, "m_DisplayName_TextDecorations");
		}

		/// <summary>
		/// Off by default. A derived page that returns true adds Rename and Remove between Open and
		/// FileInfo.
		/// </summary>
		protected virtual bool SupportRenameAndRemove()
		{
			return false;
		}
		protected override void InitVerfuegbareListenActions()
		{
			m_VerfuegbareListenActions.Add(new CListViewListenModus_Open(this));
			if (SupportRenameAndRemove())
			{
				m_VerfuegbareListenActions.Add(new CListViewListenModus_Rename(this));
				m_VerfuegbareListenActions.Add(new CListViewListenModus_Remove(this));
			}
			m_VerfuegbareListenActions.Add(new CListViewListenModus_FileInfo(this));
		}

		protected virtual void InitCreatedCreateDocumentForOpen(CJobBasedDocBase Doc, CListViewItemJobFile JobItem)
		{
			// Passes the row's folder and temp-save flags to the document before opening, so the
			// view's loader can try the ".tmpsav" copy.
			Doc.m_bIsMobilePath = JobItem.m_bIsMobilePath;
			Doc.m_bOpenTempSavedFile = JobItem.m_bHasTempSavedFile;
		}

		protected override async void OpenDocumentFile(CListViewItemFile Item)
		{
			// Rows that are not job items are not opened.
			if (Item is CListViewItemJobFile)
			{
				var Doc = (CJobBasedDocBase) CreateDocument();
				var JobItem = Item as CListViewItemJobFile;
				InitCreatedCreateDocumentForOpen(Doc, JobItem);
				OpenDocumentFile(Doc, JobItem);
			}
		}
		protected virtual void OpenDocumentFile(CJobBasedDocBase Doc, CListViewItemJobFile JobItem)
		{
			Doc.OpenDocument(this, JobItem.m_IFile);
		}

	}






	public class PageKonfigurationJobBasedPrg : ObbeNex.Pages.PageKonfigurationBase
	{
		protected override void AddKonfigurationTabs(List<CTabPageKonfigurationBase> Array)
		{
			// Only the display tab is added; base.AddKonfigurationTabs is not called.
			base.AddTab_Anzeige(Array);
		}

	}


	/// <summary>
	/// Derived tabs supply the data-status info object; if it is null, the tab stays empty.
	/// </summary>
	public abstract class PageProgrammInformationTab_ShowJobBasedPrgDatenstand : PageProgrammInformationTab
	{
		public PageProgrammInformationTab_ShowJobBasedPrgDatenstand(PageBaseWithProgress _Parent) : base(_Parent, "Datenstand")
		{ }

		protected abstract CInfoUeberDatenstandBase GetInfoUeberDatenstand();

		protected override void GetFrameContentList(List<CFrameContent> content)
		{
			GetInfoUeberDatenstand()?.GetFrameContentList(m_ParentContentPage, content);
		}
	}


	class PageProgrammInformationTab_ShowJobBasedPrgRechte : PageProgrammInformationTab
	{
		readonly JobBasedPrgBase.Base.CZugangsrechtJobBasedPrg m_Zugangsrecht;

		public PageProgrammInformationTab_ShowJobBasedPrgRechte(PageBaseWithProgress _Parent, JobBasedPrgBase.Base.CZugangsrechtJobBasedPrg _Zugangsrecht) : base(_Parent, "Rechte")
		{
			m_Zugangsrecht = _Zugangsrecht;
		}

		protected override void GetFrameContentList(List<CFrameContent> content)
		{
			// The heading depends on the connection type. The rights themselves are listed only
			// after data from the web server has arrived.
			if (WebServerBase.Zugangsdaten.CZugangsdaten.IstVerbindungsTypMobilKonverter)
			{
				content.Add(new CFrameContent_SimpleText(m_ParentContentPage, "", "Einstellungen am CALRIRO Mobilkonverter"));
			}
			else
			{
				content.Add(new CFrameContent_SimpleText(m_ParentContentPage, "", "Zugangsrechte CALRIRO WebServer"));
			}
			if (m_Zugangsrecht.m_HabeDatenVonWebServer == true)
			{
				m_Zugangsrecht.GetFrameContentList(m_ParentContentPage, content);
			}
			else
			{
				content.Add(new CFrameContent_SimpleText(m_ParentContentPage, "", "Bisher wurden noch keine Verbindungsrechte gesetzt."));
			}
		}
	}


}
