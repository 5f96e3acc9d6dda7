using PelbeRen.DocView;
using ObbeNex.AcrIOReplacement;
using ObbeNex.DocView;
using ObbeNex.Pages;
using System;
using Xamarin.Forms;

namespace SysaLin
{
	/// <summary>
	/// Start button for a master-data document that the factory delegate creates on first use and
	/// caches. OpenDocument checks access, opens the default file if it exists, and otherwise takes
	/// the overridable file-not-found path, which pushes the file-list page.
	/// </summary>
	public class CMobilStartButtonInfo_StammdatenDoc : IMobilStartButtonInfo
	{
		public delegate CStammdatenDocumentBase T_CreateDocument();
		private string m_Title;
		private CStammdatenDocumentBase _Doc;
		protected CStammdatenDocumentBase m_Doc
		{
			get
			{
				// If the factory is null or returns null, _Doc stays null and creation is retried
				// on the next access. The first non-null result is kept.
				if (_Doc == null)
					_Doc = m_CreateDocument?.Invoke();
				return _Doc;
			}
		}
		protected T_CreateDocument m_CreateDocument;

		public CMobilStartButtonInfo_StammdatenDoc(string _Title, T_CreateDocument _CreateDocument)
		{
			m_Title = _Title;
			m_CreateDocument = _CreateDocument;
		}

		public string GetTitle()
		{
			return m_Title;
		}

		public bool HabeZugangsrecht()
		{
			// A missing document counts as no access, so OpenDocument then shows the "Kein Zugang"
			// alert.
			if (m_Doc == null)
				return false;
			return m_Doc.HabeZugangsrecht();
		}

		protected async virtual void OpenDocument_FileNotExist(PageBaseWithProgress Parent)
		{
			await Parent.StartNewPage(m_Doc.CreatePageDateiliste(), true);
		}
		public void OpenDocument(PageBaseWithProgress Parent)
		{
			if (!HabeZugangsrecht())
			{
				Parent.DisplayAlert("Information", "Kein Zugang zu " + GetTitle(), "OK");
				return;
			}
			if (m_Doc == null)
				return;

			MFFSFile F = m_Doc.GetDefaultFile();

			if ((F != null) && F.Exists)
			{
				m_Doc.OpenDocument(Parent, F);
				return;
			}
			OpenDocument_FileNotExist(Parent);
		}
	}
}
