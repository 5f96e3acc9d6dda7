/*
 * Shows the forms that must be filled in before the work documentation starts, and gates the start
 * of a new Bautagebuch on them. The constructor copies each given document into a fresh one with
 * cleared edited and opened flags. AddContent lists these copies, and a tap opens each one in its
 * own fill-in page; the OK path through PageOkCancelHelper calls OnUpdateData. That method checks
 * that every form was edited and signed and asks before continuing otherwise. It only sets a flag,
 * and the new Bautagebuch is started in OnPostPoppedFromNavigation once the page has been popped.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.Pages;
using SkiaSharp;
using LibAuftrag.XMLElement;
using ObbeNex.DocView;
using PelbeRen.ZeitmgmtBase.XMLElement;

namespace LibAuftrag.MobilFormular
{
    //===================================================
    internal class PageFormulareAusfuellen : ObbeNex.DocView.CBaseView, IPageFormulareAusfuellen
    //===================================================
    {
        internal DocView.CMFAuftragView m_MFAuftragView;
        internal DocView.CBautagebuchDoc m_Bautagebuch;
        internal List<CPDFMobilFormularDoc> m_AuszufuellendeFormulare;
        internal PageOkCancelHelper m_OkCancelHelper;
        /// <summary>
        /// Set only by a successful OnUpdateData; read after the page is popped to decide whether
        /// the new Bautagebuch is started.
        /// </summary>
        private bool m_bCanStartBautagebuchLater;

        // =============================================================
        public PageFormulareAusfuellen(DocView.CBautagebuchDoc _Bautagebuch, DocView.CMFAuftragView _MFAuftragView, List<CPDFMobilFormularDoc> _AuszufuellendeFormulare)
        // =============================================================
        {
            m_Bautagebuch = _Bautagebuch;
            m_MFAuftragView = _MFAuftragView;
            m_AuszufuellendeFormulare = new List<CPDFMobilFormularDoc>();
            foreach (var doc in _AuszufuellendeFormulare)
            {
                // Each copy keeps the given document's m_Formular but gets its own item array
                // filled via CopyFrom. Both flags are cleared, so every form counts as neither
                // opened nor edited when the page starts.
                var newdoc = new CPDFMobilFormularDoc(doc.m_Formular);
                newdoc.m_FormularItemArray.CopyFrom(doc.m_FormularItemArray);

                m_AuszufuellendeFormulare.Add(newdoc);
                newdoc.m_bWurdeEditiert = false;
                newdoc.m_bWurdeGeoeffnet = false;
            }

            // OnUpdateData is virtual, so this delegate runs an override if a subclass provides
            // one.
            m_OkCancelHelper = new PageOkCancelHelper(this, OnUpdateData);
        }

        // ---------------------------------------------------
        protected override void AddContent(bool bIsHoriz, StackLayout MainParent)
        // ---------------------------------------------------
        {
            StackLayout sl_Form = new StackLayout() { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Vertical };
            ScrollView scrollFormulare = new ScrollView() { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Orientation = ScrollOrientation.Vertical, Content = sl_Form }; // "sl_mid" Is FillAndExpand > causes " ScrollView("vertikal")" - trouble
            MainParent.Children.Add(scrollFormulare);

            sl_Form.Children.Add(CCommon.CreateLabel("Vor dem Start der Arbeitsdokumentation müssen noch Formulare ausgefüllt werden!"));
            var bAlleGeoeffnet = true;
            foreach (var Doc in m_AuszufuellendeFormulare)
            {
                sl_Form.Children.Add(new ObbeNex.Pages.CHorizontalLine());

                // The extension-stripping helper is applied twice to the stored file name before
                // it is shown.
                var lbl = CCommon.CreateTextLabel(CFileHelper.GetFilenameWithoutExtension(CFileHelper.GetFilenameWithoutExtension(Doc.m_Formular.m_XmlFName.Value)));
                lbl.VerticalOptions = LayoutOptions.CenterAndExpand;
                lbl.LineBreakMode = LineBreakMode.WordWrap;
                // Green marks a form that was edited and whose items are all signed; any other
                // form keeps the normal foreground color.
                var bAusgefuellt = Doc.m_bWurdeEditiert && Doc.m_FormularItemArray.m_bAllesUnterschrieben;
                lbl.TextColor = bAusgefuellt ? CColors.m_GetGreenColor : CColors.m_ColorForeground;
                Image imgEdit = new Image { BackgroundColor = CColors.m_MFBlau, WidthRequest = CCommon.DefaultIconSize, HeightRequest = CCommon.DefaultIconSize, Aspect = Aspect.AspectFit, Source = ObbeNex.ValueConverter.GetImageSourceFromName.Current.GetImageSource("ic_edit.png") };
                var sl_H = new StackLayout() { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.Transparent, Spacing = 20 };
                sl_H.Children.Add(imgEdit);
                sl_H.Children.Add(lbl);
                // The lambda captures this iteration's Doc, so each row opens its own form.
                CCommon.AddTapGesture(sl_H, () => { OnEditFormular(Doc); });
                sl_Form.Children.Add(sl_H);

                if (!Doc.m_bWurdeGeoeffnet)
                    bAlleGeoeffnet = false;
            }
            sl_Form.Children.Add(new CHorizontalLine());

            // When every listed form has been opened, the OK/Cancel helper is marked modified.
            // With an empty list this holds from the start.
            if (bAlleGeoeffnet)
            {
                m_OkCancelHelper.SetModified(true);
            }
        }

        // ---------------------------------------------------
        protected virtual async Task<CSuccessResult> OnUpdateData()
        // ---------------------------------------------------
        {
            bool bAlleBearbeitet = true;
            bool bAlleUnterschrieben = true;
            foreach (var Doc in m_AuszufuellendeFormulare)
            {
                if (!Doc.m_bWurdeEditiert)
                    bAlleBearbeitet = false;
                if (!Doc.m_FormularItemArray.m_bAllesUnterschrieben)
                    bAlleUnterschrieben = false;
            }

            // If both checks fail, the text about missing signatures is the one shown. Choosing
            // Abbrechen returns an error result with empty text and leaves the start flag unset.
            // With no forms at all both flags stay true and no question is asked.
            if (!bAlleBearbeitet || !bAlleUnterschrieben)
            {
                var text = (!bAlleUnterschrieben) ? "Es wurden nicht alle Formulare unterschrieben." : "Sie haben nicht alle erforderlichen Formulare ausgefüllt.";
                if (!await DisplayAlert("Hinweis", text + "\nWirklich fortsetzen?", "Ja", "Abbrechen"))
                    return CSuccessResult.Fehler("");
            }

            // Start Bautagebuch OnPoppedFromNavigation
            m_bCanStartBautagebuchLater = true;
            return CSuccessResult.OK(null);
        }

        // ---------------------------------------------------
        protected override void OnPostPoppedFromNavigation()
        // ---------------------------------------------------
        {
            base.OnPostPoppedFromNavigation();
            if (m_bCanStartBautagebuchLater)
            {
                // Runs only after the page has left navigation, so the view starts the new
                // Bautagebuch once this page is gone.
                m_MFAuftragView.OnNeuesBautagebuch(this);
            }
        }

        // ---------------------------------------------------
        private void OnEditFormular(CPDFMobilFormularDoc Doc)
        // ---------------------------------------------------
        {
            // Passes this page's own copy of the document, the same object that OnUpdateData and
            // AddContent later check.
            StartNewPage(new PageFormularAusfuellen(m_Bautagebuch, Doc, this), true);
        }

        #region IPageFormulareAusfuellen
        // ---------------------------------------------------
        public XmlElementBstAnschrift GetAdresse(T_MobilFormular_AdresseTyp Typ)
        // ---------------------------------------------------
        {
            // Answers address requests with the order held by m_MFAuftragView.
            return m_MFAuftragView.m_MFAuftrag.GetAdresse(Typ);
        }
        #endregion IPageFormulareAusfuellen
    }
}
