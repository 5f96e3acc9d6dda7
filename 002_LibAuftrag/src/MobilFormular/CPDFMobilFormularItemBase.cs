/*
 * Defines the common base for fillable PDF form fields. Each field holds its name, index, page
 * number and bounding rectangle as XML data values, and subclasses add their own values, drawing
 * and tap handling. Load and save work by registration: UpdateComponentsForLoadOrSave(Parent) adds
 * each data value to a parent XML element, and every subclass calls the base version first before
 * adding its own. A static factory maps a T_PDFMobilFormularItem to a concrete subclass, and
 * CreateCopy relies on it to clone a field of the same type. DrawText and the private BreakLines
 * give subclasses shared text rendering with optional clipping and word wrap.
 */
using System;
using Xamarin.Forms;
using SkiaSharp;
using System.Collections.Generic;
using System.Linq;
using ObbeNex;

namespace LibAuftrag.MobilFormular
{
    abstract class CPDFMobilFormularItemBase : ObbeNex.XMLHelper.XmlElementComplexData
    {
        /// <summary>
        /// Field values are XML data objects, not plain properties, so they are loaded and saved
        /// once UpdateComponentsForLoadOrSave registers them; subclasses read and write them
        /// through .Value.
        /// </summary>
        public ObbeNex.XMLHelper.XmlElementDataValueString m_XmlFieldName = new ObbeNex.XMLHelper.XmlElementDataValueString(XMLName_PDFMobilFormular_FieldName);

        public ObbeNex.XMLHelper.XmlElementDataValueInteger m_XmlFieldIndex = new ObbeNex.XMLHelper.XmlElementDataValueInteger(XMLName_PDFMobilFormular_FieldIndex, 0);

        public ObbeNex.XMLHelper.XmlElementDataValueInteger m_XmlPageNr = new ObbeNex.XMLHelper.XmlElementDataValueInteger(XMLName_PDFMobilFormular_PageNr, 0);

        /// <summary>
        /// The four edges are stored separately and combined by m_Rect; the constant comments give
        /// their unit as PT.
        /// </summary>
        public ObbeNex.XMLHelper.XmlElementDataValueDouble m_XmlRectLeft = new ObbeNex.XMLHelper.XmlElementDataValueDouble(XMLName_PDFMobilFormular_FieldRect_Left, -1, 0);
        public ObbeNex.XMLHelper.XmlElementDataValueDouble m_XmlRectTop = new ObbeNex.XMLHelper.XmlElementDataValueDouble(XMLName_PDFMobilFormular_FieldRect_Top, -1, 0);
        public ObbeNex.XMLHelper.XmlElementDataValueDouble m_XmlRectRight = new ObbeNex.XMLHelper.XmlElementDataValueDouble(XMLName_PDFMobilFormular_FieldRect_Right, -1, 0);
        public ObbeNex.XMLHelper.XmlElementDataValueDouble m_XmlRectBottom = new ObbeNex.XMLHelper.XmlElementDataValueDouble(XMLName_PDFMobilFormular_FieldRect_Bottom, -1, 0);

        internal const string XMLName_PDFMobilFormular = "PDFMobilFormular";
        internal const string XMLName_PDFMobilFormular_Item = "IT";

        internal const string XMLName_PDFMobilFormular_Typ = "M";          // T_PDFMobilFormularItem
        internal const string XMLName_PDFMobilFormular_Textfield_Vorschlaege_Bezeichnungen = "VB";
        internal const string XMLName_PDFMobilFormular_Textfield_Vorschlaege_TextFallsAbweichend = "VA";// z.B. Die Firma

        internal const string XMLName_PDFMobilFormular_FieldIndex = "FI";          // 1...n, muss eindeutig sein, ist Grundlage für alle weiteren Verarbeitungen, ist nicht änderbar

        internal const string XMLName_PDFMobilFormular_FieldName = "FN";          // Eindeutiger Name des Formularfeldes z.B.  ad_name1, ad_name, abnahme, datum, qualifikation, sonstigeQuali, gemerkt, unterschrift

        internal const string XMLName_PDFMobilFormular_PageNr = "P";          // Auf welcher Seite steht dieses Feld

        internal const string XMLName_PDFMobilFormular_FieldRect_Left = "RL";      // Umrandendes Rect in PT
        internal const string XMLName_PDFMobilFormular_FieldRect_Right = "RR";
        internal const string XMLName_PDFMobilFormular_FieldRect_Top = "RT";
        internal const string XMLName_PDFMobilFormular_FieldRect_Bottom = "RB";

        // TextField
        internal const string XMLName_PDFMobilFormular_Text = "T";             // Freitext im Textfield-TypItem
        internal const string XMLName_PDFMobilFormular_TextfieldTyp = "Y";             // TextfieldTyp im Textfield-TypItem z.B. Datum, Text, Int, Multiline

        // Checkbox
        internal const string XMLName_PDFMobilFormular_Selected = "S";             // Im CheckBox-Typitem/Radiobutton-TypItem bedeutet 1 selektiert, 0 nicht selektiert

        // Radiobutton
        internal const string XMLName_PDFMobilFormular_Index = "I";             // Im Radiobutton-TypItem -> Radiobuttonindex

        // Combobox
        internal const string XMLName_PDFMobilFormular_Auswahl = "A";             // Combobox-Optionen Trenner ;;
        internal const string XMLName_PDFMobilFormular_FreieEingabe = "F";             // Bookean - Im Combobox-Typitem bedeutet 1 das freie eingabe möglich ist

        // Tableitem
        internal const string XMLName_PDFMobilFormular_Row = "R";             // Tablezeile
        internal const string XMLName_PDFMobilFormular_Col = "C";             // Tablespalte

        // Alle:
        internal const string XMLName_PDFMobilFormular_TypeName = "T";             // In allen: kann z.B. Qualifikationen, Abdrucken oder ähnliches sein

        internal const string XMLName_PDFMobilFormular_Unterschrift = "U";             // Unterschrift-Typ

        public CPDFMobilFormularItemBase(string _Name = "")
            : base(_Name)
        {

        }

        /// <summary>
        /// True only when running on iOS; UWP and every other platform get false.
        /// </summary>
        public static bool m_UsingPDFJPeg
        {
            get
            {
                if (Device.RuntimePlatform == Device.iOS)
                    return true;
                if (Device.RuntimePlatform == Device.UWP)
                    return false;

                return false;
            }
        }

        /// <summary>
        /// Built anew on each read from the four stored edges, cast from double to float in left,
        /// top, right, bottom order, so edits to the edge values take effect at once.
        /// </summary>
        public SKRect m_Rect => new SKRect((float)m_XmlRectLeft.Value, (float)m_XmlRectTop.Value, (float)m_XmlRectRight.Value, (float)m_XmlRectBottom.Value);


        abstract public T_PDFMobilFormularItem GetTyp();

        /// <summary>
        /// Every type that must be created or copied needs a case here. An unlisted value hits the
        /// assert and then falls back to a new Textfield. For example, CheckBox yields a
        /// CPDFMobilFormularItem_Checkbox with all values at their field defaults.
        /// </summary>
        static internal CPDFMobilFormularItemBase CreatePDFMobilFormularItemBase(T_PDFMobilFormularItem Typ)
        {
            switch (Typ)
            {
                case T_PDFMobilFormularItem.TextField:
                    return new CPDFMobilFormularItem_Textfield();

                case T_PDFMobilFormularItem.CheckBox:
                    return new CPDFMobilFormularItem_Checkbox();

                case T_PDFMobilFormularItem.RadioButton:
                    return new CPDFMobilFormularItem_Radiobutton();

                case T_PDFMobilFormularItem.ComboBox:
                    return new CPDFMobilFormularItem_Comobox();

                case T_PDFMobilFormularItem.TableItem:
                    return new CPDFMobilFormularItem_Tableitem();

                case T_PDFMobilFormularItem.Unterschrift:
                    return new CPDFMobilFormularItem_Unterschrift();

                case T_PDFMobilFormularItem.Adresse:
                    return new CPDFMobilFormularItem_Adresse();

                case T_PDFMobilFormularItem.AusgefuelltAm:
                    return new CPDFMobilFormularItem_AusgefuelltAm();

                case T_PDFMobilFormularItem.Bauvorhaben:
                    return new CPDFMobilFormularItem_Bauvorhaben();

                case T_PDFMobilFormularItem.DateinameArbeitsDoku:
                    return new CPDFMobilFormularItem_DateinameArbeitsDoku();

                case T_PDFMobilFormularItem.DateinameAuftrag:
                    return new CPDFMobilFormularItem_DateinameAuftrag();

                case T_PDFMobilFormularItem.Kostenstelle:
                    return new CPDFMobilFormularItem_Kostenstelle();

                case T_PDFMobilFormularItem.Vorarbeiter:
                    return new CPDFMobilFormularItem_Vorarbeiter();

                default:
                    CObject.ASSERT(false);
                    break;
            }

            return new CPDFMobilFormularItem_Textfield();
        }

        internal CPDFMobilFormularItemBase CreateCopy()
        {
            // The factory gives the new instance the same concrete class, and so the same
            // registered values, which the XML-based copy then fills from this item.
            CPDFMobilFormularItemBase pNewItem = CPDFMobilFormularItemBase.CreatePDFMobilFormularItemBase(GetTyp());
            pNewItem.CopyFromViaXml(this, 1);
            return pNewItem;
        }

        /// <summary>
        /// Default rendering only outlines the field rectangle with the caller's paint; subclasses
        /// override it to draw their content.
        /// </summary>
        internal virtual void Draw(double CurrentZoom, PageFormularAusfuellen Page, SKCanvas canvas, SKRect rcDraw, SKPaint paint)
        {
            canvas.DrawRect(rcDraw, paint);
        }

        /// <summary>
        /// Word-wraps the entries of Lines in place: the list is copied, cleared and refilled.
        /// Words are split on single spaces and appended greedily while the measured width stays
        /// within width. A word that is too wide by itself gets its own line and is not broken.
        /// Example: with a width that fits "aa bb" but not "aa bb cc", the input "aa bb cc" becomes
        /// "aa bb" and "cc". An empty source line produces no output, so blank lines disappear when
        /// wrapping.
        /// </summary>
        void BreakLines(List<string> Lines, SKPaint SKPaintText, float width)
        {
            List<string> OurList = new List<string>();
            OurList.AddRange(Lines);
            Lines.Clear();

            foreach (string OurLine in OurList)
            {
                string[] WordsOfLine = OurLine.Split(new Char[] { ' ' });

                string strBuildLine = "";
                for (int i = 0; i < WordsOfLine.Length; i++)
                {
                    // Tests the current line plus the next word, adding a separating space only
                    // when the line is not empty.
                    string strTry = strBuildLine;

                    if (!string.IsNullOrEmpty(strTry))
                        strTry += " ";
                    strTry += WordsOfLine[i];

                    SKRect rect = new SKRect();
                    SKPaintText.MeasureText(strTry, ref rect);
                    if (rect.Width <= width)
                        strBuildLine = strTry;
                    else
                        if (string.IsNullOrEmpty(strBuildLine))
                    {
                        strBuildLine = WordsOfLine[i];
                        Lines.Add(strBuildLine);

                        strBuildLine = "";
                    }
                    else
                    {
                        // The line is full: it is flushed, and the next one starts with the word
                        // that did not fit.
                        Lines.Add(strBuildLine);
                        strBuildLine = WordsOfLine[i];
                    }
                }

                // Flushes whatever remains after the last word of this source line.
                if (!string.IsNullOrEmpty(strBuildLine))
                    Lines.Add(strBuildLine);
            }
        }

        internal enum TClipOp
        {
            NoClip,
            DoClip,
        }

        /// <summary>
        /// strText must not be null, because Replace is called on it. Lines are split on CR, LF or
        /// CRLF and, when bBreakLine is set, wrapped to the width of the inset rectangle. Each line
        /// is drawn left-aligned, going down from the top.
        /// </summary>
        protected void DrawText(SKRect rcDraw, string strText, double CurrentZoom, SKCanvas canvas, float CurStrokeWidth, TClipOp ClipOp, bool bBreakLine = false)
        {
            rcDraw = new SKRect(rcDraw.Left, rcDraw.Top, rcDraw.Right, rcDraw.Bottom);
            // Shrinks the box by the stroke width on every side so text starts inside the outline;
            // for example, a 100x20 box with stroke 2 becomes 96x16.
            rcDraw.Inflate(-CurStrokeWidth, -CurStrokeWidth);

            // Font size scales with zoom: 12 at zoom 1, 24 at zoom 2.
            SKPaint SKPaintText = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = SKColors.Black,
                TextSize = (float)(CurrentZoom * 12.0),
                IsAntialias = true
            };

            if (ClipOp == TClipOp.DoClip)
            {
                // With clipping, the font is capped at the inner box height; for example, zoom 2
                // gives 24, but a 16-high box limits it to 16. Without clipping there is no cap.
                // Save here pairs with Restore at the end, so the clip does not carry over to
                // later drawing.
                SKPaintText.TextSize = Math.Min(rcDraw.Height, SKPaintText.TextSize);
                canvas.Save();
                canvas.ClipRect(rcDraw, SKClipOperation.Intersect);
            }
            float textHeight = rcDraw.Top;
            float textWidth = rcDraw.Left;

            SKRect rect = new SKRect();
            // Measures a sample containing a tall accented capital and a descender once, and uses
            // the resulting box for every line. rect.Top is negative (above the baseline), so
            // subtracting it puts the top of the first line at the top of the box.
            SKPaintText.MeasureText("Ägy", ref rect);

            // CRLF is turned into LF before lone CR is, so a CRLF becomes one break rather than
            // two.
            strText = strText.Replace("\r\n", "\n");
            strText = strText.Replace('\r', '\n');
            var ourLines = strText.Split(new Char[] { '\n' }).ToList();

            if(bBreakLine)
            {
                BreakLines(ourLines, SKPaintText, rcDraw.Width);
            }

            foreach (string strDraw in ourLines)
            {
                canvas.DrawText(strDraw, textWidth, textHeight - rect.Top, SKPaintText);
                // Advances by the sample height plus one fifth of the text size as a gap, for
                // example 2.4 units extra at size 12.
                textHeight += rect.Height + SKPaintText.TextSize / 5;
            }
            if (ClipOp == TClipOp.DoClip)
            {
                canvas.Restore();
            }
        }
        /// <summary>
        /// Fallback tap handling shows a notice with the item type and field name; editable
        /// subclasses override this.
        /// </summary>
        internal virtual void OnClick(RenderedFrom_ImagePage Image, PageFormularAusfuellen Page)
        {
            ((Xamarin.Forms.Page)Page).DisplayAlert("Hinweis", GetTyp().ToString() + "\n" + m_XmlFieldName.Value, "Ok");
        }

        /// <summary>
        /// Subclasses override this, call the base version first and then add their own values to
        /// the same parent.
        /// </summary>
        internal virtual void UpdateComponentsForLoadOrSave(ObbeNex.XMLHelper.XmlElementComplexData Parent)
        {
            Parent.AddXmlElement(m_XmlFieldName);
            Parent.AddXmlElement(m_XmlFieldIndex);

            Parent.AddXmlElement(m_XmlPageNr);

            Parent.AddXmlElement(m_XmlRectLeft);
            Parent.AddXmlElement(m_XmlRectTop);
            Parent.AddXmlElement(m_XmlRectRight);
            Parent.AddXmlElement(m_XmlRectBottom);
        }

        /// <summary>
        /// Ignores bSave and Version, so loading and saving register the same values on this
        /// element.
        /// </summary>
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            UpdateComponentsForLoadOrSave(this);
        }
    }
}
