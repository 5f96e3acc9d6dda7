/*
 * Derives from XmlElementBstPlanerDoc without adding any members; the constructor only calls the
 * base constructor.
 */
using ObbeNex.XMLHelper;
using PelbeRen.BstPlaner.XMLElement;
using PelbeRen.ZeitmgmtBase.XMLElement;
using ObbeNex.Base;

namespace LibAuftrag.XMLElement
{
    class XmlElementMFAuftragBstPlanerDoc: XmlElementBstPlanerDoc
    {
        public XmlElementMFAuftragBstPlanerDoc() : base()
        {
        }
    }
}
