/*
 * Defines the "mobile Aufträge" section of the access rights as a set of boolean entries, each
 * paired with a static name object holding an internal name and a display text. The constructor
 * hands the rubric to the base and creates every entry with the owning rights object, this
 * section, its name and false. Callers read the entries through public fields, except the
 * planner-note entry, which is only exposed as a read-only bool.
 */
using ObbeNex.Base;
using WebServerBase.Zugriffsrechte;

namespace LibAuftrag.Base
{
	public class CZugangsInformation_MobileAuftraege : CZugangsInformationBase
	{
		/// <summary>
		/// Rubric of the whole section, handed to the base constructor; the first string is the
		/// internal name, the second the display text.
		/// </summary>
		public static CInternalExternalName		ZugangsInformation_MobileAuftraege_Rubrik = new CInternalExternalName("MobileAufträge", "mobile Aufträge");

		/// <summary>
		/// The Vorarbeiter and Bauleiter entries are separate fields, so each role's permission to
		/// make changes can be checked and set on its own.
		/// </summary>
		public static CInternalExternalName		ZugangsInformation_MobileAuftraege_AenderungenVorarbeiter = new CInternalExternalName("ÄnderungenVorarbeiter", "Änderungen durch Vorarbeiter");
		public CZugangsInformationTupel_Bool	m_bAenderungenErlaubenFuer_Vorarbeiter;
		public static CInternalExternalName		ZugangsInformation_MobileAuftraege_AenderungenBauleiter = new CInternalExternalName("ÄnderungenBauleiter", "Änderungen durch Bauleiter");
		public CZugangsInformationTupel_Bool	m_bAenderungenErlaubenFuer_Bauleiter;

		public static CInternalExternalName		ZugangsInformation_MobileAuftraege_ZeigePlanerNotiz = new CInternalExternalName("PlanerNotiz", "Anzeige der Planernotiz des Baustellenplaners");
		/// <summary>
		/// Private so outside code can read the value through m_bZeigePlanerNotiz but cannot swap
		/// the entry object.
		/// </summary>
		private CZugangsInformationTupel_Bool	_bZeigePlanerNotiz;
		public bool								m_bZeigePlanerNotiz
		{
			get
			{
				return _bZeigePlanerNotiz.m_Value;
			}
		}

		public static CInternalExternalName		ZugangsInformation_MobileAuftraege_Zeit = new CInternalExternalName("Zeit", "Zeitbedarf anzeigen");
		public CZugangsInformationTupel_Bool	m_bMitZeitbedarf;

		/// <summary>
		/// Nothing in this class acts on the GPS or Zeitbedarf values; it only holds them.
		/// </summary>
		public static CInternalExternalName		ZugangsInformation_MobileAuftraege_GPS = new CInternalExternalName("GPS", "Zeitstempel mit GPS versehen");
		public CZugangsInformationTupel_Bool	m_bGPSVerwenden;

		/// <summary>
		/// The entries from here on cover time entry: one for offering all Stundenarten, then one
		/// per optional input field, namely Regie, Ü12.5, Ü25, Auslöse and two free fields.
		/// </summary>
		public static CInternalExternalName		ZugangsInformation_MobileAuftraege_StdArtAlle = new CInternalExternalName("alle_StdArten", "alle Stundenarten");
		public CZugangsInformationTupel_Bool	m_bAlleStundenArten;
		public static CInternalExternalName		ZugangsInformation_MobileAuftraege_Regie = new CInternalExternalName("Regie", "Eingabefeld für Regie");
		public CZugangsInformationTupel_Bool	m_bZeitfeld_Regie;
		public static CInternalExternalName		ZugangsInformation_MobileAuftraege_UE125 = new CInternalExternalName("Ü12.5", "Eingabefeld für Ü12.5");
		public CZugangsInformationTupel_Bool	m_bZeitfeld_UebStd125;
		public static CInternalExternalName		ZugangsInformation_MobileAuftraege_UE25 = new CInternalExternalName("Ü25", "Eingabefeld für Ü25");
		public CZugangsInformationTupel_Bool	m_bZeitfeld_UebStd25;
		public static CInternalExternalName		ZugangsInformation_MobileAuftraege_AUSLOESE = new CInternalExternalName("Auslöse", "Eingabefeld für Auslöse");
		public CZugangsInformationTupel_Bool	m_bZeitfeld_Ausloese;
		public static CInternalExternalName		ZugangsInformation_MobileAuftraege_FREI1 = new CInternalExternalName("Frei1", "Eingabefeld für freie Eingabe 1");
		public CZugangsInformationTupel_Bool	m_bZeitfeld_FreieEingabe1;
		public static CInternalExternalName		ZugangsInformation_MobileAuftraege_FREI2 = new CInternalExternalName("Frei2", "Eingabefeld für freie Eingabe 2");
		public CZugangsInformationTupel_Bool	m_bZeitfeld_FreieEingabe2;

		/// <summary>
		/// _Main owns this section; it goes to the base together with the rubric and to each entry
		/// as its first argument.
		/// </summary>
		public CZugangsInformation_MobileAuftraege(CZugangsrechtCommonBase _Main)
			:base(_Main, ZugangsInformation_MobileAuftraege_Rubrik)
		{
			// Adding a permission takes three steps: a static name, a field, and one line here in
			// the same form.
			m_bAenderungenErlaubenFuer_Vorarbeiter = new CZugangsInformationTupel_Bool(_Main, this, ZugangsInformation_MobileAuftraege_AenderungenVorarbeiter, false);
			m_bAenderungenErlaubenFuer_Bauleiter = new CZugangsInformationTupel_Bool(_Main, this, ZugangsInformation_MobileAuftraege_AenderungenBauleiter, false);
			_bZeigePlanerNotiz = new CZugangsInformationTupel_Bool(_Main, this, ZugangsInformation_MobileAuftraege_ZeigePlanerNotiz, false);
			m_bMitZeitbedarf = new CZugangsInformationTupel_Bool(_Main, this, ZugangsInformation_MobileAuftraege_Zeit, false);
			m_bGPSVerwenden = new CZugangsInformationTupel_Bool(_Main, this, ZugangsInformation_MobileAuftraege_GPS, false);

			m_bAlleStundenArten = new CZugangsInformationTupel_Bool(_Main, this, ZugangsInformation_MobileAuftraege_StdArtAlle, false);
			m_bZeitfeld_Regie = new CZugangsInformationTupel_Bool(_Main, this, ZugangsInformation_MobileAuftraege_Regie, false);
			m_bZeitfeld_UebStd125 = new CZugangsInformationTupel_Bool(_Main, this, ZugangsInformation_MobileAuftraege_UE125, false);
			m_bZeitfeld_UebStd25 = new CZugangsInformationTupel_Bool(_Main, this, ZugangsInformation_MobileAuftraege_UE25, false);
			m_bZeitfeld_Ausloese = new CZugangsInformationTupel_Bool(_Main, this, ZugangsInformation_MobileAuftraege_AUSLOESE, false);
			m_bZeitfeld_FreieEingabe1 = new CZugangsInformationTupel_Bool(_Main, this, ZugangsInformation_MobileAuftraege_FREI1, false);
			m_bZeitfeld_FreieEingabe2 = new CZugangsInformationTupel_Bool(_Main, this, ZugangsInformation_MobileAuftraege_FREI2, false);
		}
	}
}
