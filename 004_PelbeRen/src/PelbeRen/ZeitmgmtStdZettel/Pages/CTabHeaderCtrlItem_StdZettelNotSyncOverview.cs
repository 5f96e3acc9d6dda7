/*
 * Builds two tabs listing time-sheet entries that are not yet synchronized: "Fehler" shows every
 * queued server update, and "Ausstehend" shows local entries not marked as coming from the server.
 * The shared base walks both lists of the view's document and filters each entry through the
 * subclass's IsItemVisible overloads. It wraps each match in a CNotSyncItemStdZettel with a
 * summary text. Each row holds either a local entry or a server update and asks its parent tab for
 * show and delete commands. Deleting works only for server updates and rebuilds the rows
 * afterwards.
 */
using PelbeRen.Pages;
using PelbeRen.ZeitmgmtStdZettel.DocView;
using PelbeRen.ZeitmgmtStdZettel.XMLElement;
using ObbeNex.Base;
using ObbeNex.Pages;
using System.Text;
using System.Windows.Input;
using Xamarin.Forms;

namespace PelbeRen.ZeitmgmtStdZettel.Pages
{
	public class CNotSyncItemStdZettel : CNotSyncInfoBase
	{
		/// <summary>
		/// Only one of these is set, chosen by the constructor used; the show and delete commands
		/// branch on which.
		/// </summary>
		public XmlElementStdZettelUpdateAtServerItem? m_UpdateAtServerItem;
		public XmlElementStdZettelItem? m_DirectData;

		private CTabHeaderCtrlItem_StdZettelNotSyncOverview_Base m_ParentTab;

		public CNotSyncItemStdZettel(string _NotSyncText, XmlElementStdZettelUpdateAtServerItem _UpdateAtServerItem, CTabHeaderCtrlItem_StdZettelNotSyncOverview_Base _ParentTab) : base(_NotSyncText)
		{
			this.m_UpdateAtServerItem = _UpdateAtServerItem;
			m_ParentTab = _ParentTab;
		}

		public CNotSyncItemStdZettel(string _NotSyncText, XmlElementStdZettelItem _DirectData, CTabHeaderCtrlItem_StdZettelNotSyncOverview_Base _ParentTab) : base(_NotSyncText)
		{
			this.m_DirectData = _DirectData;
			m_ParentTab = _ParentTab;
		}

		/// <summary>
		/// Yields null when the parent refuses deletion, which is the case for rows holding a local
		/// entry.
		/// </summary>
		public override ICommand GetLoeschenAction()
		{
			if (!m_ParentTab.CanExecuteLoeschen(this))
				return null;

			return new Command(() =>
			{
				m_ParentTab.ExecuteLoeschen(this);
			});
		}

		public ICommand GetAnzeigenItem(string Tile, XmlElementStdZettelItem Data)
		{
			return new Command(() =>
			{
				m_ParentTab.ExecuteAnzeigenItem(Tile, Data);
			});
		}

		/// <summary>
		/// A local entry is shown directly as the new entry; a server update gives a command only
		/// when it carries new data.
		/// </summary>
		public override ICommand? GetAnzeigenNewItem()
		{
			if (m_DirectData is not null)
			{
				return GetAnzeigenItem("neuer Eintrag", m_DirectData);
			}
			if (m_UpdateAtServerItem is not null)
			{
				if (!m_UpdateAtServerItem.m_XmlHasNewData.Value)
					return null;

				return GetAnzeigenItem("neuer Eintrag", m_UpdateAtServerItem.m_XmlNewData!);
			}

			return null;
		}

		/// <summary>
		/// Local entries have no old version; server updates give a command only when they carry
		/// old data.
		/// </summary>
		public override ICommand? GetAnzeigenOldItem()
		{
			if (m_DirectData is not null)
			{
				return null;
			}
			if (m_UpdateAtServerItem is not null)
			{
				if (!m_UpdateAtServerItem.m_XmlHasOldData.Value)
					return null;

				return GetAnzeigenItem("alter Eintrag", m_UpdateAtServerItem.m_XmlOldData!);
			}

			return null;
		}
	}

	public abstract class CTabHeaderCtrlItem_StdZettelNotSyncOverview_Base : CTabHeaderCtrlItem_NotSyncBase< CNotSyncItemStdZettel>
	{
		private CStdZettelView m_StdZettelView;

		protected abstract bool IsItemVisible(XmlElementStdZettelUpdateAtServerItem Item);
		protected abstract bool IsItemVisible(XmlElementStdZettelItem Item);

		public CTabHeaderCtrlItem_StdZettelNotSyncOverview_Base(PageBaseWithProgress _ParentContentPage, string _Title, CStdZettelView _StdZettelView) :
			base(_ParentContentPage, _Title)
		{
			m_StdZettelView = _StdZettelView;
		}

		/// <summary>
		/// Joins m_TextZeile_ZeitUndDauer and m_TextZeile_Baustelle with one space; this text is
		/// also what old and new versions are compared by.
		/// </summary>
		static private string GetItemText(XmlElementStdZettelItem Item)
		{
			var sb = new StringBuilder();

			sb.Append(Item.m_TextZeile_ZeitUndDauer);
			sb.Append(" ");
			sb.Append(Item.m_TextZeile_Baustelle);

			return sb.ToString();
		}

		/// <summary>
		/// Appends to m_Data without clearing it, so a rebuild must clear first, as ExecuteLoeschen
		/// does.
		/// </summary>
		protected override void UpdateDataArray()
		{
			foreach (var item in m_StdZettelView.m_StdZettelDoc.m_Data.GetList())
			{
				if (IsItemVisible(item))
				{
					m_Data.Add(new CNotSyncItemStdZettel(GetItemText(item), item, this));
				}
			}

			foreach (var item in m_StdZettelView.m_StdZettelDoc.m_DataUpdateAtServer.GetList())
			{
				if (IsItemVisible(item))
				{
					var sb = new StringBuilder();

					// Server updates are listed when visible, also those that only add or only
					// remove an entry.
					if (item.m_XmlHasOldData.Value && item.m_XmlHasNewData.Value)
					{
						sb.Append("Änderung am Server ");
						var strOldData = GetItemText(item.m_XmlOldData!);
						var strNewData = GetItemText(item.m_XmlNewData!);
						if (CCompare.Compare(strOldData, strNewData) != 0)
						{
							sb.Append("von ");
							sb.Append(strOldData);
							sb.Append(" auf ");
							sb.Append(strNewData);
						}
						else
						{
							sb.Append(strOldData);
						}
					}
					else if (item.m_XmlHasNewData.Value)
					{
						sb.Append("Hinzufügen am Server ");
						sb.Append(GetItemText(item.m_XmlNewData!));
					}
					else if (item.m_XmlHasOldData.Value)
					{
						sb.Append("Lösche am Server ");
						sb.Append(GetItemText(item.m_XmlOldData!));
					}

					// A non-empty server error goes on its own line below the summary.
					if (!string.IsNullOrEmpty(item.m_XmlFehlermeldungSyncServer.Value))
					{
						sb.Append("\n");
						sb.Append(item.m_XmlFehlermeldungSyncServer.Value);
					}

					m_Data.Add(new CNotSyncItemStdZettel(sb.ToString(), item, this));
				}
			}
		}

		public bool CanExecuteLoeschen(CNotSyncItemStdZettel Item)
		{
			return Item.m_UpdateAtServerItem is not null;
		}

		/// <summary>
		/// Asks for confirmation, removes the server update through the view, then clears and
		/// rebuilds the rows; rows with a local entry get a hint instead.
		/// </summary>
		public async void ExecuteLoeschen(CNotSyncItemStdZettel Item)
		{
			if (CanExecuteLoeschen(Item))
			{
				if (await m_StdZettelView.DisplayAlert("Achtung", "Wirklich den Eintrag löschen?", "Ja", "Nein"))
				{
					await m_StdZettelView.OnLoeschen_DataUpdateAtServer(Item.m_UpdateAtServerItem!);
					m_Data.Clear();
					UpdateDataArray();
				}
			}
			else
			{
				await m_StdZettelView.DisplayAlert("Hinweis", "Anzeigen/Löschen dieser Einträge in der Hauptliste", "Ok");
			}
		}

		public async void ExecuteAnzeigenItem(string Tile, XmlElementStdZettelItem Data)
		{
			await m_ParentContentPage.StartNewPage(new PageStdZettelContent_ShowOnly(Tile, Data), true);
		}

	}

	public class CTabHeaderCtrlItem_StdZettelNotSyncOverview_Fehler : CTabHeaderCtrlItem_StdZettelNotSyncOverview_Base
	{
		public CTabHeaderCtrlItem_StdZettelNotSyncOverview_Fehler(PageBaseWithProgress _ParentContentPage, CStdZettelView _StdZettelView) :
			base(_ParentContentPage, "Fehler", _StdZettelView)
		{
		}

		protected override string GetHinweisText()
		{
			return Hinweis_NotSyncFehler;
		}

		/// <summary>
		/// Every queued server update appears here and no local entry does.
		/// </summary>
		protected override bool IsItemVisible(XmlElementStdZettelUpdateAtServerItem Item)
		{
			return true;
		}

		protected override bool IsItemVisible(XmlElementStdZettelItem Item)
		{
			return false;
		}
	}

	public class CTabHeaderCtrlItem_StdZettelNotSyncOverview_Normal : CTabHeaderCtrlItem_StdZettelNotSyncOverview_Base
	{
		public CTabHeaderCtrlItem_StdZettelNotSyncOverview_Normal(PageBaseWithProgress _ParentContentPage, CStdZettelView _StdZettelView) :
			base(_ParentContentPage, "Ausstehend", _StdZettelView)
		{
		}

		protected override string GetHinweisText()
		{
			return Hinweis_NotSyncNormalOhneLoeschen;
		}

		protected override bool IsItemVisible(XmlElementStdZettelUpdateAtServerItem Item)
		{
			return false;
		}

		/// <summary>
		/// Lists local entries not flagged as coming from the server; server updates never appear
		/// here.
		/// </summary>
		protected override bool IsItemVisible(XmlElementStdZettelItem Item)
		{
			return !Item.m_XmlIstItemVomServer.Value;
		}
	}

}
