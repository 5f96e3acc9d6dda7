/*
 * Builds a data update assistant that fetches one named PDF file. The main page stores the file
 * name and registers a single update step through SetDatenaktualisierung. When that step is asked
 * for its updates, it creates an inspect object, gives it an INFO status and adds the file name to
 * its list of files whose download must be ensured. It then appends only a content update that
 * wraps this inspect object. The inspect object itself is never added to the list.
 */
using System.Collections.Generic;
using LibAuftrag.Datenaktualisierung;
using ObbeNex.AssistentBase;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;

namespace LibAuftrag.Pages
{
	//--------------------------------------------------------------------------------------------------
	/// <summary>
	/// Assistentenschritt für Datenaktualisierungen von einer bestimmten auftrag.Pdf Datei auf von BIMobil
	/// </summary>
	internal class CAssistentSchritt_Datenaktualisierung_MFAuftrag_DownloadPDFFile : CAssistentSchritt_Datenaktualisierung
	{
		/// <summary>
		/// Given by the main page; this is the only value that decides which file the step
		/// requests.
		/// </summary>
		private string m_PDFFilename;
		//**********************************************************************************************
		/// <summary>
		/// Konstruktor für CAssistentSchritt_Datenaktualisierung_MFAuftrag_DownloadPDFFile
		/// </summary>
		public CAssistentSchritt_Datenaktualisierung_MFAuftrag_DownloadPDFFile( string _PDFFilename, CAssistentMainPage Parent)
		: base( Parent, "lade PDF")
		{
			m_PDFFilename					= _PDFFilename;
		}
		//**********************************************************************************************
		public override bool MitZugangsrecht()
		{
			// Returns false for every instance, whatever the file name.
			return false;
		}
		//**********************************************************************************************
		/// <summary>
		/// zusätzliche Dateien vom Webserver holen
		/// </summary>
		protected override void AppendAktualisierungen(List<CDatenaktualisierungBase> Array)
		{
			// The inspect object is set up here but never added to Array; it reaches the update
			// run only through the content update created below.
			CDatenaktualisierungAuftrag_InspectAuftraege InspectAuftraege	= new	CDatenaktualisierungAuftrag_InspectAuftraege( this);
			InspectAuftraege.m_CurStatus	= new CDatenaktualisierungStatus( InspectAuftraege, T_DatenaktualisierungStatus.INFO);
			// Status and file name are put on the inspect object before it is handed to the
			// content update, so that update receives it fully prepared.
			InspectAuftraege.m_EnsureDownload_PDFAndPictures.Add( m_PDFFilename);
			Array.Add	( new CDatenaktualisierungAuftrag_DateiContent_Picture( InspectAuftraege, this));
		}
	}

	//--------------------------------------------------------------------------------------------------
	/// <summary>
	/// MainPage für Datenaktualisierungen von einer bestimmten auftrag.Pdf Datei auf von BIMobil
	/// </summary>
	internal class CAssistentMainPage_Aktualisierung_DownloadPDFFile : CAssistentMainPage_Aktualisierung_MFAuftrag
	{
		/// <summary>
		/// Kept on the page as well as passed to the step; the step holds its own copy of the
		/// reference.
		/// </summary>
		internal string m_PDFFilename;
		//**********************************************************************************************
		/// <summary>
		/// Kontruktor für CAssistentMainPage_Aktualisierung_DownloadPDFFile
		/// </summary>
		public CAssistentMainPage_Aktualisierung_DownloadPDFFile( string _PDFFilename) : base( null, false)
		{
			// Must be assigned before the next statement, because the step is created from this
			// field.
			m_PDFFilename					= _PDFFilename;

			SetDatenaktualisierung			( new CAssistentSchritt_Datenaktualisierung_MFAuftrag_DownloadPDFFile( m_PDFFilename, this), false, true);
		}
	}
}
