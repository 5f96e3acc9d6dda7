/*
 * Loads and saves exactly like CMFDokuDoc, but is displayed in a PageMFScanView instead.
 */
using ObbeNex.AcrIOReplacement;
using ObbeNex.AssistentBase;
using ObbeNex.DocView;
using ObbeNex.Pages;
using ObbeNex.XMLHelper;
using ObbeNex.Base;

namespace ObbeNex.AlmeNo
{
    public class CMFScanDoc : CMFDokuDoc
    {
        public override CView CreateView()
        {
            return new PageMFScanView(this);
        }
    }
}
