using System;
using System.Collections.Generic;
using ObbeNex.DocView;
using ObbeNex.Pages;

namespace SysaLin
{
	/// <summary>
	/// A page that offers to create a reminder (appointment note or iMail) about what it shows.
	/// </summary>
	public interface IErinnerungErstellen
	{
		CErinnerungErstellenDaten GetErinnerungErstellenDaten();
	}

	/// <summary>
	/// What a reminder is about: its text and the documents it refers to. The subclass decides how
	/// an appointment note or an iMail is created and whether the user may do so; only allowed
	/// actions are offered.
	/// </summary>
	public abstract class CErinnerungErstellenDaten
	{
		public string m_Text = "";
		public bool m_bShowZeitstempel = true;
		public List<string> m_Dokumente = new List<string>();
		public DateTime m_Zeitstempel = DateTime.Now;

		protected abstract bool HabeZugriffTermin();
		protected abstract bool HabeZugriffInterneMail();
		protected abstract bool HabeZugriffInterneMailDocChat();
		public abstract void OnNeuerTermin();
		public abstract void OnInterneMail();
		public abstract void OnInterneMailDocChat();

		/// <summary>
		/// The reminder text, led by the creation time when m_bShowZeitstempel is set.
		/// </summary>
		public string GetText()
		{
			if (!m_bShowZeitstempel)
				return m_Text;
			return string.Format("{0:dd.MM.yy HH:mm} {1}", m_Zeitstempel, m_Text);
		}

		/// <summary>
		/// A frame "Erinnerung" with one row per allowed action; nothing when none is allowed.
		/// </summary>
		public void AddAktionen(PageBaseWithProgress Parent, List<CFrameContent> content)
		{
			var Items = new List<CFrameContent_ActionListItem>();
			if (HabeZugriffTermin())
				Items.Add(new CFrameContent_ActionListItem("", "Terminnotiz erstellen", OnNeuerTermin));
			if (HabeZugriffInterneMail())
				Items.Add(new CFrameContent_ActionListItem("", "iMail erstellen", OnInterneMail));
			if (HabeZugriffInterneMailDocChat())
				Items.Add(new CFrameContent_ActionListItem("", "iMail-Chat zum Dokument", OnInterneMailDocChat));
			if (Items.Count > 0)
				content.Add(new CFrameContent_ActionList(Parent, Items, "Erinnerung"));
		}

		/// <summary>
		/// The same allowed actions as menu entries of Page.
		/// </summary>
		public void AddMenueEintraege(PageBaseWithProgress Page)
		{
			if (HabeZugriffTermin())
				Page.AddMenuButton("Terminnotiz erstellen", OnNeuerTermin);
			if (HabeZugriffInterneMail())
				Page.AddMenuButton("iMail erstellen", OnInterneMail);
			if (HabeZugriffInterneMailDocChat())
				Page.AddMenuButton("iMail-Chat zum Dokument", OnInterneMailDocChat);
		}
	}

	/// <summary>
	/// Creates the reminder inside this app: a new appointment with the text, or a new iMail
	/// prefilled with the text and the documents; the document chat lists the iMails of the first
	/// document.
	/// </summary>
	public class CErinnerungErstellenDaten_Direkt : CErinnerungErstellenDaten
	{
		private PageBaseWithProgress m_Parent;

		public CErinnerungErstellenDaten_Direkt(PageBaseWithProgress _Parent)
		{
			m_Parent = _Parent;
		}

		protected override bool HabeZugriffTermin()
		{
			var Termine = WebServerBase.Zugriffsrechte.CZugangsrecht.Current.ZugangsInformation_Termine;
			return Termine.m_MainZugang && Termine.m_HabeNeuanlageZugang;
		}

		protected override bool HabeZugriffInterneMail()
		{
			return CMobilStartButtonInfo_InterneMail.Current.HabeZugangsrecht();
		}

		protected override bool HabeZugriffInterneMailDocChat()
		{
			return HabeZugriffInterneMail() && m_Dokumente.Count > 0;
		}

		public override async void OnNeuerTermin()
		{
			await m_Parent.StartNewPage(new PelbeRen.Termine.DocView.CTerminView_CreateNewTermin(new PelbeRen.Termine.DocView.CTerminDoc(null)) { m_Anlass = GetText() }, true);
		}

		public override async void OnInterneMail()
		{
			var Daten = new PelbeRen.InterneMail.Base.CReceivedDataForNewInterneMail { m_Text = GetText() };
			Daten.m_Dokumente.AddRange(m_Dokumente);
			await m_Parent.StartNewPage(new PelbeRen.InterneMail.DocView.CInterneMailView_Neu(new PelbeRen.InterneMail.DocView.CInterneMailDoc(), Daten), true);
		}

		public override async void OnInterneMailDocChat()
		{
			await m_Parent.StartNewPage(new PelbeRen.InterneMail.DocView.CInterneMailView(new PelbeRen.InterneMail.DocView.CInterneMailDoc()) { m_ChatDocName = m_Dokumente[0] }, true);
		}
	}
}
