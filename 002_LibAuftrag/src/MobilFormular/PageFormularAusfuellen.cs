/*
 * A page for filling in one form. It works on a copy: the constructor builds a new document for
 * the same form, copies its items and fills empty text items from the site diary document (date,
 * building project, file names, cost centre, foreman). Changes pass through OnPreChangeItem, which
 * stamps the date and clears signatures after confirmation, and OnChanged, which redraws and marks
 * the page modified. On OK, OnUpdateData warns when signatures are missing and then hands the
 * edited item array back to the original document.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using ObbeNex.Base;
using ObbeNex.Controls;
using SkiaSharp.Views.Forms;
using SkiaSharp;
using PelbeRen.ZeitmgmtBase.Base;
using PelbeRen.ZeitmgmtBase.XMLElement;
using LibAuftrag.XMLElement;
using PlattformSpecific;

namespace LibAuftrag.MobilFormular
{
    //===================================================
    internal class PageFormularAusfuellen : ObbeNex.DocView.CBaseTabbedView
    //===================================================
    {
        internal CPDFMobilFormularDoc m_Doc;
        internal CPDFMobilFormularDoc m_OriginalDoc;
        internal IPageFormulareAusfuellen m_Parent;
        internal PageOkCancelHelper m_OkCancelHelper;
        protected DocView.CBautagebuchDoc m_BautagebuchDoc;

        // =============================================================
        public PageFormularAusfuellen(DocView.CBautagebuchDoc _BautagebuchDoc, CPDFMobilFormularDoc _Doc, IPageFormulareAusfuellen _Parent)
        // =============================================================
        {
            m_BautagebuchDoc = _BautagebuchDoc;
            // The original is marked as opened as soon as the page is built, even if the user
            // later cancels.
            _Doc.m_bWurdeGeoeffnet = true;
            m_Parent = _Parent;

            m_OkCancelHelper = new PageOkCancelHelper(this, OnUpdateData);

            m_OriginalDoc = _Doc;
            // Editing a copy means Cancel leaves the original items untouched; only OnUpdateData
            // hands the edited list back.
            m_Doc = new CPDFMobilFormularDoc(_Doc.m_Formular);
            m_Doc.m_FormularItemArray.CopyFrom(_Doc.m_FormularItemArray); // Values im zu editierenden Formular setzen
            // Each item is filled only when its text is empty, so values saved earlier survive
            // reopening the form.
            foreach (var item in m_Doc.m_FormularItemArray.m_List)
            {
                var ita = item as CPDFMobilFormularItem_AusgefuelltAm;
                if ((ita != null) && string.IsNullOrEmpty(ita.m_XmlText.Value))
                {
                    ita.m_XmlText.Value = T_Datum.Now.ToString();
                }
                var bvi = item as CPDFMobilFormularItem_Bauvorhaben;
                if ((bvi != null) && string.IsNullOrEmpty(bvi.m_XmlText.Value))
                {
                    bvi.m_XmlText.Value = m_BautagebuchDoc.m_MFAuftrag.m_Data.m_XmlBV.Value;
                }

                var dwi = item as CPDFMobilFormularItem_DateinameAuftrag;
                if ((dwi != null) && string.IsNullOrEmpty(dwi.m_XmlText.Value))
                {
                    dwi.m_XmlText.Value = CFileHelper.GetFilenameWithoutExtension(m_BautagebuchDoc.m_MFAuftrag.m_Filename);
                }
                var dai = item as CPDFMobilFormularItem_DateinameArbeitsDoku;
                if ((dai != null) && string.IsNullOrEmpty(dai.m_XmlText.Value))
                {
                    dai.m_XmlText.Value = CFileHelper.GetFilenameWithoutExtension(m_BautagebuchDoc.m_Filename);
                }
                var ki = item as CPDFMobilFormularItem_Kostenstelle;
                if ((ki != null) && string.IsNullOrEmpty(ki.m_XmlText.Value))
                {
                    // If no site entry matches the ID, the cost centre stays empty and is looked
                    // up again on the next open.
                    var bstItem = CSeriennummernHelper.Current.GetBaustellenItemZuID(m_BautagebuchDoc.m_MFAuftrag.m_Data.m_BstID.Value);
                    if (bstItem != null)
                        ki.m_XmlText.Value = bstItem.m_strItemKstStelle;
                }
                var vi = item as CPDFMobilFormularItem_Vorarbeiter;
                if ((vi != null) && string.IsNullOrEmpty(vi.m_XmlText.Value))
                {
                    vi.m_XmlText.Value = m_BautagebuchDoc.m_XmlVorarbeiter.GetName();
                }
            }
        }

        // ---------------------------------------------------
        protected override CTabHeaderCtrlItem AddTabs(List<CTabHeaderCtrlItem> Array)
        // ---------------------------------------------------
        {
            // The tabs depend on the platform: the PDF image tab appears only when the platform
            // supplies that interface, and the JPEG and web view tabs appear only when
            // m_UsingPDFJPeg is set.
            var PDF_ImagePages = CPlattformSpecific.Current.m_PDF.GetInterface_ImagePages();
            if (PDF_ImagePages != null)
                Array.Add(new CTabHeaderCtrlItem_ImagesRenderedFrom_ImagePages(PDF_ImagePages, "Formular PDF", "FormPDF", "mfaform.pdf", this));

            if (CPDFMobilFormularItemBase.m_UsingPDFJPeg)
            {
                Array.Add(new CTabHeaderCtrlItem_ImagesRenderedFrom_ImagePages(new CImagePagesFromPdfJpeg(), "Formular Jpeg", "FormPDFJpeg", "mfaform.iOS", this));
                var ShowPDF = CPlattformSpecific.Current.m_PDF.GetInterface_ShowPDF();
                if (ShowPDF != null)
                    Array.Add(new CTabHeaderCtrlItem_PDFFormular_WebView(ShowPDF, "FormPDF", "mfaform.pdf", this));
            }

            // Returns the list's first entry, which is the first tab added here when the list
            // arrived empty; with no entries at all, the indexer throws.
            return Array[0];
        }

        // ---------------------------------------------------
        public override string GetPageSubTitle()
        // ---------------------------------------------------
        {
            return m_Doc.m_Formular.m_XmlFName.Value;
        }

        // ---------------------------------------------------
        internal List<CPDFMobilFormularItem_Radiobutton> GetRadioButtonGroup(CPDFMobilFormularItem_Radiobutton rb)
        // ---------------------------------------------------
        {
            // Radio buttons form a group by equal field name, so the result includes rb itself.
            var lRet = new List<CPDFMobilFormularItem_Radiobutton>();

            var MyFieldName = rb.m_XmlFieldName.Value;
            foreach (var _item in m_Doc.m_FormularItemArray.m_List)
            {
                var item = _item as CPDFMobilFormularItem_Radiobutton;
                if (item != null)
                {
                    var curFieldName = item.m_XmlFieldName.Value;
                    if (MyFieldName.Equals(curFieldName))
                        lRet.Add(item);
                }
            }

            return lRet;
        }

        // ---------------------------------------------------
        public virtual SKColor GetColorRahmenEditItems()
        // ---------------------------------------------------
        {
            return CColors.m_MFBlau.ToSKColor();
        }

        // ---------------------------------------------------
        public virtual async Task<bool> OnPreChangeItem(CPDFMobilFormularItemBase item)
        // ---------------------------------------------------
        {
            // Every date item gets the current time before any change, even if the user then
            // declines.
            foreach (var _item in m_Doc.m_FormularItemArray.m_List)
            {
                var timeEdit = _item as CPDFMobilFormularItem_AusgefuelltAm;
                if (timeEdit != null)
                    timeEdit.m_XmlText.Value = T_Datum.Now.ToString();
            }

            // Signing a field leaves the other signatures in place.
            if (item is CPDFMobilFormularItem_Unterschrift)
                return true;

            m_Doc.m_FormularItemArray.GetCountUnterschriften(out var Gesamt, out var Unterschrieben);
            // The user is asked as soon as one signature field is signed; with none signed there
            // is nothing to clear.
            if ((Gesamt > 0) && (Unterschrieben > 0))
            {
                // Answering No returns false, so the change should be skipped, and all signatures
                // are kept.
                if (!await DisplayAlert("Achtung", "Unterschriften werden gelöscht und müssen erneut eingegeben werden!", "Ja", "Nein"))
                    return false;
            }
            // After consent, or when nothing is signed yet, any change to a non-signature item
            // empties every signature list.
            foreach (var _item in m_Doc.m_FormularItemArray.m_List)
            {
                var ui = _item as CPDFMobilFormularItem_Unterschrift;
                if ((ui != null) && (ui.m_Unterschrift.GetList().Count > 0))
                    ui.m_Unterschrift.GetList().Clear();
            }
            return true;
        }

        // ---------------------------------------------------
        internal void OnChanged(RenderedFrom_ImagePage Image)
        // ---------------------------------------------------
        {
            // Redraws the image and marks the page modified, so that OK leads to OnUpdateData.
            Image.InvalidateSurface();
            m_OkCancelHelper.SetModified(true);
            m_Doc.m_bWurdeEditiert = true;
        }

        // ---------------------------------------------------
        protected virtual async Task<CSuccessResult> OnUpdateData()
        // ---------------------------------------------------
        {
            // With no signature fields this is true and no question is asked; answering No returns
            // a failure with an empty message and leaves the original document unchanged.
            if (!m_Doc.m_FormularItemArray.m_bAllesUnterschrieben)
            {
                if (!await DisplayAlert("Achtung", "Unterschrift fehlt.\nTrotzdem fortsetzen?", "Ja", "Nein"))
                    return CSuccessResult.Fehler("");
            }

            // The original receives the edited array object itself, not a copy.
            m_OriginalDoc.m_FormularItemArray = m_Doc.m_FormularItemArray;
            m_OriginalDoc.m_bWurdeEditiert = m_Doc.m_bWurdeEditiert;

            return CSuccessResult.OK(null);
        }
    }
}
