using ObbeNex.DocView;
using ObbeNex.Pages;

namespace ObbeNex.AssistentBase
{
    /// <summary>
    /// The page that guides the user through creating a new document of a type; a document type
    /// offers it through CDocument.CreateNewDocumentAssistent.
    /// </summary>
    public class CAssistentMainPage_NewDocument : PageBaseWithProgress
    {
        public CDocument m_Doc;

        public CAssistentMainPage_NewDocument(CDocument _Doc)
        {
            m_Doc = _Doc;
        }

        public override string GetPageTitle()
        {
            return "Neu: " + m_Doc.GetProjektTitle();
        }
    }
}
