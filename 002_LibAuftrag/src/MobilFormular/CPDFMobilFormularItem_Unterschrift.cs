/*
 * Implements a signature field that stores a list of drawn paths. A tap opens the signature dialog
 * on the current paths, and its callback copies the returned signature into the stored list and
 * reports the change to the page. Drawing hands the paths to a signature view with the page's
 * frame colour for edit items and black strokes. It skips the base outline and does not use zoom
 * or the caller's paint.
 */
using Xamarin.Forms;
using SkiaSharp;
using ObbeNex;
using ObbeNex.XMLHelper;
using ObbeNex.Base;
using LibAuftrag.Base;

namespace LibAuftrag.MobilFormular
{
    class CPDFMobilFormularItem_Unterschrift : CPDFMobilFormularItemBase
    {
        internal CXmlElementDrawingObjectPathList m_Unterschrift = new CXmlElementDrawingObjectPathList(XMLName_PDFMobilFormular_Unterschrift, "", true);

        override public T_PDFMobilFormularItem GetTyp()
        {
            return T_PDFMobilFormularItem.Unterschrift;
        }

        internal override void UpdateComponentsForLoadOrSave(XmlElementComplexData Parent)
        {
            base.UpdateComponentsForLoadOrSave(Parent);
            Parent.AddXmlElement(m_Unterschrift);
        }

        internal override void OnClick(RenderedFrom_ImagePage Image, PageFormularAusfuellen Page)
        {
            var SignaturEvent = new CDialogUnterschrift.T_OnNewSignatur((async e =>
            {
                m_Unterschrift.CopyFrom(e);
                Page.OnChanged(Image);
                return CSuccessResult.OK();
            }));

            Page.ShowDialog(new CDialogUnterschrift(m_Unterschrift, SignaturEvent));
        }

        internal override void Draw(double CurrentZoom, PageFormularAusfuellen Page, SKCanvas canvas, SKRect rcDraw, SKPaint paint)
        {
            var SignaturView = new ObbeNex.Base.CSignaturView(m_Unterschrift);
            SignaturView.m_ClrRahmen = Page.GetColorRahmenEditItems();
            SignaturView.Draw(canvas, rcDraw, Color.Black);
        }
    }
}
