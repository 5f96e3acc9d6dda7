using ObbeNex.AssistentBase;
using ObbeNex.DocView;
using PelbeRen.Dokument.Base;
using PelbeRen.Dokument.XMLElement;

namespace PelbeRen.Dokument.DocView
{
    /// <summary>
    /// A document of one document type, downloaded from the office: its paragraphs. The files of
    /// a type lie in the folder named by the type, with the type as extension (e.g. ANG/4711.ANG).
    /// Documents are only read on the device, so there is no new-document assistant.
    /// </summary>
    public abstract class CDokumentBaseDoc : CDocument
    {
        public CDocumentTyp m_DocumentTyp;
        public XmlElementAbsaetze m_XmlAbsaetze = new XmlElementAbsaetze();

        protected CDokumentBaseDoc(CDocumentTyp _DocumentTyp)
        {
            m_DocumentTyp = _DocumentTyp;
            RootName = "Dokument";
        }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlAbsaetze);
        }

        public override CView CreateView()
        {
            return new CDokView_MitPos(this);
        }

        public override string GetProjektFilesBasePath() { return m_DocumentTyp.m_Type; }
        public override string GetProjektFilesExtension() { return m_DocumentTyp.m_Type; }
        public override string GetProjektTitle() { return m_DocumentTyp.m_SingularName; }
        protected override CAssistentMainPage_NewDocument CreateNewDocumentAssistent() { return null; }
        public override bool HabeZugangsrecht() { return m_DocumentTyp.HabeZugangsrecht(); }
    }

    /// <summary>
    /// A document with positions (offer, order, invoice): its view shows quantities and prices.
    /// </summary>
    public class CDokumentDoc_MitPos : CDokumentBaseDoc
    {
        public CDokumentDoc_MitPos(CDocumentTyp _DocumentTyp) : base(_DocumentTyp) { }
    }

    /// <summary>
    /// A text document (contact, project, maintenance, object, repair): paragraphs only.
    /// </summary>
    public class CDokumentDoc_Txt : CDokumentBaseDoc
    {
        public CDokumentDoc_Txt(CDocumentTyp _DocumentTyp) : base(_DocumentTyp) { }
    }
}
