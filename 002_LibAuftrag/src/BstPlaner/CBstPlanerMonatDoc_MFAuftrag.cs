/*
 * Per-month planner document for the order module. It creates the order-specific planner data and
 * asserts that type in SetData.
 */
using PelbeRen.BstPlaner.DocView;
using PelbeRen.BstPlaner.XMLElement;
using PelbeRen.Termine.Base;
using ObbeNex.Base;

namespace LibAuftrag.BstPlaner
{   
    class CBstPlanerMonatDoc_MFAuftrag : CBstPlanerMonatDoc
    {
        public CBstPlanerMonatDoc_MFAuftrag(CMonatJahr _MonatJahr) : base(_MonatJahr) { }

        protected override XmlElementBstPlanerDoc CreateData()
        {
            return new XmlElementMFAuftragBstPlanerDoc();
        }

        public override void SetData(XmlElementBstPlanerDoc Data)
        {
            // Only the order-specific data type passes this check.
            ObbeNex.CObject.ASSERT(Data is XmlElementMFAuftragBstPlanerDoc);
            base.SetData(Data);
        }
    }

}
