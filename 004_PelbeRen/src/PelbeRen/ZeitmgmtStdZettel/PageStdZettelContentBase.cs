/*
 * Builds the read-only list of one time sheet's values as one action list. GetFrameContentList
 * first adds the fixed lines (time, break, hour type, site, workers), then the activity through a
 * virtual hook, and then the "davon" hours, the allowance and GPS only when they are set. Last, it
 * drops every line whose text is null or empty.
 */
using System.Collections.Generic;
using ObbeNex.Base;
using ObbeNex.DocView;
using PelbeRen.ZeitmgmtBase.Base;
using PelbeRen.ZeitmgmtBase.XMLElement;
using PelbeRen.ZeitmgmtStdZettel.XMLElement;

namespace PelbeRen.ZeitmgmtStdZettel
{
    /// <summary>Read-only page with the values of one time sheet, one titled line each (empty values are left out).</summary>
    public class PageStdZettelContentBase : CContentView
    {
        public XmlElementStdZettelItem m_Content;
        /// <summary>
        /// Another name for m_Content; it returns the same object.
        /// </summary>
        public XmlElementStdZettelItem m_ZeitItemBase => m_Content;

        public PageStdZettelContentBase(XmlElementStdZettelItem _Content)
        {
            m_Content = _Content;
        }

        public override string GetPageTitle() { return "Stundenzettel"; }

        protected CFrameContent_ActionListItem CreateValueInfo(string Titel, string Wert)
        {
            return new CFrameContent_ActionListItem(Titel, Wert);
        }

        /// <summary>
        /// Turns a number of hours into text through T_ZeitSpanne, which sets the format.
        /// </summary>
        static string Stunden(double Wert) { return new T_ZeitSpanne(Wert).ToString(); }

        /// <summary>The activity line(s).</summary>
        protected virtual void GetFrameContentList_TaetigkeitActions(List<CFrameContent_ActionListItem> Actions)
        {
            // A subclass can override this to add more activity lines or to change this one.
            Actions.Add(CreateValueInfo("Leistung", m_Content.GetTextZeile_Taetigkeit()));
        }

        protected override void GetFrameContentList(List<CFrameContent> content)
        {
            // The worker names are joined with "\n", one name per line; when both ID lists yield
            // no names, the text is empty and the final filter drops the line.
            var Actions = new List<CFrameContent_ActionListItem>
            {
                CreateValueInfo("Zeit", m_Content.m_TextZeile_ZeitUndDauer),
                CreateValueInfo("Pause", Stunden(m_Content.m_XmlPause.Value)),
                CreateValueInfo("Stundenart", m_Content.GetStundenArtText()),
                CreateValueInfo("Baustelle", m_Content.m_TextZeile_Baustelle),
                CreateValueInfo("Mitarbeiter", string.Join("\n", CSeriennummernHelper.Current.GetNutzerNamen(m_Content.m_XmlMitarbeiterIDArray.GetList(), m_Content.m_XmlAngestelltenIDArray.GetList()))),
            };
            // Called after the fixed lines, so the activity comes after the workers and before the
            // optional lines.
            GetFrameContentList_TaetigkeitActions(Actions);
            // Zero values are left out by this check, not by the final empty-text filter.
            if (m_Content.m_XmlRegie.Value != 0) Actions.Add(CreateValueInfo("davon Regie", Stunden(m_Content.m_XmlRegie.Value)));
            if (m_Content.m_XmlUeberstunden12.Value != 0) Actions.Add(CreateValueInfo("davon ÜbStd 12.5%", Stunden(m_Content.m_XmlUeberstunden12.Value)));
            if (m_Content.m_XmlUeberstunden25.Value != 0) Actions.Add(CreateValueInfo("davon ÜbStd 25%", Stunden(m_Content.m_XmlUeberstunden25.Value)));
            if (m_Content.m_XmlAusloesungIndex.Value != 0) Actions.Add(CreateValueInfo("Auslöse", XmlElementZeitItemBase.GetAusloeseText(m_Content.m_XmlAusloesungIndex.Value)));
            // Added only when the entry has a position; latitude and longitude are formatted by
            // CCommon.GetDoubleValue with 4 as its second argument and joined by " / ".
            if (m_Content.HasLocation()) Actions.Add(CreateValueInfo("GPS", CCommon.GetDoubleValue(m_Content.m_XmlLatitude.Value, 4) + " / " + CCommon.GetDoubleValue(m_Content.m_XmlLongitude.Value, 4)));
            // Keeps only items whose m_Text is not null or empty, so an empty time, site or
            // activity line does not appear.
            content.Add(new CFrameContent_ActionList(this, Actions.FindAll(a => !string.IsNullOrEmpty(a.m_Text))));
        }
    }
}
