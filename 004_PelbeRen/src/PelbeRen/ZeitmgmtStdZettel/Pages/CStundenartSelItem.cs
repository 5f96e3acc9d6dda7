/*
 * Wraps an hour-type entry as a selectable list row, passing its text, its hour-type number and
 * its ZWG flag straight through from the wrapped CStundenartMitZWG.
 */
using PelbeRen.ZeitmgmtBase.Base;
using PelbeRen.ZeitmgmtBase.DocView;
using PelbeRen.ZeitmgmtStdZettel.DocView;
using ObbeNex.Base;
using ObbeNex.Controls;
using Xamarin.Forms;

namespace PelbeRen.ZeitmgmtStdZettel.Pages
{
	public class CStundenartSelItem : CListViewItemForSelection
	{
		/// <summary>
		/// Set once by the constructor; every getter reads from it.
		/// </summary>
		private CStundenartMitZWG m_Item;

		public override string GetText()
		{
			return m_Item.GetText();
		}		

		public CStundenartSelItem(CStundenartMitZWG _Item, CLabelCurrentSelections _LabelCurrentSelections) :
			base(_LabelCurrentSelections)
		{
			m_Item = _Item;
		}

		public bool IstZWG()
		{
			return m_Item.m_IstNeuZWG;
		}

		public int GetStundenArt()
		{
			return m_Item.m_StundenArt;
		}
	}
}
