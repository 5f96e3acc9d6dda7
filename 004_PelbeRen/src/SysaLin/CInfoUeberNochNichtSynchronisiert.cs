/*
 * Counts the entries of four modules (appointments, photo documentations, iMails, time sheets)
 * that are not yet synchronised, and either sums them or builds a list for a page. The lazily
 * created single instance fills its module list once, in its constructor. Each module has a label,
 * a count function and a start button. Every call to GetGesamtCount or GetFrameContentList runs
 * the count functions anew, so each call creates fresh documents and reads their stored files
 * again.
 */
using System;
using System.Collections.Generic;
using ObbeNex.DocView;
using ObbeNex.Pages;
using PelbeRen.FotoDoku.DocView;
using PelbeRen.Termine.DocView;
using PelbeRen.ZeitmgmtStdZettel.DocView;

namespace SysaLin
{
	/// <summary>
	/// How many entries of each module still wait for the server (appointments, photo
	/// documentations, iMails, time sheets); counted from the stored files each time.
	/// </summary>
	public class CInfoUeberNochNichtSynchronisiert
	{
		/// <summary>
		/// Lazy builds the instance, and with it the module list, on the first access of Current.
		/// </summary>
		static readonly Lazy<CInfoUeberNochNichtSynchronisiert> _Current = new Lazy<CInfoUeberNochNichtSynchronisiert>(() => new CInfoUeberNochNichtSynchronisiert());
		public static CInfoUeberNochNichtSynchronisiert Current => _Current.Value;

		class CModul
		{
			public string m_Bezeichnung;
			public Func<int> m_GetCount;
			public IMobilStartButtonInfo m_Start;
		}

		readonly List<CModul> m_Module = new List<CModul>();

		CInfoUeberNochNichtSynchronisiert()
		{
			// The appointment document is not passed through Geladen, so no stored file is read
			// here before its count is taken.
			m_Module.Add(new CModul { m_Bezeichnung = "Termine", m_GetCount = () => new CTerminDoc(null).GetCountNotSync(), m_Start = CMobilStartButtonInfo_Termine.Current });
			m_Module.Add(new CModul { m_Bezeichnung = "Foto-Dokumentation", m_GetCount = () => Geladen(new CFotoDokuDoc()).GetCountNotSync(), m_Start = CMobilStartButtonInfo_FotoDoku.Current });
			m_Module.Add(new CModul { m_Bezeichnung = "iMails", m_GetCount = () => Geladen(new PelbeRen.InterneMail.DocView.CInterneMailDoc()).GetCountNotSync(), m_Start = CMobilStartButtonInfo_InterneMail.Current });
			m_Module.Add(new CModul { m_Bezeichnung = "Stundenzettel", m_GetCount = () => Geladen(new CStdZettelDoc()).GetCountNotSync(), m_Start = CMobilStartButtonInfo_StdZettel.Current });
		}

		/// <summary>The document with its stored file read, when there is one.</summary>
		static T Geladen<T>(T Doc) where T : CSimpleOnlyDataDocument
		{
			var File = Doc.GetFile();
			// Without a stored file the document stays as constructed, and its count is whatever
			// that document reports.
			if (File != null && File.Exists)
				Doc.OnOpenDocumentNow();
			return Doc;
		}

		public int GetGesamtCount()
		{
			int n = 0;
			foreach (CModul Modul in m_Module)
				n += Modul.m_GetCount();
			return n;
		}

		/// <summary>
		/// One row per module with waiting entries; a tap opens the module.
		/// </summary>
		public void GetFrameContentList(PageBaseWithProgress Parent, List<CFrameContent> content)
		{
			var Items = new List<CFrameContent_ActionListItem>();
			foreach (CModul Modul in m_Module)
			{
				int n = Modul.m_GetCount();
				if (n == 0)
					continue;
				// The tap action captures M, so each row opens the module it was built for.
				CModul M = Modul;
				// For example, n = 1 gives "1 Eintrag noch nicht synchronisiert" and n = 3 gives
				// "3 Einträge noch nicht synchronisiert".
				Items.Add(new CFrameContent_ActionListItem(M.m_Bezeichnung, string.Format("{0} {1} noch nicht synchronisiert", n, n == 1 ? "Eintrag" : "Einträge"), () => M.m_Start.OpenDocument(Parent)));
			}
			// When every module counts zero, one plain text takes the place of the list.
			if (Items.Count == 0)
				content.Add(new CFrameContent_SimpleText(Parent, "", "Alle Einträge sind synchronisiert."));
			else
				content.Add(new CFrameContent_ActionList(Parent, Items, "Noch nicht synchronisiert"));
		}
	}
}
