/*
 * Wraps a file entry for list display together with a PDF name. When no file object is present,
 * the last write time is null and the display string is "n.v."; otherwise the base formatting is
 * used. The displayed file name always comes from the PDF name, so it is available even without a
 * file object.
 */
using System;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;

namespace LibAuftrag.Pages
{
	//--------------------------------------------------------------------------------------------------
	/// <summary>
	/// zu einem Auftrag gehörende PDF-Datei
	/// </summary>
	internal class CAuftragPDFFile : CListViewItemFile
	{
		internal string m_PDFName;
		//**********************************************************************************************
		//Construktor für CAuftragPDFFile
		internal CAuftragPDFFile( MFFSFile File, string _PDFName) : base( File)
		{
			m_PDFName						= _PDFName;
		}
		//**********************************************************************************************
		protected override DateTime? GetLastWriteTime()
		{
			// A null m_File gives no time instead of an exception.
			if ( m_File ==				null)
				return					null;
			return m_File.LastWriteTime;
		}

		//**********************************************************************************************
		public override string	GetLastWriteTimeToDisplayString()
		{
			// Without a file object the fixed text "n.v." is shown and the base formatting is
			// never called.
			if ( m_File ==				null)
				return					"n.v.";
			return base.GetLastWriteTimeToDisplayString();
		}
        //**********************************************************************************************
        protected override string GetFileName() => CFileHelper.GetFilename(m_PDFName);
    }
}
