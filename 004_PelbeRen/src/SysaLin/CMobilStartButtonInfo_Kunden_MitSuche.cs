/*
 * Customer start button that gives each created customer document a start search term.
 */
using ObbeNex.Pages;

namespace SysaLin
{
	public class CMobilStartButtonInfo_Kunden_MitSuche : CMobilStartButtonInfo_Kunden
	{
		private string m_strSuchbegriffOnStart;
		public CMobilStartButtonInfo_Kunden_MitSuche(string _strSuchbegriffOnStart)
		{
			m_strSuchbegriffOnStart = _strSuchbegriffOnStart;
		}

		protected override void OpenDocument_FileNotExist(PageBaseWithProgress Parent)
		{
			// When no default file exists, this opens the document's file-list page directly and
			// does not await it.
			Parent.StartNewPage(m_Doc.CreatePageDateiliste(), true);
		}

		protected override PelbeRen.Kunden.DocView.CKundenDoc CreateKundenDoc()
		{
			PelbeRen.Kunden.DocView.CKundenDoc Doc = base.CreateKundenDoc();
			// The term set in the constructor is copied onto each new customer document.
			Doc.m_strSuchbegriffOnStart = m_strSuchbegriffOnStart;
			return Doc;
		}
	}
}
