/*
 * Summarizes one Leistung across all Btb documents of an order.
 * CGebuchteZeitenMengenUndMaterialHelper gathers booked material, machines, hours and quantities
 * from each document. PageLeistung.AddContent turns these into a multi-line coloured text,
 * followed by buttons for the booked lists and the requirement pages. The static helpers start
 * booking views for time, material or machines and format quantity lines, and they are internal so
 * other pages can reuse them. m_bMitZeitbedarf decides whether the target time and the time share
 * of the booked quantity appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibAuftrag.DocView;
using LibAuftrag.XMLElement;
using ObbeNex.DocView;
using ObbeNex.Pages;
using Xamarin.Forms;
using LibAuftrag.Base;
using ObbeNex.Base;

namespace LibAuftrag.Pages
{
    class CGebuchteZeitenMengenUndMaterialHelper
    {
        internal List<CGebuchtesMaterial> GebuchtesMaterial = new List<CGebuchtesMaterial>();
        internal List<CGebuchteMaschine> GebuchteMaschinen = new List<CGebuchteMaschine>();
        internal double m_SummeGebuchteStundenOhnePause = 0;
        internal double m_SummeGebuchteMengen = 0;

        /// <summary>
        /// The lists are passed into each document to be appended to, and the sums add up per
        /// document. An empty document list yields empty lists and zero sums.
        /// </summary>
        internal CGebuchteZeitenMengenUndMaterialHelper(XmlElementSingleLeistung Leistung, List<CBautagebuchDoc> Bautagebuecher)
        {
            foreach (CBautagebuchDoc pBtb in Bautagebuecher)
            {
                pBtb.GetGebuchtesMaterial(Leistung, GebuchtesMaterial);
                pBtb.GetGebuchteMaschine(Leistung, GebuchteMaschinen);
                m_SummeGebuchteStundenOhnePause += pBtb.GetSummeGebuchteStundenOhnePause(Leistung);
                m_SummeGebuchteMengen += pBtb.GetSummeGebuchteMengen(Leistung);
            }
        }
    }

    class PageLeistung : CView
    {
        private XmlElementSingleLeistung m_Item;
        private CBautagebuchView m_BtbView;
        private List<CBautagebuchDoc> m_AlleBautagebuecherZuAuftrag;
        private bool m_bMitZeitbedarf = true;
        public PageLeistung(PageBaseWithProgress _Parent, CBautagebuchView _BtbView, List<CBautagebuchDoc> _AlleBautagebuecherZuAuftrag, XmlElementSingleLeistung _Item, bool _bMitZeitbedarf) : base(new ObbeNex.DocView.CEmptyDocument())
        {
            m_Item = _Item;
            m_BtbView = _BtbView;
            m_AlleBautagebuecherZuAuftrag = _AlleBautagebuecherZuAuftrag;
            m_bMitZeitbedarf = _bMitZeitbedarf;
        }

        protected override void GetFrameContentList(List<CFrameContent> content)
        {
        }

        static void AddFormattedTextLine(FormattedString strFormattedText, String Text)
        {
            AddFormattedTextLine(strFormattedText, Text, CColors.m_ColorForeground);
        }

        static void AddFormattedTextLine(FormattedString strFormattedText, String TextLine, Color clrText)
        {
            // The newline span is only inserted between lines, so the text never starts with a
            // blank line.
            if (strFormattedText.Spans.Count > 0)
            {
                strFormattedText.Spans.Add(new Span()
                {
                    Text = "\n",
                    TextColor = clrText,
                });
            }
            strFormattedText.Spans.Add(new Span()
            {
                Text = TextLine,
                TextColor = clrText,
            });
        }

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            PageWithStartButtonsStacklayoutHelper StartButtonsHelper = new PageWithStartButtonsStacklayoutHelper(Parent);
            // Built anew on every AddContent call, so the shown values reflect the documents at
            // that moment.
            CGebuchteZeitenMengenUndMaterialHelper Helper = new CGebuchteZeitenMengenUndMaterialHelper(m_Item, m_AlleBautagebuecherZuAuftrag);

            FormattedString strFormattedText = new FormattedString();
            if (m_bMitZeitbedarf)
            {
                // The target line appears only when time requirements are shown.
                AddFormattedTextLine(strFormattedText, "Soll: " + m_Item.GetMengeUndZeitAsString());
            }
            AddGebuchteZeitenMengenUndMaterial(strFormattedText, Helper, m_Item, m_bMitZeitbedarf);
            // Empty booking lists produce a note in the text, while non-empty ones get a button
            // further down.
            if (Helper.GebuchtesMaterial.Count == 0)
            {
                AddFormattedTextLine(strFormattedText, "bisher kein Material gebucht");
            }
            if (Helper.GebuchteMaschinen.Count == 0)
            {
                AddFormattedTextLine(strFormattedText, "bisher keine Maschinen gebucht");
            }
            // The summary label is added before any buttons, so it sits above them.
            AddStartTextNormal(StartButtonsHelper, strFormattedText);

            if (Helper.GebuchtesMaterial.Count > 0)
            {
                // The caption shows the number of booked entries. The lambda captures this Helper,
                // so the page it opens shows the list as gathered during this AddContent call.
                StartButtonsHelper.AddFlatStartButton(String.Format("Materialbuchung: {0}", Helper.GebuchtesMaterial.Count), () =>
                {
                    this.OnZeigeMaterialbuchung(Helper.GebuchtesMaterial);
                }, CAuftragImageSourceFromName.m_ImgSrc_Materialbedarf_Blue);
            }
            if (m_Item.HabeMaterial())
            {
                StartButtonsHelper.AddFlatStartButton("Materialbedarf", () =>
                {
                    this.m_Item.OnZeigeMaterialbedarf(this);
                }, CAuftragImageSourceFromName.m_ImgSrc_Materialbedarf_Blue);
            }
            if (Helper.GebuchteMaschinen.Count > 0)
            {
                StartButtonsHelper.AddFlatStartButton(String.Format("Maschinenbuchung: {0}", Helper.GebuchteMaschinen.Count), () =>
                {
                    this.OnZeigeMaschinenbuchung(Helper.GebuchteMaschinen);
                }, CAuftragImageSourceFromName.m_ImgSrc_Maschinenbedarf_Blue);
            }
            if (m_Item.HabeMaschinen())
            {
                StartButtonsHelper.AddFlatStartButton("Maschinenbedarf", () =>
                {
                    this.m_Item.OnZeigeMaschinenbedarf(this);
                }, CAuftragImageSourceFromName.m_ImgSrc_Maschinenbedarf_Blue);
            }
            if (m_Item.HabeFremd())
            {
                StartButtonsHelper.AddFlatStartButton("Fremdleisterbedarf", () =>
                {
                    this.m_Item.OnZeigeFremdleisterbedarf(this);
                }, CAuftragImageSourceFromName.m_ImgSrc_Fremdleisterbedarf_Blue);
            }
            // The item's KText is added directly to Parent after all buttons, as the last element.
            Parent.Children.Add(CCommon.CreateTextLabel(m_Item.m_XmlPosten.m_XmlKText.Value));
        }

        void OnZeigeMaterialbuchung(List<CGebuchtesMaterial> GebuchtesMaterial)
        {
            StartNewPage(new PageMaterialGebucht(GebuchtesMaterial), true);
        }

        void OnZeigeMaschinenbuchung(List<CGebuchteMaschine> GebuchteMaschinen)
        {
            StartNewPage(new PageMaschinenGebucht(GebuchteMaschinen), true);
        }

        static internal void BucheZeitAufLeistung(PageBaseWithProgress Parent, CBautagebuchDoc Bautagebuch, XmlElementSingleLeistung Leistung)
        {
            // A time booking goes through a newly created StdZettel document built on the given
            // Bautagebuch, not through the Bautagebuch itself.
            CBautagebuchStdZettelDoc_CreateNew newDoc = new CBautagebuchStdZettelDoc_CreateNew(Bautagebuch);
            CBautagebuchStdZettelView_CreateNew BucheLeistungView = new CBautagebuchStdZettelView_CreateNew(newDoc, Leistung);
            Parent.StartNewPage(BucheLeistungView, true);
        }

        static internal void BucheMaterialAufLeistung(PageBaseWithProgress Parent, CBautagebuchDoc Bautagebuch, XmlElementSingleLeistung Leistung)
        {
            CBucheMaterialAufLeistungView pView = new CBucheMaterialAufLeistungView(Parent, Leistung, Bautagebuch, true);
            Parent.StartNewPage(pView, true);
        }

        static internal void BucheMaschineAufLeistung(PageBaseWithProgress Parent, CBautagebuchDoc Bautagebuch, XmlElementSingleLeistung Leistung)
        {
            // Passing true makes CBucheMaschinenAufLeistungView reopen itself after each
            // successful save.
            CBucheMaschinenAufLeistungView pView = new CBucheMaschinenAufLeistungView(Parent, Leistung, Bautagebuch, true);
            Parent.StartNewPage(pView, true);
        }

        internal static Label AddStartTextNormal(PageWithStartButtonsStacklayoutHelper StartButtonsHelper, FormattedString Text)
        {
            Label pLabel = StartButtonsHelper.AddStartTextNormal(Text);
            // Clears only the top and bottom margins and keeps the left and right ones set by the
            // helper.
            pLabel.Margin = new Thickness(pLabel.Margin.Left, 0, pLabel.Margin.Right, 0);
            return pLabel;
        }

        internal static void AddMenge(FormattedString strFormattedText, String Title, double Gebucht, double Soll, String Einheit)
        {
            // Booked above target turns the line red. For example, 12.5 against 10 gives "gebuchte
            // Zeit: 12.50 / 10.00 h" in red, while equal values stay in the normal colour.
            Color clrText = (Gebucht > Soll) ? Color.Red : CColors.m_ColorForeground;
            AddFormattedTextLine(strFormattedText, String.Format("{0}: {1:0.00} / {2:0.00} {3}", Title, Gebucht, Soll, Einheit), clrText);
        }
        internal static void AddMenge(FormattedString strFormattedText, String Title, double Gebucht, String Einheit)
        {
            AddFormattedTextLine(strFormattedText, String.Format("{0}: {1:0.00} {2}", Title, Gebucht, Einheit));
        }

        internal static void AddGebuchteZeitenMengenUndMaterial(FormattedString strFormattedText, CGebuchteZeitenMengenUndMaterialHelper Helper, XmlElementSingleLeistung Leistung, bool bMitZeitbedarf)
        {
            double SummeGebuchteStundenOhnePause = Helper.m_SummeGebuchteStundenOhnePause;

            string CaptionGebuchteZeit = "gebuchte Zeit";
            // With time requirements the time line always shows, together with its target. Without
            // them it shows only when more than 0.001 h, positive or negative, was booked.
            if (bMitZeitbedarf)
            {
                AddMenge(strFormattedText, CaptionGebuchteZeit, SummeGebuchteStundenOhnePause, Leistung.m_XmlZeitInStunden.Value, "h");
            }
            else if (Math.Abs(SummeGebuchteStundenOhnePause) > 0.001)
            {
                AddMenge(strFormattedText, CaptionGebuchteZeit, SummeGebuchteStundenOhnePause, "h");
            }

            double SummeGebuchteMengen = Helper.m_SummeGebuchteMengen;
            // The quantity line is always added, even when nothing has been booked.
            AddMenge(strFormattedText, "Menge", SummeGebuchteMengen, Leistung.m_XmlSollMenge.Value, Leistung.m_XmlPosten.m_XmlMass.Value);

            // prozential verteilen
            if (bMitZeitbedarf)
            {
                // All three values must exceed 0.001, which keeps the target quantity from being a
                // zero divisor and skips the line when there is nothing to convert.
                if (SummeGebuchteMengen > 0.001 && Leistung.m_XmlSollMenge.Value > 0.001 && Leistung.m_XmlZeitInStunden.Value > 0.001)
                {
                    // Converts the booked quantity into its proportional share of the target
                    // hours. For example, 50 booked of a target of 200 with 8 h gives 50*8/200 =
                    // 2, shown as "entspricht: 2.00 / 8.00 h".
                    double GebuchteMengenMitZeit = (SummeGebuchteMengen * Leistung.m_XmlZeitInStunden.Value) / Leistung.m_XmlSollMenge.Value;
                    AddMenge(strFormattedText, "entspricht", GebuchteMengenMitZeit, Leistung.m_XmlZeitInStunden.Value, "h");
                }
            }
        }

    }
}
