/*
 * Shows one planner job as a single action list. GetFrameContentList builds labelled rows from the
 * getters of the job's XmlElementBstPlaner, and the page subtitle is the job's name. The date and
 * name rows are always added. The other rows appear only when their text is not blank, and the
 * planner note also needs the current access right.
 */
using System.Collections.Generic;
using System.Text;
using ObbeNex.Base;
using ObbeNex.DocView;
using ObbeNex.Extentions;
using PelbeRen.BstPlaner.DocView;
using PelbeRen.BstPlaner.XMLElement;
using WebServerBase.Zugriffsrechte;

namespace PelbeRen.BstPlaner.Pages
{
    /// <summary>
    /// Details of one planned site or mobile-order job: date and time, name, staff with the foreman,
    /// other resources and (with the right to see it) the planner note.
    /// </summary>
    public class PageBstPlanerContent : CContentView
    {
        CBstPlanerView m_BstPlanerView;
        CBstPlanerDoc m_BstPlanerDoc;
        XmlElementBstPlaner m_Content;

        public PageBstPlanerContent(CBstPlanerView _BstPlanerView, CBstPlanerDoc _BstPlanerDoc, XmlElementBstPlaner _Content)
        {
            m_BstPlanerView = _BstPlanerView;
            m_BstPlanerDoc = _BstPlanerDoc;
            m_Content = _Content;
        }

        public override string GetPageSubTitle()
        {
            return m_Content.GetNameRepOderBst();
        }

        protected override void GetFrameContentList(List<CFrameContent> content)
        {
            var Datum = new StringBuilder(m_Content.m_XmlDatum.Value.ToString()).AppendText(m_Content.GetZeitbereichAlsText(), " ");

            var Items = new List<CFrameContent_ActionListItem>();
            Items.Add(new CFrameContent_ActionListItem("Datum", Datum.ToString()));
            // A repair is not a mobile order, so it is also labelled "Baustelle"; its name then
            // reads "Rep. " plus the repair number.
            Items.Add(new CFrameContent_ActionListItem(m_Content.m_IstMobilerAuftrag ? "Auftrag" : "Baustelle", m_Content.GetNameRepOderBst()));
            AddItem(Items, "Personal", m_Content.GetPersonalAlsText());
            AddItem(Items, "Vorarbeiter", m_Content.GetNameVorarbeiter());
            AddItem(Items, "Resourcen", m_Content.GetResourcenAlsText());
            if (CZugangsrecht.Current.ZugangsInformation_BstPlaner.m_HabeAnzeigePlanerNotiz)
                AddItem(Items, "Planernotiz", m_Content.m_XmlPlanerNotiz.Value.Replace("\r\n", "\n"));
            content.Add(new CFrameContent_ActionList(this, Items));
        }

        /// <summary>
        /// Drops rows whose text is null, empty or whitespace. For example, a job without a foreman
        /// gets no "Vorarbeiter" row, because GetNameVorarbeiter returns "".
        /// </summary>
        static void AddItem(List<CFrameContent_ActionListItem> Items, string Titel, string Text)
        {
            if (!string.IsNullOrWhiteSpace(Text))
                Items.Add(new CFrameContent_ActionListItem(Titel, Text));
        }
    }
}
