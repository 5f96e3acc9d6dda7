/*
 * Defines the service tab: a list of names loaded from the time master data, plus a free-text
 * entry that holds the chosen services joined by '|'. LoadDataInBK fills the list, InitContent
 * inserts the entry before the list view, and SetCheck keeps the entry text in step with each
 * checked or unchecked row. InitFrom splits a stored value into the initial selection and holds
 * the whole string until the next UpdateUI copies it into the entry. GetMultiSelText returns the
 * entry text.
 */
using PelbeRen.ZeitmgmtBase.DocView;
using PelbeRen.ZeitmgmtStdZettel.XMLElement;
using ObbeNex;
using ObbeNex.AssistentBase;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.DataTemplates;
using ObbeNex.Pages;
using ObbeNex.XMLHelper;
using System.Collections.Generic;
using System.Text;
using Xamarin.Forms;

namespace PelbeRen.ZeitmgmtStdZettel.Pages
{
	/// <summary>
	/// List row that carries only a display text.
	/// </summary>
	public class CLeistungSelItem : CListViewItemForSelection
	{
		string m_Text;
		public override string GetText()
		{
			return m_Text;
		}

		public CLeistungSelItem(string _Text, CLabelCurrentSelections _LabelCurrentSelections) :
			base(_LabelCurrentSelections)
		{
			m_Text = _Text;
		}
	}

	public class CTabHeaderCtrlItem_Leistung : CTabHeaderCtrlItem_ListViewForSelection<CLeistungSelItem>, ITabbedDialogBaseTab, ITabbedDialogBase
	{
		const char m_MultiSelTrenner = '|';

		private Entry m_ViewFreieEingabe;
		private CAssistentMainPage m_AssistentMainPage;

		private string m_InitaleTaetigkeit = null;

		public CTabHeaderCtrlItem_Leistung(CAssistentMainPage _AssistentMainPage) :
			base((PageBaseWithProgress)_AssistentMainPage, "Leistung", null)
		{
			m_AssistentMainPage = _AssistentMainPage;

			m_ViewFreieEingabe = CCommon.CreateEntry("");
			m_ViewFreieEingabe.Placeholder = "hier freie Eingabe möglich";
		}

		public override string GetEmptyDataFehlertext()
		{
			return "Bitte Leistung eingeben";
		}

		public CTabHeaderCtrlItem GetTab()
		{
			return this;
		}

		public bool NeedData()
		{
			return true;
		}

		protected override CSuccessResult LoadDataInBK(List<CLeistungSelItem> Result)
		{
			var doc = new CStammdatenZeitDoc();
			// Waits synchronously on the document open through Result; rows are added only on
			// success, and the result is returned either way.
			var SuccessResult = doc.OnOpenDocument().Result;

			if (CSuccessResult.Success(SuccessResult))
			{
				foreach (var item in doc.m_DatenTaetigkeiten.GetList())
				{
					Result.Add(new CLeistungSelItem(item.m_XmlName.Value!, m_LabelCurrentSelections));
				}
			}

			return SuccessResult;
		}

		public void InitFrom(XmlElementStdZettelItem InitalItem)
		{
			m_InitaleTaetigkeit = InitalItem.m_XmlTaetigkeit.Value!;
			SetInitialeSelection(InitalItem.m_XmlTaetigkeit.Value!.Split(m_MultiSelTrenner));
		}

		public override void UpdateUI()
		{
			base.UpdateUI();

			if (m_InitaleTaetigkeit != null)
			{
				m_ViewFreieEingabe.Text = m_InitaleTaetigkeit;
				m_InitaleTaetigkeit = null;
			}
		}

		protected override void OnInitialSelectionFound(string strSel, bool InitialSelectionFound)
		{
		}

		protected override string GetTextEmptyList()
		{
			return "Keine Leistungen in MF Zeit\nvordefiniert.";
		}

		protected override void InitContent(StackLayout Parent)
		{
			base.InitContent(Parent);

			// Falls back to index 0 when the list view is not among the children, so the entry
			// then goes first.
			var index = Parent!.Children.IndexOf(this.m_ListView);
			if (index < 0)
				index = 0;

			// With no loaded services the selection label is hidden, leaving the free-text entry
			// as the only input.
			if (m_Data == null || m_Data.Count == 0)
			{
				m_LabelCurrentSelections.GetMainView()!.IsVisible = false;
			}

			Parent!.Children.Insert(index, m_ViewFreieEingabe);
		}

		/// <summary>
		/// Always reports data, so even an empty entry passes the tab check.
		/// </summary>
		public override bool HasData(out string Fehlermeldung)
		{
			Fehlermeldung = "";
			return true;
		}

		protected override void SetCheck(CLeistungSelItem Item, T_SelectAll Mode)
		{
			base.SetCheck(Item, Mode);

			var strItem = Item.GetText();

			var sb = new StringBuilder();
			// Rebuilds the entry text. Each '|' part that differs from the row text, compared
			// without case, is kept. The row text is appended at the end only when the row is now
			// checked, which avoids duplicates and also drops typed parts that match it.
			var list = this.m_ViewFreieEingabe.Text.Split(m_MultiSelTrenner);
			foreach (var item in list)
			{
				if (CCompare.CompareNoCase(item, strItem) != 0)
				{
					CCommon.AppendText(sb, item, m_MultiSelTrenner.ToString());
				}
			}
			if (Item.m_ListItemChecked)
			{
				CCommon.AppendText(sb, strItem, m_MultiSelTrenner.ToString());
			}

			this.m_ViewFreieEingabe.Text = sb.ToString();
		}

		public string GetMultiSelText()
		{
			return this.m_ViewFreieEingabe.Text;
		}
	}
}
