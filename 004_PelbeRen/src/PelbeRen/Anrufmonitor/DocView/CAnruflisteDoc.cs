/*
 * Holds the office call list as a data-only document: its load and save go through the call array,
 * and its view is a CAnruflisteView built over this same document.
 */
using ObbeNex.DocView;
using PelbeRen.Anrufmonitor.XMLElement;
using WebServerBase.Zugriffsrechte;

namespace PelbeRen.Anrufmonitor.DocView
{
    /// <summary>
    /// The office call list (AppData/Anrufe/Anrufliste.xml) as the update step fetched it, newest
    /// call first.
    /// </summary>
    public class CAnruflisteDoc : CSimpleOnlyDataDocument
    {
        public XmlElementAnrufItemArray m_Anrufe = new XmlElementAnrufItemArray();

        public CAnruflisteDoc() : base("xml", "Anrufe", "Anrufliste")
        {
        }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            // The array is registered the same way for loading and saving, since neither bSave nor
            // Version is checked.
            AddXmlElement(m_Anrufe);
        }

        public override string GetProjektTitle()
        {
            return "Anrufe Büro";
        }

        public override CView CreateView()
        {
            return new CAnruflisteView(this);
        }
    }
}
