using LibAuftrag.DocView;
using ObbeNex.Base;
using ObbeNex.Pages;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace LibAuftrag.Pages
{
   /// <summary>
   /// Machine selection inside the edit page; the quantity tab is hidden because quantity is edited
   /// elsewhere.
   /// </summary>
   class CEdit_BautagebuchMaschinenWahl : LibAuftrag.DocView.CBautagebuchMaschinenEingabeView
   {
      PageMaschinenverbrauchEdit m_Edit;

      public CEdit_BautagebuchMaschinenWahl(PageMaschinenverbrauchEdit _Edit)
         : base(_Edit.m_Parent.m_BautagebuchDoc)
      {
         m_Edit = _Edit;
         m_bHasTabMenge = false;
      }

      /// <summary>
      /// Copies the chosen machine into the edited item, which keeps its booked quantity, and marks the edit as
      /// modified.
      /// </summary>
      protected override Task<CSuccessResult> OnUpdateData()
      {
         double Menge = m_Edit.m_NewItem.m_XmlBedarf.Value;
         m_Edit.m_NewItem.CopyFromViaXml(m_Tab_MaschinenWahl.m_SelMat.m_Item, 1);
         m_Edit.m_NewItem.m_XmlBedarf.Value = Menge;

         m_Edit.SetModified();
         return Task.FromResult(CSuccessResult.OK());
      }
   }
}
