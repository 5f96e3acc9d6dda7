/*
 * One call entry stored as XML element "AI" with number, participant and timestamp children. It
 * also supplies the text and search behaviour used by lists and widgets. The three value fields
 * are registered as children on every load or save, and the timestamp is exposed to the
 * timestamp-aware base class. Display text has two lines: time plus participant, then number, with
 * empty values shown as "Unbekannt".
 */
using ObbeNex.Base;
using ObbeNex.Widgets;
using ObbeNex.XMLHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace PelbeRen.Anrufmonitor.XMLElement
{
	public class XmlElementAnrufItem : XmlElementStammdatenMitZeitstempel, IItemMitWidgetView
	{
		public static readonly string XMLName_Monitors = "AnrListe";
		public static readonly string XMLName_MonitorItem = "AI";
		public static readonly string XMLName_MonitorItem_Rufnummer = "RN";
		public static readonly string XMLName_MonitorItem_Teilnehmer = "TM";
		public static readonly string XMLName_MonitorItem_Timestamp = "T";

		public XmlElementDataValueString m_XmlRufnummer = new XmlElementDataValueString(XMLName_MonitorItem_Rufnummer);
		public XmlElementDataValueString m_XmlTeilnehmer = new XmlElementDataValueString(XMLName_MonitorItem_Teilnehmer);
		public XmlElementDataValueZeitstempel m_XmlTimestamp = new XmlElementDataValueZeitstempel(XMLName_MonitorItem_Timestamp);

		public XmlElementAnrufItem() : base(XMLName_MonitorItem)
		{
		}

		public override int Compare(ICompareItem _rhs)
		{
			// Every pair of entries compares as equal here.
			return 0;
		}

		public override string GetName()
		{
			StringBuilder b = new StringBuilder();
			// Joins timestamp text, number and participant with newlines. Empty values stay empty
			// here, unlike in the Zeile texts.
			b.Append(m_XmlTimestamp.GetZeitstempelAlsText());
			b.Append("\n");
			b.Append(m_XmlRufnummer.Value);
			b.Append("\n");
			b.Append(m_XmlTeilnehmer.Value);
			return b.ToString();
		}

		public override void GetStrukturbaumZuordnung(List<string> Array)
		{
		}

		public override bool Match(string Suchbegriff)
		{
			// True if the term is contained in the participant or in the number; the participant
			// is checked first.
			if (CCommon.Contains(m_XmlTeilnehmer.Value, Suchbegriff)) return true;
			if (CCommon.Contains(m_XmlRufnummer.Value, Suchbegriff)) return true;
			return false;
		}

		protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
		{
			// Registration order fixes the child order: number, participant, timestamp.
			AddXmlElement(m_XmlRufnummer);
			AddXmlElement(m_XmlTeilnehmer);
			AddXmlElement(m_XmlTimestamp);
		}

		protected override XmlElementDataValueZeitstempel GetXmlZeitstempel()
		{
			return m_XmlTimestamp;
		}

		private string GetValueOderUnbekannt(string Text)
		{
			// Only null or empty text becomes "Unbekannt". Whitespace-only text is returned
			// unchanged, because IsNullOrEmpty is used here.
			if (!string.IsNullOrEmpty(Text))
				return Text;
			return "Unbekannt";
		}

		public string m_Zeile1Text
		{
			get
			{
				return GetZeile1Text();
			}
		}

		private string GetZeile1Text()
		{
			// The timestamp text and the participant are separated by three spaces. For example,
			// an empty participant gives the time text, three spaces, then "Unbekannt".
			return string.Format("{0}   {1}", m_XmlTimestamp.GetZeitstempelAlsText(), GetValueOderUnbekannt(m_XmlTeilnehmer.Value));
		}

		public string m_Zeile2Text
		{
			get
			{
				return GetZeile2Text();
			}
		}

		private string GetZeile2Text()
		{
			return GetValueOderUnbekannt(m_XmlRufnummer.Value);
		}

		public int GetWidgetItemIcon()
		{
			return 0;
		}

		public virtual StringBuilder GetWidgetZeilenInfo(out bool bBold)
		{
			bBold = false;
			StringBuilder Str = new StringBuilder(m_Zeile1Text);
			Str.Append(" ");
			Str.Append(m_Zeile2Text);
			return Str;
		}

		public virtual string GetItemRefData()
		{
			bool bBold;
			// The bold flag is discarded, so the reference data is just the widget line text.
			return GetWidgetZeilenInfo(out bBold).ToString();
		}
	}
}
