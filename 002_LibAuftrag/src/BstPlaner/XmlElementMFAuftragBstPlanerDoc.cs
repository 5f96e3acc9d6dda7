/*
 * Order-specific planner data type with no members of its own; the planner documents and the
 * web-server handler create it, and their SetData checks assert it.
 */
using PelbeRen.BstPlaner.XMLElement;

namespace LibAuftrag.BstPlaner
{   
    class XmlElementMFAuftragBstPlanerDoc : XmlElementBstPlanerDoc
    {
    }
}
