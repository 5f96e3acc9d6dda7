/*
 * Offers a selection list of external participants taken from the customer document.
 * CExtBeteiligter wraps one XmlElementKunde as a selectable row labelled with the customer's name
 * and linked to the shared current-selection label. The tab fills its list in LoadDataInBK by
 * opening the default customer file and wrapping every entry.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;

using ObbeNex.Base;
using ObbeNex.Pages;
using ObbeNex.Controls;
using ObbeNex.XMLHelper;

using PelbeRen.FotoDoku.DocView;
using PelbeRen.Kunden.XMLElement;
using PelbeRen.Kunden.DocView;

namespace PelbeRen.InterneMail.Pages
{
    public class CExtBeteiligter : CListViewItemForSelection
    {
        public XmlElementKunde m_Item;
        public override string GetText()
        {
            return m_Item.m_XmlName.Value;
        }
        public CExtBeteiligter(XmlElementKunde _Item, CLabelCurrentSelections _LabelCurrentSelections) 
            : base(_LabelCurrentSelections)
        {
            m_Item = _Item;
        }
    }
    public class CTabHeaderCtrlItem_ExtBeteiligte : CTabHeaderCtrlItem_ListViewForSelection<CExtBeteiligter>, ITabbedDialogBaseTab
    {
        public CTabHeaderCtrlItem_ExtBeteiligte(PageBaseWithProgress _Parent
            ) : base(_Parent, "Externe", null)
        {
        }
        public CTabHeaderCtrlItem GetTab()
        {
            return this;
        }
        public bool NeedData()
        {
            return false;
        }
        protected override CSuccessResult LoadDataInBK(List<CExtBeteiligter> Result)
        {
            CKundenDoc KundenDoc = new CKundenDoc();
            // Wait blocks the calling background load until the customer file is open. On failure
            // no rows are added, and the failed result is still returned so the base list can
            // react to it.
            Task<CSuccessResult> TaskKunden = KundenDoc.OpenDefaultFileNow();
            TaskKunden.Wait();
            if (CSuccessResult.Success(TaskKunden.Result))
            {
                foreach (var item in KundenDoc.m_Daten.m_XmlData.GetList())
                {
                    Result.Add(new CExtBeteiligter(item, m_LabelCurrentSelections));
                }
            }
            return TaskKunden.Result;
        }
    }
}
