/*
 * Implements a choice field whose value is a text string. A tap opens a string picker that lists
 * the stored choices with the current text preselected. The picker's callback writes the chosen
 * string back and reports the change to the page. Free entry in the picker is allowed when the
 * flag value is non-zero. Drawing outlines the field and renders the text clipped to it, without
 * word wrap.
 */
using Xamarin.Forms;
using SkiaSharp;
using ObbeNex;
using ObbeNex.Base;
using ObbeNex.XMLHelper;

namespace LibAuftrag.MobilFormular
{
    class CPDFMobilFormularItem_Comobox : CPDFMobilFormularItemBase
    {
        public ObbeNex.XMLHelper.XmlElementValueList_String m_XmlAuswahlMoeglichkeiten = new ObbeNex.XMLHelper.XmlElementValueList_String(XMLName_PDFMobilFormular_Auswahl, "");
        public ObbeNex.XMLHelper.XmlElementDataValueInteger m_bXmlSupportFreieEingabe = new ObbeNex.XMLHelper.XmlElementDataValueInteger(XMLName_PDFMobilFormular_FreieEingabe, 0);
        public ObbeNex.XMLHelper.XmlElementDataValueString m_XmlText = new ObbeNex.XMLHelper.XmlElementDataValueString(XMLName_PDFMobilFormular_Text);

        override public T_PDFMobilFormularItem GetTyp()
        {
            return T_PDFMobilFormularItem.ComboBox;
        }

        internal override void UpdateComponentsForLoadOrSave(XmlElementComplexData Parent)
        {
            base.UpdateComponentsForLoadOrSave(Parent);
            Parent.AddXmlElement(m_XmlAuswahlMoeglichkeiten);
            Parent.AddXmlElement(m_bXmlSupportFreieEingabe);
            Parent.AddXmlElement(m_XmlText);
        }

        internal override void OnClick(RenderedFrom_ImagePage Image, PageFormularAusfuellen Page)
        {
            var InputTextResult = new CDialogStringPickerEx.T_OnNewStringValue(async strNewValue =>
            {
                m_XmlText.Value = strNewValue;
                Page.OnChanged(Image);
                return CSuccessResult.OK();
            });
            // The stored text changes only inside the callback; opening the picker itself leaves
            // it untouched.
            Page.ShowDialog(new CDialogStringPickerEx(m_XmlAuswahlMoeglichkeiten.GetList(), "", m_XmlText.Value, m_bXmlSupportFreieEingabe.Value != 0, InputTextResult));
        }

        internal override void Draw(double CurrentZoom, PageFormularAusfuellen Page, SKCanvas canvas, SKRect rcDraw, SKPaint paint)
        {
            canvas.DrawRect(rcDraw, paint);

            DrawText(rcDraw, m_XmlText.Value, CurrentZoom, canvas, paint.StrokeWidth, TClipOp.DoClip);
        }
    }
}
