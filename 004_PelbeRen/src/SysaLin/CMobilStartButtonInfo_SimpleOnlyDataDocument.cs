/*
 * Generic start button for a data-only document type. Title and access come from one instance
 * created with the button, while OpenDocument creates a fresh document that loads and opens its
 * own view. The static overload checks access, opens an existing file, or else shows a new view.
 */
using ObbeNex.AcrIOReplacement;
using ObbeNex.DocView;
using ObbeNex.Pages;
using WebServerBase.Zugriffsrechte;

namespace SysaLin
{
	public class CMobilStartButtonInfo_SimpleOnlyDataDocument<T> : IMobilStartButtonInfo where T : CSimpleOnlyDataDocument, new()
	{
		private T m_Doc = new T();
		public virtual string GetTitle()
		{
			return m_Doc.GetProjektTitle();
		}

		public bool HabeZugangsrecht()
		{
			return m_Doc.HabeZugangsrecht();
		}

		public void OpenDocument(PageBaseWithProgress Parent)
		{
			T Doc = new T();
			Doc.LoadDocumentAndOpenView(Parent);
		}

		public static void OpenDocument(PageBaseWithProgress Parent, T Doc)
		{
			if (!Doc.HabeZugangsrecht())
			{
				Parent.DisplayAlert("Information", "Kein Zugang zu " + Doc.GetProjektTitle(), "OK");
				return;
			}
			MFFSFile F = Doc.GetFile();

			if ((F != null) && F.Exists)
			{
				Doc.OpenDocument(Parent, F);
				return;
			}
			Parent.StartNewPage(Doc.CreateView(), true);
		}
	}
}
