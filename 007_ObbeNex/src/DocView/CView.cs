using ObbeNex.Base;
using ObbeNex.Pages;

namespace ObbeNex.DocView
{
    /// <summary>
    /// The page of a document. When FileNameToOpen is set, the view loads that file of the
    /// document folder into the document while the page loads its data; a file that cannot be read
    /// is reported and the view closes.
    /// </summary>
    public class CView : PageBaseWithProgress
    {
        public CDocument m_Doc;
        public string FileNameToOpen;
        protected CSuccessResult m_OpenSuccessResult = CSuccessResult.OK();

        public CView(CDocument _Doc)
        {
            m_Doc = _Doc;
        }

        public override string GetPageTitle()
        {
            return m_Doc != null ? m_Doc.GetProjektTitle() : base.GetPageTitle();
        }

        protected override void LadeDaten_CanBlock()
        {
            base.LadeDaten_CanBlock();
            if (m_Doc != null && !string.IsNullOrEmpty(FileNameToOpen))
                m_OpenSuccessResult = m_Doc.OnOpenDocumentNow(FileNameToOpen);
        }

        protected override async void AfterLoadData_UITask()
        {
            base.AfterLoadData_UITask();
            if (!CSuccessResult.Success(m_OpenSuccessResult))
            {
                await CSuccessResult.ShowFehlermeldung(m_OpenSuccessResult, this);
                await CloseNow();
            }
        }
    }
}
