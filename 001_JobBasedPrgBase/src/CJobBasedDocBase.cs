/*
 * Manages job documents whose side state lives in zero-length marker files next to the document.
 * Each marker is named after the document plus an extension (.sync, .mail, .tmpsav, .lastopened),
 * and a file's presence is the flag. Public Add, Delete and Rename helpers all go through one
 * private routine per operation, and a successful save clears the .sync, .tmpsav and .mail
 * markers. Marking the document modified starts a background save of the full content into the
 * .tmpsav file; clearing the modified flag deletes that file. The "Closed" flag is serialized
 * together with the document's own XML element.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using WebServerBase.Zugangsdaten;
using WebServerBase.Zugriffsrechte;
using ObbeNex;
using ObbeNex.Base;
using ObbeNex.DocView;
using ObbeNex.XMLHelper;
using ObbeNex.AcrIOReplacement;

namespace JobBasedPrgBase
{
	public abstract class CJobBasedDocBase : CBaseDocument_TechData
	{
		public const string SyncExtensionMitPunkt = ".sync";
		public const string EmailMarkExtensionMitPunkt = ".mail";
		public const string TempSavedExtensionMitPunkt = ".tmpsav";
		public const string LastOpenedExtensionMitPunkt = ".lastopened";
        /// <summary>
        /// Relative folder names chosen by GetProjektFilesBasePath from m_bIsMobilePath.
        /// </summary>
        public const string PfadProjekteMobil = "ProjekteMobil";
        public const string PfadProjektePC = "ProjektePC";
        /// <summary>
        /// Set back to true on every open in OnOpenDocumentNow, so a document that has just been
        /// opened always resolves to PfadProjekteMobil.
        /// </summary>
        public bool		m_bIsMobilePath		=true;
		public bool		m_bOpenTempSavedFile=true;
		public XmlElementDataValueBoolean	m_XmlElement_Abgeschlossen=new XmlElementDataValueBoolean("Closed",false);
		public override string GetProjektFilesBasePath()
		{
            if (!m_bIsMobilePath)
            {
                return PfadProjektePC;
            }
            else
			{
				return PfadProjekteMobil;
			}
		}
		public static void DeleteEmailMarkFileFor(MFFSFile File)
		{
			DeleteEmailMarkFileFor(File,File.Name);
		}
		public static void DeleteSyncFileFor(MFFSFile File)
		{
			DeleteSyncFileFor(File,File.Name);
		}
		public static void DeleteTempSavedFileFor(MFFSFile File)
		{
			DeleteTempSavedFileFor(File,File.Name);
		}
		public static void AddSyncFileFor(MFFSFile File)
		{
			AddSyncFileFor(File,File.Name);
		}
		public static void AddLastOpenedFileFlagFor(MFFSFile File)
		{
			AddLastOpenedFileFlagFor(File,File.Name);
		}
		public static void AddEmailMarkFileFor(MFFSFile File)
		{
			AddEmailMarkFileFor(File,File.Name);
		}
		public void AddEmailMarkFile()
		{
			AddEmailMarkFileFor(GetFile(m_Filename));
		}
		/// <summary>
		/// Every marker extension is handled here despite the method name. All files that
		/// CFileHelper.GetAllFilesMitGleicherGrossKleinschreibung returns for _Filename plus the
		/// extension are deleted. A null File does nothing.
		/// </summary>
		private static void DeleteTempSavedFileFor(MFFSFile File,string _Filename,string TmpExtensionMitPunkt)
		{
			if(File==null) return;
			List<MFFSFile> dateien =new List<MFFSFile>();
			CFileHelper.GetAllFilesMitGleicherGrossKleinschreibung(File.Directory, _Filename+TmpExtensionMitPunkt,dateien);
			foreach(var dat in dateien)
			{
				{
					dat.DeleteIfExists();
				}
			}
		}
		public static void DeleteTempSavedFileFor(MFFSFile File,string _Filename)
		{
			DeleteTempSavedFileFor(File,_Filename,TempSavedExtensionMitPunkt);
		}
		public static void DeleteSyncFileFor(MFFSFile File,string _Filename)
		{
			DeleteTempSavedFileFor(File,_Filename,SyncExtensionMitPunkt);
		}
		public static void DeleteEmailMarkFileFor(MFFSFile File,string _Filename)
		{
			DeleteTempSavedFileFor(File,_Filename,EmailMarkExtensionMitPunkt);
		}
		/// <summary>
		/// Each match of OldFilename plus extension is moved to the same directory under
		/// NewFilename plus the same extension. For example, with ".sync", "a.job.sync" becomes
		/// "&lt;dir&gt;/b.job.sync". A null File does nothing.
		/// </summary>
		private static void RenameTempFileFor(MFFSFile File,string OldFilename,string NewFilename,string TmpExtensionMitPunkt)
		{
			if(File==null) return;
			List<MFFSFile> dateien =new List<MFFSFile>();
			CFileHelper.GetAllFilesMitGleicherGrossKleinschreibung(File.Directory, OldFilename+TmpExtensionMitPunkt,dateien);
			foreach(var dat in dateien)
			{
				string fname=File.Directory.FullName;
				CPathHelper.AnhaengenDirEnde(ref fname);
				var dat2=File.Directory.CreateFile(fname+NewFilename+TmpExtensionMitPunkt);
				dat.MoveTo(dat2.FullName);
			}
		}
		public static void RenameEmailMarkFileFor(MFFSFile File,string OldFilename,string NewFilename)
		{
			RenameTempFileFor(File,OldFilename,NewFilename,EmailMarkExtensionMitPunkt);
		}
		public static void RenameSyncFileFor(MFFSFile File,string OldFilename,string NewFilename)
		{
			RenameTempFileFor(File,OldFilename,NewFilename,SyncExtensionMitPunkt);
		}
		public static void RenameTempSavedFileFor(MFFSFile File,string OldFilename,string NewFilename)
		{
			RenameTempFileFor(File,OldFilename,NewFilename,TempSavedExtensionMitPunkt);
		}
		/// <summary>
		/// Removes any existing marker first, then creates the file by opening and immediately
		/// closing a write stream, so the marker is always empty.
		/// </summary>
		public static void AddTempFileFor(MFFSFile File,string _Filename,string ExtensionMitPunkt)
		{
			if(File==null) return;
			DeleteTempSavedFileFor(File,_Filename,ExtensionMitPunkt);
			using(File.Directory.CreateFile(_Filename+ExtensionMitPunkt).OpenWrite())
			{
			}
		}
		public static void AddSyncFileFor(MFFSFile File,string _Filename)
		{
			AddTempFileFor(File,_Filename,SyncExtensionMitPunkt);
		}
		public static void AddLastOpenedFileFlagFor(MFFSFile File,string _Filename)
		{
			AddTempFileFor(File,_Filename,LastOpenedExtensionMitPunkt);
		}
		public static void AddEmailMarkFileFor(MFFSFile File,string _Filename)
		{
			AddTempFileFor(File,_Filename,EmailMarkExtensionMitPunkt);
		}
		/// <summary>
		/// Runs after a save to _Filename, so unsaved changes, the pending sync and the mail mark
		/// no longer apply; the .lastopened marker is left in place.
		/// </summary>
		protected override void DoneSaveTo(string _Filename,MFFSFile TmpFile)
		{
			DeleteSyncFileFor(TmpFile,_Filename);
			DeleteTempSavedFileFor(TmpFile,_Filename);
			DeleteEmailMarkFileFor(TmpFile,_Filename);
			base.DoneSaveTo(_Filename,TmpFile);
		}
		public override CSuccessResult OnOpenDocumentNow(string _Filename)
		{
			CSuccessResult re=base.OnOpenDocumentNow(_Filename);
			{
				m_bIsMobilePath=true;
			}
			return re;
		}
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
		{
		}
		/// <summary>
		/// Adds the "Closed" element to the root before the document itself, so both are loaded and
		/// saved together.
		/// </summary>
		public override void UpdateRootComponents(XmlElementRoot Root,bool bSave,int Version)
		{
			Root.AddXmlElement(m_XmlElement_Abgeschlossen);
			Root.AddXmlElement(this);
		}
		/// <summary>
		/// Builds the document's path in its folder only to locate the .tmpsav marker, and discards
		/// any exception, so it can be called from save and cleanup paths without failing them.
		/// </summary>
		private void DeleteTempSavedFile()
		{
			if(String.IsNullOrEmpty(m_Filename)) return;
			try
			{
				var DocFolder=GetDocumentFolder();
				string Dir=DocFolder.FullName;
				CPathHelper.AnhaengenDirEnde(ref Dir);
				MFFSFile tmp=DocFolder.CreateFile(Dir+m_Filename);
				DeleteTempSavedFileFor(tmp,m_Filename);
			}
			catch(Exception ex)
			{
			}
		}
		public MFFSFile GetTemporarySaveFile(string Filename)
		{
			var DocFolder=GetDocumentFolder();
			string Dir=DocFolder.FullName;
			CPathHelper.AnhaengenDirEnde(ref Dir);
			return DocFolder.CreateFile(Dir+Filename+TempSavedExtensionMitPunkt);
		}
		private void SaveTemporary_NoLock()
		{
			if(String.IsNullOrEmpty(m_Filename))
			{
				return;
			}
			// Deletes the previous temporary copy before writing a new one.
			DeleteTempSavedFile();
			try
			{
				using(Stream stream=GetTemporarySaveFile(m_Filename).OpenWrite())
				{
					OnSaveDocumentNow(stream);
					// Returning inside the using block means the cleanup below runs only when
					// opening or writing the stream threw.
					return;
				}
			}
			catch(Exception ex)
			{
			}
			//falls ein Fehler auftrat, dann wird die Datei gleich wieder gelöscht
			DeleteTempSavedFile();
		}
		/// <summary>
		/// Runs on a worker thread from SetModified; lock(this) keeps overlapping background saves
		/// from writing the same .tmpsav file at once. Exceptions are discarded.
		/// </summary>
		private void SaveTemporary()
		{
			try
			{
				lock(this)
				{
					SaveTemporary_NoLock();
				}
			}
			catch(Exception ex)
			{
			}
		}
		/// <summary>
		/// Called after content was loaded from a .tmpsav file: restores the real file name and
		/// marks the document modified. It calls base.SetModified directly so no new background
		/// temp save is started.
		/// </summary>
		public void DoneOpenTemporarySavedFile(string RealFileNameToOpen)
		{
			m_Filename			=RealFileNameToOpen;
			m_bOpenTempSavedFile=false;
			base.SetModified(true);
		}
		/// <summary>
		/// true triggers an asynchronous temp save that is not awaited; false synchronously deletes
		/// the .tmpsav file.
		/// </summary>
		public override void SetModified(bool _bModified=true)
		{
			base.SetModified(_bModified);
			if(_bModified)
			{
				Task.Run(()=>{SaveTemporary();});
			}
			else
			{
				DeleteTempSavedFile();
			}
		}
	}
}
