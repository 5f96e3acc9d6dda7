/*
 * Planner list row for one XmlElementBstPlaner item. GetText_H builds the text from the item's
 * time range and name, optionally adds its resources and staff, and adds the planner note when the
 * current access rights allow it. GetText uses the full form, and GetWidgetZeilenInfo uses the
 * short form without resources. Tapping runs Execute, which opens a site or mobile-order item in
 * PageBstPlanerContent and otherwise opens the repair document named by the item. Rows alternate
 * background colour by their relative index, and their text turns grey once their date has passed.
 */
using System;
using Xamarin.Forms;
using ObbeNex.Base;
using PelbeRen.BstPlaner.DocView;
using PelbeRen.BstPlaner.XMLElement;
using PelbeRen.BstPlaner.Pages;
using ObbeNex.Pages;
using System.Text;
using ObbeNex.XMLHelper;
using ObbeNex.Extentions;
using PelbeRen.Dokument.DocView;
using PelbeRen.Dokument.Base;
using ObbeNex.AcrIOReplacement;
using PlattformSpecific;
using WebServerBase.Zugriffsrechte;

namespace PelbeRen.BstPlaner.Base
{
    public class CBstPlanerListEntry : CBstPlanerListEntryBase
    {
        public XmlElementBstPlaner m_Data;
        CBstPlanerView m_BstPlanerView;
        CBstPlanerDoc m_BstPlanerDoc;
        /// <summary>
        /// Used only for striping: odd values get the second list colour, even values the first.
        /// </summary>
        int m_RelIndex;

        public CBstPlanerListEntry(CBstPlanerView _BstPlanerView, CBstPlanerDoc _BstPlanerDoc, XmlElementBstPlaner _Data, int _RelIndex)
        {
            m_Data = _Data;
            m_RelIndex = _RelIndex;
            m_BstPlanerView = _BstPlanerView;
            m_BstPlanerDoc = _BstPlanerDoc;
        }

        protected StringBuilder GetText_H(bool bMitResourcen)
        {
            // Placeholder rows for days without planning show only this text, and Execute ignores
            // them.
            if (m_Data.bTempMarkierungIstKeinePlanungItem)
                return new StringBuilder("Keine Planung");

            StringBuilder s = new StringBuilder();

            s.Append(m_Data.GetZeitbereichAlsText());
            s.Append(" ");

            s.Append(m_Data.GetNameRepOderBst());



            if (bMitResourcen)
            {
                s.AppendText(m_Data.GetResourcenAlsText(), "\n");
                s.AppendText(m_Data.GetPersonalAlsText(), "\n");
            }

            if (CZugangsrecht.Current.ZugangsInformation_BstPlaner.m_HabeAnzeigePlanerNotiz)
            {
                // Windows line breaks in the note are reduced to \n so they match the separator
                // used between the other parts.
                var s2 = m_Data.m_XmlPlanerNotiz.Value.Replace("\r\n", "\n");

                if (string.IsNullOrEmpty(s2) == false)
                    s.AppendText("Planernotiz: " + s2, "\n");
            }

            return s;
        }

        protected override string GetText()
        {
            return GetText_H(true).ToString();
        }

        public string GetWidgetZeilenInfo()
        {
            return GetText_H(false).ToString();
        }

        public override async void Execute(PageBaseWithProgress page)
        {
            if (m_Data.bTempMarkierungIstKeinePlanungItem)
                return;

            if (m_Data.IstBaustelle() || m_Data.m_IstMobilerAuftrag)
            {
                var NewPage = new PageBstPlanerContent(m_BstPlanerView, m_BstPlanerDoc, m_Data);
                await page.StartNewPage(NewPage, true);
                return;
            }

            var RepDocDoc = CDocumentTyp_REP.This.CreateRepDoc();
            // The repair file name is the item's m_XmlReparatur value plus the repair document's
            // project extension; a missing file only raises an alert.
            var RepDocFile = RepDocDoc.GetFile(m_Data.m_XmlReparatur.Value + "." + RepDocDoc.GetProjektFilesExtension());

            if (RepDocFile.Exists == false)
            {
                await m_BstPlanerView.DisplayAlert("Achtung", "Dieser Reparaturzettel exisitiert nicht", "OK");
                return;
            }


            await RepDocDoc.OpenDocument(m_BstPlanerView, RepDocFile);
        }


        protected override T_Datum GetDatum()
        {
            return m_Data.m_XmlDatum.Value;
        }

        protected override Color GetTextColor()
        {
            if (LiegtInVergangenheit() == false)
                return CColors.m_ColorForeground;
            return Color.Gray;
        }
        protected override Color GetBkColor()
        {
            if ((m_RelIndex % 2) != 0)
                return CColors.m_ListViewItemColor2;
            return CColors.m_ListViewItemColor1;
        }
    }
}
