/*
 * A searchable list tab titled "Foto-Doku" that shows the document's single items. Rows come from
 * DataTemplate_AlmeNoItem, bound to the owning view so that taps reach it. The data is read
 * directly from the document's list, so the load check always reports success.
 */
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.XMLHelper;
using System.Collections.Generic;
using Xamarin.Forms;

namespace ObbeNex.AlmeNo
{
    class CTabHeaderCtrlItem_AlmeNoItem : CTabHeaderCtrlItem_ListViewMitSuche<XmlElement_ReSyncVonPC_FotoDoku_SingleItem>
    {
        CMFDokuView m_AlmeNoView;

        public CTabHeaderCtrlItem_AlmeNoItem(CMFDokuView _AlmeNoView) : base("Foto-Doku")
        {
            m_AlmeNoView = _AlmeNoView;
		}

		protected override DataTemplate CreateDataTemplate()
		{
            return DataTemplate_AlmeNoItem.Create(m_AlmeNoView);
		}

		protected override CSuccessResult HabeDatenGeladen()
		{
			return CSuccessResult.OK();
		}

		protected override IList<XmlElement_ReSyncVonPC_FotoDoku_SingleItem> GetBaseDataArray()
		{
            return m_AlmeNoView.m_AlmeNoDoc.m_XmlSingleItemArray.GetList();
		}
	}
}
