/*
 * Implements a text field whose stored integer type chooses both the editor shown on tap and
 * whether drawing word-wraps. Multiline and Singleline share one callback that stores the edited
 * string, and Multiline adds a suggestion picker. Int, Double and Datum use numeric or date
 * dialogs that write a formatted value. Every editor writes into the same string value and then
 * reports the change to the page; a type without a case gets no dialog, only a notice.
 */
using System;
using System.Text;
using Xamarin.Forms;
using SkiaSharp;
using System.Collections.Generic;
using ObbeNex.XMLHelper;
using ObbeNex.Base;

namespace LibAuftrag.MobilFormular
{
    class CPDFMobilFormularItem_Textfield : CPDFMobilFormularItemBase
    {
        public ObbeNex.XMLHelper.XmlElementDataValueString m_XmlText = new ObbeNex.XMLHelper.XmlElementDataValueString(XMLName_PDFMobilFormular_Text);
        /// <summary>
        /// New fields default to Multiline. m_TextfieldTyp only casts the stored integer, so an
        /// unknown number reaches the switch in OnClick and ends in the notice.
        /// </summary>
        public ObbeNex.XMLHelper.XmlElementDataValueInteger m_XmlTextfieldTyp = new ObbeNex.XMLHelper.XmlElementDataValueInteger(XMLName_PDFMobilFormular_TextfieldTyp, (int)T_CreateTextFieldTyp.Multiline);
        T_CreateTextFieldTyp m_TextfieldTyp => (T_CreateTextFieldTyp)(m_XmlTextfieldTyp.Value);

        /// <summary>
        /// Two parallel lists matched by position: the labels shown in the suggestion picker and,
        /// optionally, the text to insert instead of each label.
        /// </summary>
        public ObbeNex.XMLHelper.XmlElementValueList_String m_XmlVorschlaege_Bezeichnungen = new ObbeNex.XMLHelper.XmlElementValueList_String(XMLName_PDFMobilFormular_Textfield_Vorschlaege_Bezeichnungen, "");
        public ObbeNex.XMLHelper.XmlElementValueList_String m_XmlVorschlaege_TextFallsAbweichend = new ObbeNex.XMLHelper.XmlElementValueList_String(XMLName_PDFMobilFormular_Textfield_Vorschlaege_TextFallsAbweichend, "");

        override public T_PDFMobilFormularItem GetTyp()
        {
            return T_PDFMobilFormularItem.TextField;
        }

        internal override void UpdateComponentsForLoadOrSave(XmlElementComplexData Parent)
        {
            base.UpdateComponentsForLoadOrSave(Parent);
            Parent.AddXmlElement(m_XmlText);
            Parent.AddXmlElement(m_XmlTextfieldTyp);
            Parent.AddXmlElement(m_XmlVorschlaege_Bezeichnungen);
            Parent.AddXmlElement(m_XmlVorschlaege_TextFallsAbweichend);
        }

        internal override void Draw(double CurrentZoom, PageFormularAusfuellen Page, SKCanvas canvas, SKRect rcDraw, SKPaint paint)
        {
            canvas.DrawRect(rcDraw, paint);

            // Only Multiline fields wrap words; the others draw one line per explicit line break.
            DrawText(rcDraw, m_XmlText.Value, CurrentZoom, canvas, paint.StrokeWidth, TClipOp.DoClip, m_TextfieldTyp == T_CreateTextFieldTyp.Multiline);
        }

        /// <summary>
        /// Strips trailing underscores only, leaving inner ones: "Name__" becomes "Name" and "___"
        /// becomes empty. Used to prefill the single-line editor.
        /// </summary>
        static string OhneUnderlineAmEnde(string value)
        {
            StringBuilder result = new StringBuilder(value);
            while (result.Length > 0 && result[result.Length - 1] == '_')
            {
                result.Remove(result.Length - 1, 1);
            }
            return result.ToString();
        }

        internal override void OnClick(RenderedFrom_ImagePage Image, PageFormularAusfuellen Page)
        {
            CDialogBaseCtrl pDialog = null;
            string strOriginalInput = "";
            string title = "";

            switch (m_TextfieldTyp)
            {
                case T_CreateTextFieldTyp.Multiline:
                case T_CreateTextFieldTyp.Singleline:
                    var InputTextResult = new CDialogBaseTextEditor.T_OnNewStringValue((async strNewValue =>
                    {
                        m_XmlText.Value = strNewValue;
                        Page.OnChanged(Image);
                        return CSuccessResult.OK();
                    }));

                    if (m_TextfieldTyp == T_CreateTextFieldTyp.Multiline)
                    {
                        // The editor invokes this with its own lists; it opens a picker over the
                        // labels.
                        CDialogTextEditorMitVorschlaegen.T_OnShowVorschlaege strOnShowVorschlaege = (Editor, Vorschlaege_Bezeichnungen, Vorschlaege_TextFallsAbweichend) =>
                        {
                            var Dialog = new CDialogStringPicker(Vorschlaege_Bezeichnungen, "Vorschläge", -1);
                            Dialog.OnSelItem += (sender, Idx) =>
                            {
                                // The index must be valid in both lists, so a label without a
                                // matching entry in the second list cannot be chosen. The second
                                // list's text is used unless it is blank: labels ["A","B"] with
                                // alternates ["","xyz"] give "A" for index 0 and "xyz" for index
                                // 1. The choice goes into the editor, not the field, and the
                                // picker is then closed.
                                if (Idx >= 0 && Idx < Vorschlaege_Bezeichnungen.Count && Idx < Vorschlaege_TextFallsAbweichend.Count)
                                {
                                    var strSel = Vorschlaege_TextFallsAbweichend[Idx];
                                    if (string.IsNullOrWhiteSpace(strSel))
                                        strSel = Vorschlaege_Bezeichnungen[Idx];
                                    Editor.Text = strSel;
                                    Page.CloseDialog(false);
                                }
                            };
                            Page.ShowDialog(Dialog);
                        };

                        pDialog = new CDialogTextEditorMitVorschlaegen(m_XmlText.Value, title, InputTextResult, strOnShowVorschlaege, m_XmlVorschlaege_Bezeichnungen.GetList(), m_XmlVorschlaege_TextFallsAbweichend.GetList());
                    }
                    else
                    {
                        pDialog = new CDialogSingleLineTextEditor(OhneUnderlineAmEnde(m_XmlText.Value), title, InputTextResult);
                    }
                    break;
                case T_CreateTextFieldTyp.Int:
                    {
                        // The input is prefilled only when the stored text parses: "42" gives
                        // "42", and "abc" leaves the input empty.
                        if (int.TryParse(m_XmlText.Value, out int old))
                        {
                            strOriginalInput = $"{old}";
                        }
                        var Dialog = new CDialogIntegerInputDirect(title, strOriginalInput, "", "Wert eingeben", false) { };
                        pDialog = Dialog;
                        Dialog.OnNewValue += (o, e) => { m_XmlText.Value = $"{e}"; Page.OnChanged(Image); };
                        Dialog.DoSupportVorzeichen();
                    }
                    break;
                case T_CreateTextFieldTyp.Double:
                    {
                        // Parsing and the three-decimal formatting both use the current culture,
                        // so a stored 1.5 is prefilled as 1.500, and new values are stored in the
                        // same three-decimal form.
                        if (double.TryParse(m_XmlText.Value, out double old))
                        {
                            strOriginalInput = $"{old:0.000}";
                        }
                        var Dialog = new CDialogDoubleInputDirect(title, strOriginalInput, "", "Wert eingeben", false) { };
                        pDialog = Dialog;
                        Dialog.OnNewValue += (o, e) => { m_XmlText.Value = $"{e:0.000}"; Page.OnChanged(Image); };
                        Dialog.DoSupportVorzeichen();
                    }
                    break;
                case T_CreateTextFieldTyp.Datum:
                    {
                        T_Datum Current = new T_Datum();
                        // If parsing fails or yields an invalid date, SetCurrent supplies the
                        // picker's start value instead.
                        if (!CSuccessResult.Success(Current.InitFromString(m_XmlText.Value)) ||
                                !Current.IsValid())
                            Current.SetCurrent();

                        var Dialog = new CDialogDatePicker(Page, Current, title) { };
                        pDialog = Dialog;
                        // Unlike the other editors, the date callback also calls ShowData before
                        // reporting the change.
                        Dialog.OnChangedDate += (o, e) => { m_XmlText.Value = $"{e}"; Page.ShowData(); Page.OnChanged(Image); };
                    }
                    break;
            }

            // pDialog stays null for any type without a case, such as an unlisted stored number;
            // then only a notice with the type, field name and text field type appears.
            if (pDialog != null)
                Page.ShowDialog(pDialog);
            else
                Page.DisplayAlert("ToDo", GetTyp().ToString() + "\n" + m_XmlFieldName.Value + "\n" + m_TextfieldTyp.ToString(), "Ok");
        }
    }
}
