/*
 * Builds the detail view for one call entry: an action list with time, number and participant
 * rows, followed by the reminder actions. The reminder note text is assembled from the same three
 * call fields. When a number exists, it becomes a phone row, and the participant row gets an
 * action that opens the customer document searching for that number.
 */
using PelbeRen.Anrufmonitor.XMLElement;
using SysaLin;
using ObbeNex.Base;
using ObbeNex.DocView;
using ObbeNex.Pages;
using ObbeNex.XMLHelper;
using System;
using System.Collections.Generic;
using System.Text;
using WebServerBase.Zugriffsrechte;

namespace PelbeRen.Anrufmonitor.Pages
{
    public class PageAnruflisteContent : CContentView, IErinnerungErstellen
    {
        private PageBaseWithProgress m_ParentContentPage;
        protected XmlElementAnrufItem m_Content;

        public PageAnruflisteContent(PageBaseWithProgress _Parent, XmlElementAnrufItem _Content)
        {
            m_ParentContentPage = _Parent;
            m_Content = _Content;
        }

        protected override void GetFrameContentList(List<CFrameContent> content)
        {
            List<CFrameContent_ActionListItem> Items = new List<CFrameContent_ActionListItem>();

            // Shows hours:minutes, then day.month and a two-digit year, all in one cell.
            Items.Add(new CFrameContent_ActionListItem("Uhrzeit", string.Format("{0:HH:mm dd.MM.yy}", m_Content.m_XmlTimestamp.Value)));

            // Stays null when the number is blank, so the participant row then has no action. On a
            // null delegate, += simply assigns the method.
            Action OnShowTeilnehmer = null;
            string Teilnehmer = m_Content.m_XmlTeilnehmer.Value;
            // A blank or whitespace-only participant is shown as "nicht vorhanden" rather than as
            // an empty cell.
            if (string.IsNullOrWhiteSpace(Teilnehmer))
                Teilnehmer = "nicht vorhanden";

            if (string.IsNullOrWhiteSpace(m_Content.m_XmlRufnummer.Value))
                Items.Add(new CFrameContent_ActionListItem("Rufnummer", "nicht vorhanden"));
            else
            {
                Items.Add(new CFrameContent_ActionListItem_Tel(m_ParentContentPage, "Rufnummer", m_Content.m_XmlRufnummer.Value));
                OnShowTeilnehmer += OnShowTeilnehmerImpl;
            }

            Items.Add(new CFrameContent_ActionListItem("Teilnehmer", Teilnehmer, OnShowTeilnehmer));
            content.Add(new CFrameContent_ActionList(this, Items));

            // Reminder actions are added to content after the action-list frame, using the same
            // text GetErinnerungErstellenDaten builds.
            GetErinnerungErstellenDaten().AddAktionen(this, content);
        }

        private void OnShowTeilnehmerImpl()
        {
			// The start search term is "tel:" followed by the raw number. For example, number
			// 0301234 gives "tel:0301234".
			CMobilStartButtonInfo_Kunden_MitSuche Info = new CMobilStartButtonInfo_Kunden_MitSuche("tel:" + m_Content.m_XmlRufnummer.Value);
			Info.OpenDocument(this);
		}

		public static string GetErinnerungErstellenText(XmlElementDataValueZeitstempel XmlTimestamp, XmlElementDataValueString XmlTeilnehmer, XmlElementDataValueString XmlRufnummer)
		{
			StringBuilder b = new StringBuilder();
			// The timestamp is used twice, once for the date part and once for the time part. Each
			// of the next two lines is added only when its value is not blank, each preceded by
			// "\n".
			b.AppendFormat("Gesprächsnotiz zu Anruf {0:dd.MM.yy} um {1:HH:mm}", XmlTimestamp.Value, XmlTimestamp.Value);
			string TeilnehmerName = XmlTeilnehmer.Value;
			if (!string.IsNullOrWhiteSpace(TeilnehmerName))
				b.AppendFormat("\n{0}", TeilnehmerName);
			if (!string.IsNullOrWhiteSpace(XmlRufnummer.Value))
				b.AppendFormat("\nRufnummer {0}", XmlRufnummer.Value);
			return b.ToString();
		}

		public CErinnerungErstellenDaten GetErinnerungErstellenDaten()
        {
			// A fresh reminder object is built on every call. It carries the note text from the
			// current call fields, with m_bShowZeitstempel switched off.
			return new CErinnerungErstellenDaten_Direkt(this) { m_bShowZeitstempel = false, m_Text = GetErinnerungErstellenText(m_Content.m_XmlTimestamp, m_Content.m_XmlTeilnehmer, m_Content.m_XmlRufnummer) };
		}
	}
}
