/*
 * Machine choice view for editing a machine consumption entry of a Leistung. Its quantity tab is
 * turned off, and on update it copies the chosen machine into the edit page's new item and marks
 * the edit as modified.
 */
using LibAuftrag.DocView;
using LibAuftrag.XMLElement;
using PelbeRen.Dokument.DocView;
using ObbeNex;
using ObbeNex.Base;
using ObbeNex.Pages;
using ObbeNex.XMLHelper;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace LibAuftrag.Pages
{
   class CEdit_BucheMaschinenAufLeistungView : CBucheMaschinenAufLeistungView
   {
      PageMaschinenverbrauchEdit m_Edit;
      public CEdit_BucheMaschinenAufLeistungView(PageMaschinenverbrauchEdit _Edit, XmlElementSingleLeistung _Item, CBautagebuchDoc _BautagebuchDoc)
         : base(_Edit, _Item, _BautagebuchDoc, false)
      {
         m_Edit = _Edit;
         m_bHasTabMenge = false;
      }

      protected override Task<CSuccessResult> OnUpdateData()
      {
         m_Edit.m_NewItem.CopyFromViaXml(m_Tab_MaschinenWahl.m_SelMat.m_Item, 1);

         m_Edit.SetModified();
         return Task.FromResult(CSuccessResult.OK());
      }
   }
}
