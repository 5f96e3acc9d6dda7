/*
 * Implements a table cell field that holds text plus a row and a column number. A tap opens a
 * single-line text editor on the current text, and its callback stores the result and reports the
 * change to the page. Drawing outlines the cell and renders the text clipped to it without word
 * wrap, so embedded line breaks still start new lines.
 */
using Xamarin.Forms;
using SkiaSharp;

namespace LibAuftrag.MobilFormular
{
    class CPDFMobilFormularItem_Tableitem : CPDFMobilFormularItemBase
    {
        public ObbeNex.XMLHelper.XmlElementDataValueString m_XmlText = new ObbeNex.XMLHelper.XmlElementDataValueString(XMLName_PDFMobilFormular_Text);
        public ObbeNex.XMLHelper.XmlElementDataValueInteger m_XmlRow = new ObbeNex.XMLHelper.XmlElementDataValueInteger(XMLName_PDFMobilFormular_Row, 0);
        public ObbeNex.XMLHelper.XmlElementDataValueInteger m_XmlCol = new ObbeNex.XMLHelper.XmlElementDataValueInteger(XMLName_PDFMobilFormular_Col, 0);

        override public T_PDFMobilFormularItem GetTyp()
        {
            return T_PDFMobilFormularItem.TableItem;
        }

        internal override void UpdateComponentsForLoadOrSave(ObbeNex.XMLHelper.XmlElementComplexData Parent)
        {
            base.UpdateComponentsForLoadOrSave(Parent);
            Parent.AddXmlElement(m_XmlText);
            Parent.AddXmlElement(m_XmlRow);
            Parent.AddXmlElement(m_XmlCol);
        }

        internal override void Draw(double CurrentZoom, PageFormularAusfuellen Page, SKCanvas canvas, SKRect rcDraw, SKPaint paint)
        {
            canvas.DrawRect(rcDraw, paint);

            DrawText(rcDraw, m_XmlText.Value, CurrentZoom, canvas, paint.StrokeWidth, TClipOp.DoClip);
        }

        internal override void OnClick(RenderedFrom_ImagePage Image, PageFormularAusfuellen Page)
        {
            string strOriginalInput = "";
            var InputTextResult = new ObbeNex.Base.CDialogBaseTextEditor.T_OnNewStringValue((async strNewValue =>
            {
                m_XmlText.Value = strNewValue;
                Page.OnChanged(Image);
                return ObbeNex.Base.CSuccessResult.OK();
            }));
            // The cell text is replaced only inside the callback, never by opening the editor.
            Page.ShowDialog(new ObbeNex.Base.CDialogSingleLineTextEditor(m_XmlText.Value, strOriginalInput, InputTextResult));
        }
    }
}
