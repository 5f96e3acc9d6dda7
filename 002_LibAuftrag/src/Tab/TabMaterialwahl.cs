/*
 * Provides the material-selection tab of the construction-diary material entry. It loads the
 * materials of the file chosen in the material-file tab and lists them for single selection. The
 * list can be narrowed by a structure-tree filter, or a free-text article can be accepted instead.
 * Loading runs in the background through LoadDataInBK, which also builds the structure tree that
 * the filter page and the filter shortcut both depend on. The last filter text and the last
 * selected structure node are kept on the diary document, so they are restored when the tab is
 * built again. Choosing an item or confirming the free-entry dialog moves the parent view forward
 * via OnButtonClicked(1).
 */
using LibAuftrag.DocView;
using PelbeRen;
using PelbeRen.Material.DocView;
using PelbeRen.Material.XMLElement;
using ObbeNex;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.DocView;
using ObbeNex.Pages;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Xamarin.Forms;

// Dialog innerhalb des Tabs

namespace LibAuftrag.Tab
{
	/// <summary>
	/// Asks for a designation and a unit of measure and turns them into a placeholder material on
	/// the tab.
	/// </summary>
	class CFreieEingabeMaterialDialog:CDialogBaseCtrl
	{
		CTabHeaderCtrlItem_MaterialWahl m_Parent;
		CDialogFrame_EingabeString m_Bezeichnung;
		CDialogFrame_EingabeString m_Masseinheit;
		List<CDialogFrame> m_EingabeFrames=new List<CDialogFrame>();

		internal CFreieEingabeMaterialDialog(CTabHeaderCtrlItem_MaterialWahl _Parent):
			base("Freie Eingabe Artikel",true)
		{
			m_Parent=_Parent;

			m_EingabeFrames.Add(m_Bezeichnung=new CDialogFrame_EingabeString_Bezeichnung(m_Parent));
			m_EingabeFrames.Add(m_Masseinheit=new CDialogFrame_EingabeString_Masseinheit(m_Parent));

			foreach (CDialogFrame Dlg in m_EingabeFrames)
			{
				GetMainContent().Children.Add(Dlg.GetMainView());
			}
		}

		public override System.Threading.Tasks.Task<CSuccessResult> CanCloseDialogWithOK()
		{
			// The unit is checked only after the designation succeeds, so the result of the first
			// failing field is the one returned.
			CSuccessResult R=m_Bezeichnung.DDX();
			if (CSuccessResult.Success(R))
			{
				R=m_Masseinheit.DDX();
			}

			if (!CSuccessResult.Success(R))
			{
				return System.Threading.Tasks.Task.FromResult(R);
			}

			// A new XML material without a selection label is built, and its article number gets a
			// fixed marker text instead of a real number.
			m_Parent.m_FreieEingabe=new CGewaehltesMaterial(new XmlElementMaterial(),null);
			m_Parent.m_FreieEingabe.m_Item.m_XmlArtikelnummer.Value="<Freie Eingabe>";
			m_Parent.m_FreieEingabe.m_Item.m_XmlKurztext1.Value=m_Bezeichnung.m_Value;
			m_Parent.m_FreieEingabe.m_Item.m_XmlMasseinheit.Value=m_Masseinheit.m_Value;

			// m_FreieEingabe is set before advancing because m_SelMat and HasData prefer it over
			// any list selection.
			m_Parent.OnButtonClicked(1);

			return System.Threading.Tasks.Task.FromResult(CSuccessResult.OK(null));
		}
	}

	partial class CTabHeaderCtrlItem_Strukturbaum_MaterialWahl:CTabHeaderCtrlItem_Strukturbaum,IFilterMainPage
	{
		PageBaseWithProgress m_ParentPageBaseWithProgress;
		CTabHeaderCtrlItem_MaterialWahl m_Parent;
		public bool m_bFilterChanged;
		public CNewTreeViewNode_Strukturbaum m_CurSelStrukturBaum;
		/// <summary>
		/// Holds the selection captured by SaveState so ResetFromSavedState can bring it back.
		/// </summary>
		CNewTreeViewNode_Strukturbaum m_OldSel;

		/// <summary>
		/// Selection changes in the tree are routed to OnSelChangedFilter.
		/// </summary>
		internal CTabHeaderCtrlItem_Strukturbaum_MaterialWahl(CTabHeaderCtrlItem_MaterialWahl _Parent)
		{
			m_Parent=_Parent;
			OnSelChanged+=OnSelChangedFilter;
		}


		public CTabHeaderCtrlItem GetTab()
		{
			return this;
		}

		/// <summary>
		/// Restores the selection stored by the last SaveState call; before any SaveState this is
		/// null.
		/// </summary>
		public void ResetFromSavedState()
		{
			m_CurSelStrukturBaum=m_OldSel;
			m_TreeView.SelectedItem=m_CurSelStrukturBaum;
		}

		public void SaveState()
		{
			// Without a tree view there can be no selection, which the assert checks.
			if (m_TreeView!=null)
			{
				m_TreeView.SelectedItem=m_CurSelStrukturBaum;
			}
			else
			{
				CObject.ASSERT(m_CurSelStrukturBaum==null);
			}

			m_OldSel=m_CurSelStrukturBaum;
		}

		public void SetNewPageParent(PageBaseWithProgress Page)
		{
			m_ParentPageBaseWithProgress=Page;
		}


		public override void InitDataBk()
		{
			// The structure tree must be taken from the tab before the base builds the tree view
			// from it.
			m_Strukturbaum=m_Parent.m_Strukturbaum;
			base.InitDataBk();

			// The remembered node is expanded again only when the tree has a single root node. Its
			// parent hierarchy is then matched name by name, starting from that root.
			if (m_TreeView.m_Nodes.Count==1 && m_Parent.m_Parent.m_BautagebuchDoc.m_LastSelStrukturBaum!=null)
			{
				// erst mal den passenden Knoten suchen
				List<CStrukturbaumItem> Parents=new List<CStrukturbaumItem>();
				m_Parent.m_Parent.m_BautagebuchDoc.m_LastSelStrukturBaum.m_StrukturbaumItem.AddParentHierarchie(Parents);

				// dann kappen, bis nix mehr geht
				CNewTreeViewNode CurNode=m_TreeView.m_Nodes[0];

				for (int i=0;i<Parents.Count;++i)
				{
					CStrukturbaumItem Item=Parents[i];
					// Entries marked as the whole list are skipped without moving the current
					// node.
					if (Item.IstGesamtliste())
					{
						continue;
					}

					CNewTreeViewNode Found=CurNode.FindChildByName(Item.m_Bezeichnung);
					if (Found==null)
					{
						// At the first name without a matching child the walk stops, leaving the
						// deepest node found expanded and marked for initial selection.
						break;
					}

					Found.m_bExpanded=true;
					Found.m_bInitialSelect=true;
					CurNode=Found;
				}
			}
		}
	}

	class CFilterVerwaltung_MaterialWahl:CFilterVerwaltung
	{
		CTabHeaderCtrlItem_MaterialWahl m_Parent;

		public CFilterVerwaltung_MaterialWahl(CTabHeaderCtrlItem_MaterialWahl _Parent):
			base(_Parent.GetParent())
		{
			m_Parent=_Parent;
		}

		public override void Reset()
		{
			// Resetting the filter also drops the structure selection stored on the diary
			// document, so the tab constructor will not restore it.
			m_Parent.m_Parent.m_BautagebuchDoc.m_LastSelStrukturBaum=null;

			base.Reset();
		}

		// CFilterVerwaltung

		override public IFilterMainPage CreateFilter()
		{
			CTabHeaderCtrlItem_Strukturbaum_MaterialWahl NeuerFilter=new CTabHeaderCtrlItem_Strukturbaum_MaterialWahl(m_Parent);
			return NeuerFilter;
		}

		public CTabHeaderCtrlItem_Strukturbaum_MaterialWahl GetCurFilter()
		{
			if (m_CurFilter==null)
			{
				return null;
			}

			return m_CurFilter as CTabHeaderCtrlItem_Strukturbaum_MaterialWahl;
		}

		protected override void UpdateListeNow()
		{
			m_Parent.m_MFListViewMitSuche.StarteSuche();
		}

		/// <summary>
		/// After the filter page closes, the shortcut images and the list are refreshed so they
		/// reflect the new filter.
		/// </summary>
		public override void OnPageSchliessen()
		{
			base.OnPageSchliessen();

			m_Parent.UpdateShortcutImages();
			m_Parent.m_MFListViewMitSuche.StarteSuche();
		}
	}

	// Element im Tab

	public class CGewaehltesMaterial:CListViewItemForSelection
	{
		public XmlElementMaterial m_Item;

		public bool m_CheckBoxIsVisible
		{
			get
			{
				return true;
			}
		}

		public TextAlignment m_HorizontalTextAlignment
		{
			get
			{
				return TextAlignment.Start;
			}
		}

		public TextDecorations m_TextDecoration
		{
			get
			{
				return TextDecorations.None;
			}
		}

		public FontAttributes m_FontAttr
		{
			get
			{
				return FontAttributes.None;
			}
		}
		public override string GetText()
		{
			StringBuilder SB=new StringBuilder();
			CCommon.AppendText(SB,m_Item.m_XmlKurztext1.Value," ");
			CCommon.AppendText(SB,m_Item.m_XmlKurztext2.Value," ");

			return SB.ToString();
		}

		public CGewaehltesMaterial(XmlElementMaterial _Item,CLabelCurrentSelections _LabelCurrentSelections):
			base(_LabelCurrentSelections)
		{
			m_Item=_Item;
		}
	}

	class CTempFilterDoc:CSimpleOnlyDataDocument
	{
		internal CTempFilterDoc():
			base("","","")
		{
		}

		public override string GetProjektTitle()
		{
			return "";
		}

		protected override void UpdateComponentsForLoadOrSave(bool bSave,int Version)
		{
		}
	}

	// Tab

	class CTabHeaderCtrlItem_MaterialWahl:CTabHeaderCtrlItem_ListViewForSelection<CGewaehltesMaterial>,ITabbedDialogBaseTab
	{
		/// <summary>
		/// Set by the free-entry dialog and cleared by Execute. While it is set, it takes the place
		/// of the list selection.
		/// </summary>
		internal CGewaehltesMaterial m_FreieEingabe;

		CGewaehltesMaterial _SelMat;
		internal CGewaehltesMaterial m_SelMat
		{
			get
			{
				if (m_FreieEingabe!=null)
				{
					return m_FreieEingabe;
				}

				return _SelMat;
			}
		}

		internal CBautagebuchMaterialEingabeView m_Parent;
		CFilterVerwaltung_MaterialWahl m_FilterVerwaltung;
		CTempFilterDoc m_TempFilterDoc;
		string m_CurSelDatei;

		/// <summary>
		/// Set by every background load so that the next UpdateUI drops the old ItemsSource before
		/// the base rebinds it.
		/// </summary>
		bool bResetItemsSource;

		internal CStrukturbaum m_Strukturbaum;

		CToolbarUnten m_ToolbarUnten;
		CShortcutImage m_BtnFreieEingabe;

		public CTabHeaderCtrlItem_MaterialWahl(CBautagebuchMaterialEingabeView _Parent):
			base(_Parent,"Material",null)
		{
			m_Parent=_Parent;
			m_bModeMultiSelection=false;
			m_FilterVerwaltung=new CFilterVerwaltung_MaterialWahl(this);
			m_TempFilterDoc=new CTempFilterDoc();
			// Restores the last filter text. If a structure node was chosen last time, a filter
			// already pointing at it is prepared.
			m_InitialerFilter=m_Parent.m_BautagebuchDoc.m_LastSelMaterialFilter;

			if (m_Parent.m_BautagebuchDoc.m_LastSelStrukturBaum!=null)
            {
				m_FilterVerwaltung.m_CurFilter=m_FilterVerwaltung.CreateFilter();
				CTabHeaderCtrlItem_Strukturbaum_MaterialWahl CurFilter=m_FilterVerwaltung.GetCurFilter();
				if (CurFilter!=null)
				{
					CurFilter.m_CurSelStrukturBaum=m_Parent.m_BautagebuchDoc.m_LastSelStrukturBaum;
				}
				else
				{
					// If the created filter is not of the expected type, no filter is kept.
					m_FilterVerwaltung.m_CurFilter=null;
				}
			}
		}

		public CTabHeaderCtrlItem GetTab()
		{
			return this;
		}

		public override string GetEmptyDataFehlertext()
		{
			return "Bitte Material wählen";
		}

		public bool NeedData()
		{
			return true;
		}

		public override bool NeedsDataProcessingInBackground_ReEnterTab()
		{
			// Data is reloaded on re-entry only if no file was loaded yet or the material-file tab
			// now holds a different file.
			return m_CurSelDatei==null || !m_CurSelDatei.Equals(m_Parent.m_Tab_MaterialdateiWahl.m_SelDatei);
		}

		public override bool NeedsDataProcessingInBackground()
		{
			return true;
		}

		public override void UpdateUI()
		{
			if (bResetItemsSource)
			{
				bResetItemsSource=false;
				m_ListView.ItemsSource=null;
			}

			UpdateShortcutImages();

			base.UpdateUI();

			// With no initial search text but a remembered structure node, the search is started
			// once after 250 ms. Returning false stops the timer from repeating.
			if (string.IsNullOrEmpty(m_InitialerFilter) && m_Parent.m_BautagebuchDoc.m_LastSelStrukturBaum!=null)
			{
				Device.StartTimer(TimeSpan.FromMilliseconds(250),() => {

					m_MFListViewMitSuche.StarteSuche();
					return false;
				});
			}
		}

		public override void OnReEnter()
		{
			if (bResetItemsSource)
			{
				UpdateUI();
			}

			base.OnReEnter();
		}

		public override void InitDataBk()
		{
			if (NeedsDataProcessingInBackground_ReEnterTab())
			{
				// Clearing m_Data makes the base load again when the selected file has changed.
				m_Data=null;
			}

			base.InitDataBk();
		}

		CStrukturbaum GetStrukturbaum(CMaterialDoc Doc)
		{
			if (Doc==null)
			{
				return null;
			}

			if (Doc.m_Daten==null)
			{
				return null;
			}

			if (Doc.m_Daten.m_XmlStrukturbaum==null)
			{
				return null;
			}

			// Fewer than two structure items give no tree, so UpdateShortcutImages offers no
			// filter shortcut. For example, a file with a single root item returns null here.
			List <ObbeNex.XMLHelper.XmlElementStrukturbaumItem> L=Doc.m_Daten.m_XmlStrukturbaum.GetList();
			if (L.Count<2)
			{
				return null;
			}

			CStrukturbaum Strukturbaum=new CStrukturbaum();

			foreach (ObbeNex.XMLHelper.XmlElementStrukturbaumItem Item in L)
			{
				List<string> Hierarchie=new List<string>();
				// Each item's path is collected as a list of names and added as one branch.
				Strukturbaum.AddStrukturbaumAlsListe(Hierarchie,L,Item);
				Strukturbaum.Add(Hierarchie,false);
			}

			return Strukturbaum;
		}

		protected override CSuccessResult LoadDataInBK(List<CGewaehltesMaterial> Result)
		{
			try
			{
				bResetItemsSource=true;
				CMaterialDoc Doc=new CMaterialDoc();
				m_CurSelDatei=m_Parent.m_Tab_MaterialdateiWahl.m_SelDatei;
				// The file path is the selected name plus the material document's file extension.
				string PDocFile=m_CurSelDatei+"."+Doc.GetProjektFilesExtension();

				CSuccessResult S=Doc.OnOpenDocumentNow(PDocFile);
				if (CSuccessResult.Success(S))
				{
					foreach (XmlElementMaterial ItemMat in Doc.m_Daten.m_XmlData.GetList())
					{
						Result.Add(new CGewaehltesMaterial(ItemMat,m_LabelCurrentSelections));
					}

					m_Strukturbaum=GetStrukturbaum(Doc);
				}
                else
                {
					m_Strukturbaum=null;
				}

				return S;
			}
			catch (Exception ex)
			{
				// Exceptions become a failed result carrying the exception message.
				return CSuccessResult.Fehler(ex.Message);
			}
		}

		public override bool HasData(out string Fehlermeldung)
		{
			// The current search text is stored on the document before any check, so it is kept
			// even when nothing is selected.
			m_Parent.m_BautagebuchDoc.m_LastSelMaterialFilter=m_MFListViewMitSuche.m_InitialerFilter;

			if (m_FreieEingabe!=null)
			{
				Fehlermeldung="";
				return true;
			}

			List<CGewaehltesMaterial> Sel=GetSelectedItems();
			// Only exactly one selected item replaces _SelMat. Otherwise the previous value stays
			// and the base decides whether data is present.
			if (Sel!=null && Sel.Count==1)
			{
				_SelMat=Sel[0];
			}

			return base.HasData(out Fehlermeldung);
		}

		protected override void Execute(CGewaehltesMaterial Item)
		{
			// Choosing a list entry discards any earlier free entry before advancing.
			m_FreieEingabe=null;
			base.Execute(Item);

			OnButtonClicked(1);
		}

		internal void UpdateShortcutImages()
		{
			// The free-entry button is always added, but the structure filter shortcuts are added
			// only when the loaded file had a structure tree.
			m_ToolbarUnten.AddShortcutImageButton(ref m_BtnFreieEingabe,"plus.png",OnFreieEingabe);

			if (m_Strukturbaum!=null)
			{
				m_FilterVerwaltung.AddShortcutImages(m_ToolbarUnten,m_TempFilterDoc);
			}
		}

		void OnFreieEingabe()
		{
			ShowDialog(new CFreieEingabeMaterialDialog(this));
		}

		protected override void InitContent(StackLayout Parent)
		{
			base.InitContent(Parent);

			m_ToolbarUnten=new CToolbarUnten();
			Parent.Children.Add(m_ToolbarUnten.GetMainView());
		}

		protected override List<CGewaehltesMaterial> AnwendenZusatzfilter(List<CGewaehltesMaterial> Array,CancellationToken cancelToken)
		{
			CTabHeaderCtrlItem_Strukturbaum_MaterialWahl Strukturfilter=m_FilterVerwaltung.GetCurFilter();
			if (Strukturfilter==null)
			{
				return Array;
			}

			if (Strukturfilter.m_CurSelStrukturBaum==null)
			{
				return Array;
			}

			// The bit array is prepared once from the selected node and reused for each item's
			// match test.
			CBitArray BitArray=new CBitArray();
			Strukturfilter.m_CurSelStrukturBaum.InitBitArray(BitArray);
			List<CGewaehltesMaterial> Filtered=new List<CGewaehltesMaterial>();

			foreach (CGewaehltesMaterial Curitem in Array)
			{
				// Cancellation is checked for each item so that a newer search can stop this loop
				// early.
				cancelToken.ThrowIfCancellationRequested();

				if (!Strukturfilter.m_CurSelStrukturBaum.Match(Curitem.m_Item,BitArray))
				{
					continue;
				}

				Filtered.Add(Curitem);
			}

			return Filtered;
		}

		public override void OnShow()
		{
			base.OnShow();
		}

		// Helper

		internal void ShowDialog(CDialogBaseCtrl Dlg)
		{
			m_Parent.ShowDialog(Dlg);
		}

		internal void OnButtonClicked(int Incr)
		{
			m_Parent.OnButtonClicked(Incr);
		}

		internal void CloseDialog()
		{
			m_Parent.CloseDialog(false);
		}
	}
}
