/*
 * Implements a checkbox field. A tap toggles the stored selection and reports the change to the
 * page. When the selection is non-zero, drawing adds a filled square inside the outline. Index and
 * selection are registered for load and save after the base values.
 */
using System;
using Xamarin.Forms;
using SkiaSharp;
using System.Xml.Linq;

namespace LibAuftrag.MobilFormular
{
    class CPDFMobilFormularItem_Checkbox : CPDFMobilFormularItemBase
    {
        public ObbeNex.XMLHelper.XmlElementDataValueInteger m_nXmlIndex = new ObbeNex.XMLHelper.XmlElementDataValueInteger(XMLName_PDFMobilFormular_Index, 0);
        public ObbeNex.XMLHelper.XmlElementDataValueInteger m_bXmlSelected = new ObbeNex.XMLHelper.XmlElementDataValueInteger(XMLName_PDFMobilFormular_Selected, 0);

        override public T_PDFMobilFormularItem GetTyp()
        {
            return T_PDFMobilFormularItem.CheckBox;
        }

        internal override void UpdateComponentsForLoadOrSave(ObbeNex.XMLHelper.XmlElementComplexData Parent)
        {
            base.UpdateComponentsForLoadOrSave(Parent);
            Parent.AddXmlElement(m_nXmlIndex);
            Parent.AddXmlElement(m_bXmlSelected);
        }

        /// <summary>
        /// Only a stored 1 flips to 0; 0 or any other value becomes 1. The page is told about the
        /// change together with the rendered image.
        /// </summary>
        internal override void OnClick(RenderedFrom_ImagePage Image, PageFormularAusfuellen Page)
        {
            // CheckBox abwechselns an bzw. aus
            m_bXmlSelected.Value = (m_bXmlSelected.Value == 1) ? 0 : 1;
            Page.OnChanged(Image);
        }

        internal override void Draw(double CurrentZoom, PageFormularAusfuellen Page, SKCanvas canvas, SKRect rcDraw, SKPaint paint)
        {
            canvas.DrawRect(rcDraw, paint);

            if (m_bXmlSelected.Value != 0)
            {
                SKPoint CenterPoint = new SKPoint(rcDraw.Left + rcDraw.Width / 2, rcDraw.Top + rcDraw.Height / 2);
                // The mark reaches 60% of half the shorter side in each direction; for example, a
                // 20x10 rectangle gives unSize 3 and a 6x6 square centred in it.
                float unSize = 0.6f * (Math.Min(rcDraw.Width / 2, rcDraw.Height / 2));
                SKRect rectX = new SKRect(CenterPoint.X - unSize, CenterPoint.Y - unSize, CenterPoint.X + unSize, CenterPoint.Y + unSize);
                SKPaint paintNew = new SKPaint
                {
                    Style = SKPaintStyle.Fill,
                    StrokeCap = SKStrokeCap.Round,
                    StrokeJoin = SKStrokeJoin.Round,
                    Color = SKColors.Black,
                    StrokeWidth = paint.StrokeWidth
                };
                canvas.DrawRect(rectX, paintNew);
            }
        }
    }
}
