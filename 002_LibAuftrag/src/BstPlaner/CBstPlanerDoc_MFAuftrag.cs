/*
 * Construction-site planner document for the order module. CreateData and each per-month cache
 * document produce the order-specific data type, and SetData asserts that any data handed in is of
 * that type.
 */
using PelbeRen.BstPlaner.DocView;
using PelbeRen.BstPlaner.XMLElement;
using ObbeNex.Base;

namespace LibAuftrag.BstPlaner
{   
    class CBstPlanerDoc_MFAuftrag : CBstPlanerDoc
    {
        protected override XmlElementBstPlanerDoc CreateData()
        {
            return new XmlElementMFAuftragBstPlanerDoc();
        }

        public override void SetData(XmlElementBstPlanerDoc Data)
        {
            // Data of the general planner type would fail this assertion; only the order-specific
            // subtype is accepted.
            ObbeNex.CObject.ASSERT(Data is XmlElementMFAuftragBstPlanerDoc);
            base.SetData(Data);
        }

        public CBstPlanerDoc_MFAuftrag() : base(null) { }

        /// <summary>
        /// Month documents are created as the order variant, so their data type matches this
        /// document's.
        /// </summary>
        protected override CBstPlanerMonatDoc CreateCacheBstPlanerMonatDoc(PelbeRen.Termine.Base.CMonatJahr MonatJahr)
        {
            return new CBstPlanerMonatDoc_MFAuftrag(MonatJahr);
        }
    }
}
