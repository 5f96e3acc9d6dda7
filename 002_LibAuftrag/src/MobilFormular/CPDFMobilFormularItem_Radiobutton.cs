/*
 * Implements a radio button field. A tap clears the selection of every button the page returns as
 * this one's group, then selects this one and reports the change. When selected, drawing puts a
 * filled circle inside the outline. Index and selection are registered for load and save after the
 * base values.
 */
using System;
using Xamarin.Forms;
using SkiaSharp;

namespace LibAuftrag.MobilFormular
{
    class CPDFMobilFormularItem_Radiobutton : CPDFMobilFormularItemBase
    {
        public ObbeNex.XMLHelper.XmlElementDataValueInteger m_nXmlIndex = new ObbeNex.XMLHelper.XmlElementDataValueInteger(XMLName_PDFMobilFormular_Index, 0);
        public ObbeNex.XMLHelper.XmlElementDataValueInteger m_bXmlSelected = new ObbeNex.XMLHelper.XmlElementDataValueInteger(XMLName_PDFMobilFormular_Selected, 0);

        override public T_PDFMobilFormularItem GetTyp()
        {
            return T_PDFMobilFormularItem.RadioButton;
        }

        internal override void UpdateComponentsForLoadOrSave(ObbeNex.XMLHelper.XmlElementComplexData Parent)
        {
            base.UpdateComponentsForLoadOrSave(Parent);
            Parent.AddXmlElement(m_nXmlIndex);
            Parent.AddXmlElement(m_bXmlSelected);
        }

        internal override void OnClick(RenderedFrom_ImagePage Image, PageFormularAusfuellen Page)
        {
            foreach (CPDFMobilFormularItem_Radiobutton Iter in Page.GetRadioButtonGroup(this))
            {
                Iter.m_bXmlSelected.Value = 0;
            }
            // Selecting after the loop keeps this button selected even if the group returned by
            // the page includes it.
            m_bXmlSelected.Value = 1;
            Page.OnChanged(Image);
        }

        internal override void Draw(double CurrentZoom, PageFormularAusfuellen Page, SKCanvas canvas, SKRect rcDraw, SKPaint paint)
        {
            canvas.DrawRect(rcDraw, paint);

            if (m_bXmlSelected.Value != 0)
            {
                SKPoint CenterPoint = new SKPoint(rcDraw.Left + rcDraw.Width / 2, rcDraw.Top + rcDraw.Height / 2);
                // The radius is 60% of half the shorter side, for example 6 for a 20x20 rectangle.
                float unSize = 0.6f * (Math.Min(rcDraw.Width / 2, rcDraw.Height / 2));
                SKPaint paintNew = new SKPaint
                {
                    Style = SKPaintStyle.Fill,
                    StrokeCap = SKStrokeCap.Round,
                    StrokeJoin = SKStrokeJoin.Round,
                    Color = SKColors.Black,
                    StrokeWidth = paint.StrokeWidth
                };
                canvas.DrawCircle(CenterPoint, unSize, paintNew);
            }
        }
    }
}
