/*
 * Builds one content block for each telephone entry of the document. The filled phone fields and
 * the e-mail address of an entry become tap actions grouped under the entry's name. An entry with
 * none of them filled is shown as plain text with just the name.
 */
using LibAuftrag.Base;
using LibAuftrag.DocView;
using LibAuftrag.XMLElement;
using ObbeNex.DocView;
using ObbeNex.Pages;
using ObbeNex.ValueConverter;
using System.Collections.Generic;

namespace LibAuftrag.Pages
{
	class PageTelefonnummern : CView
	{
		CMFAuftragDoc m_MFAuftrag;

		public PageTelefonnummern(CMFAuftragDoc _Doc) : base(_Doc)
		{
			m_MFAuftrag = _Doc;
		}

		void AddTel(string Bez, string Value, List<CFrameContent_ActionListItem> Actions)
		{
			// Null or empty numbers are skipped, so blank fields never produce a dead action.
			if (!string.IsNullOrEmpty(Value))
				Actions.Add(new CFrameContent_ActionListItem_Tel(this, Bez, Value));
		}
		void AddMail(string Bez, string Value, List<CFrameContent_ActionListItem> Actions)
		{
			if (!string.IsNullOrEmpty(Value))
				Actions.Add(new CFrameContent_ActionListItem_EMail(Bez, Value));
		}


		protected override void GetFrameContentList(List<CFrameContent> content)
		{
			foreach (XmlElementTelefonnummer TelNr in this.m_MFAuftrag.m_Data.m_TelNrArray.GetList())
			{
				List<CFrameContent_ActionListItem> Actions = new List<CFrameContent_ActionListItem>();

				AddTel("Tel 1", TelNr.m_XmlTel1.Value, Actions);
				AddTel("Tel 2", TelNr.m_XmlTel2.Value, Actions);
				AddTel("Mobil", TelNr.m_XmlTelMobil.Value, Actions);

				AddTel("Private", TelNr.m_XmlTelPrivat.Value, Actions);
				AddTel("Sonstiges", TelNr.m_XmlTelSonstiges.Value, Actions);

				AddMail("eMail", TelNr.m_XmlEMail.Value, Actions);

				// For example, an entry with only an e-mail gives a one-action list; an entry with
				// all six fields empty falls through to the plain name row.
				if (Actions.Count > 0)
					content.Add(new CFrameContent_ActionList(this, Actions, TelNr.m_NameMitFunktion, null));
				else
					content.Add(new CFrameContent_SimpleText(this, "", TelNr.m_NameMitFunktion));
			}
		}
	}
}
