using ObbeNex.AlmeNo;

namespace ObbeNex.Pages
{
    /// <summary>
    /// The view of a scan document (CMFScanDoc): the same list of entries as the photo
    /// documentation, under the title "Scan".
    /// </summary>
    internal class PageMFScanView : CMFDokuView
    {
        public PageMFScanView(CMFScanDoc _Doc) : base(_Doc)
        {
        }

        public override string GetPageTitle()
        {
            return "Scan";
        }
    }
}
