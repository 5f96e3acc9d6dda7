/*
 * Defines the shared access-rights object and its sections. Current builds one CZugangsrecht
 * lazily, and its constructor creates every section object. Each section and each right adds
 * itself to its owner's list while it is constructed, so the order of the constructor calls is the
 * order of the overview. The rights keep no values themselves: they read and write them by section
 * and right name in the base object. A right with no stored value falls back to its default, which
 * is false for every right here.
 */
using System;
using ObbeNex.Base;

namespace WebServerBase.Zugriffsrechte
{
    /// <summary>
    /// The access rights of the logged-in user shared by all program parts (file "Zugangsrecht").
    /// </summary>
    public class CZugangsrecht : CZugangsrechtCommonBase
    {
        /// <summary>
        /// LoadNow reads the file named in the constructor's base call. Current hands out the
        /// object only after both the sections and the stored rights are in place.
        /// </summary>
        static readonly Lazy<CZugangsrecht> _Current = new Lazy<CZugangsrecht>(() =>
        {
            var Zugangsrecht = new CZugangsrecht();
            Zugangsrecht.LoadNow();
            return Zugangsrecht;
        });
        /// <summary>
        /// Each access returns the same instance, which is created on first use.
        /// </summary>
        public static CZugangsrecht Current => _Current.Value;

        public CZugangsInformation_BearbeiterInfos ZugangsInformation_BearbeiterInfos;
        public CZugangsInformation_Termine ZugangsInformation_Termine;
        public CZugangsInformation_StdZettel ZugangsInformation_StdZettel;
        public CZugangsInformation_BstPlaner ZugangsInformation_BstPlaner;
        public CZugangsInformation_MainZugang ZugangsInformation_Projekte;
        public CZugangsInformation_MainZugang ZugangsInformation_Wartungen;
        public CZugangsInformation_MainZugang ZugangsInformation_StammdatenKunden;
        public CZugangsInformation_MainZugang ZugangsInformation_ProspektBrowser;
        public CZugangsInformation_Dokument ZugangsInformation_Dokument;

        /// <summary>
        /// The constructor is private, so the only instance comes from Current. The name passed to
        /// the base is the file that LoadNow and SaveNow use.
        /// </summary>
        CZugangsrecht() : base("Zugangsrecht")
        {
            // This order decides the order of sections in m_ZugangsInformationen, because each
            // section constructor appends itself. Reordering changes the overview but not the
            // stored values, which are keyed by internal name.
            ZugangsInformation_BearbeiterInfos = new CZugangsInformation_BearbeiterInfos(this);
            ZugangsInformation_Termine = new CZugangsInformation_Termine(this);
            ZugangsInformation_StdZettel = new CZugangsInformation_StdZettel(this);
            ZugangsInformation_BstPlaner = new CZugangsInformation_BstPlaner(this);
            // Four sections share the class that holds only a main access right and differ only in
            // their section name. The internal part of that name is the key in the stored data, so
            // it must keep matching existing files and server data.
            ZugangsInformation_Projekte = new CZugangsInformation_MainZugang(this, new CInternalExternalName("Projekte", "Projekte"));
            ZugangsInformation_Wartungen = new CZugangsInformation_MainZugang(this, new CInternalExternalName("Wartungen", "Wartungen"));
            ZugangsInformation_StammdatenKunden = new CZugangsInformation_MainZugang(this, new CInternalExternalName("StammdatenKunden", "Stammdaten Kunden"));
            ZugangsInformation_ProspektBrowser = new CZugangsInformation_MainZugang(this, new CInternalExternalName("ProspektBrowser", "Prospekt-Browser"));
            ZugangsInformation_Dokument = new CZugangsInformation_Dokument(this);
        }

        /// <summary>
        /// Loading the file counts as well: a stored &lt;ZR&gt; whose HD is "1", or which has no HD
        /// at all, marks the rights as received.
        /// </summary>
        public static CSuccessResult IstInitialisiert()
        {
            return IstInitialisiert(Current);
        }
    }

    /// <summary>Who the login is in the personnel list ("Zuordnung Identität").</summary>
    public class CZugangsInformation_BearbeiterInfos : CZugangsInformationBase
    {
        /// <summary>
        /// The tuple objects do the lookup in the base object, and the properties below read the
        /// current value on every access.
        /// </summary>
        readonly CZugangsInformationTupel_String _Nutzer;
        readonly CZugangsInformationTupel_Bool _bHabeNutzer;
        public string m_Nutzer => _Nutzer.m_Value;
        public bool m_bHabeNutzer => _bHabeNutzer.m_Value;

        public CZugangsInformation_BearbeiterInfos(CZugangsrechtBase _Main)
            : base(_Main, new CInternalExternalName("BearbeiterInfos", "Bearbeiter"))
        {
            // Nutzer has no default, so with nothing stored it reads as an empty string.
            _Nutzer = new CZugangsInformationTupel_String(_Main, this, new CInternalExternalName("Nutzer", "Nutzer"));
            // HabeNutzer is kept apart from Nutzer, so any combination of the two can occur. It
            // reads true for "1" or "true" in any letter case after trimming; for example, " TRUE
            // " gives true.
            _bHabeNutzer = new CZugangsInformationTupel_Bool(_Main, this, new CInternalExternalName("HabeNutzer", "Nutzer zugeordnet"), false);
        }
    }

    /// <summary>A section with only the main access to a program part.</summary>
    public class CZugangsInformation_MainZugang : CZugangsInformationBase
    {
        readonly CZugangsInformationTupel_Bool _MainZugang;
        public bool m_MainZugang => _MainZugang.m_Value;

        public CZugangsInformation_MainZugang(CZugangsrechtBase _Main, CInternalExternalName _Rubrik)
            : base(_Main, _Rubrik)
        {
            // Each such section has one right with the internal name "Main". Equal right names in
            // different sections do not clash, because values are kept per section.
            _MainZugang = new CZugangsInformationTupel_Bool(_Main, this, new CInternalExternalName("Main", "Zugang"), false);
        }
    }

    /// <summary>
    /// The base constructor runs first, so Main is registered before the five rights below and the
    /// overview lists Zugang first.
    /// </summary>
    public class CZugangsInformation_Termine : CZugangsInformation_MainZugang
    {
        readonly CZugangsInformationTupel_Bool _Neuanlage, _Aendern, _Loeschen, _OhneZuordnung, _AndererNutzer;
        public bool m_HabeNeuanlageZugang => _Neuanlage.m_Value;
        public bool m_HabeAendernZugang => _Aendern.m_Value;
        public bool m_HabeLoeschenZugang => _Loeschen.m_Value;
        public bool m_HabeTermineOhneZuordnung => _OhneZuordnung.m_Value;
        public bool m_HabeTermineAndererNutzer => _AndererNutzer.m_Value;

        public CZugangsInformation_Termine(CZugangsrechtBase _Main)
            : base(_Main, new CInternalExternalName("Termine", "Termine"))
        {
            // All five default to false, so a section missing from the stored or received data
            // grants none of them.
            _Neuanlage = new CZugangsInformationTupel_Bool(_Main, this, new CInternalExternalName("Neuanlage", "Neuanlage"), false);
            _Aendern = new CZugangsInformationTupel_Bool(_Main, this, new CInternalExternalName("Aendern", "Ändern"), false);
            _Loeschen = new CZugangsInformationTupel_Bool(_Main, this, new CInternalExternalName("Loeschen", "Löschen"), false);
            _OhneZuordnung = new CZugangsInformationTupel_Bool(_Main, this, new CInternalExternalName("OhneZuordnung", "Termine ohne Zuordnung"), false);
            _AndererNutzer = new CZugangsInformationTupel_Bool(_Main, this, new CInternalExternalName("AndererNutzer", "Termine anderer Nutzer"), false);
        }
    }

    /// <summary>
    /// As with Termine, the base constructor registers Main first and the planner-note right
    /// follows it.
    /// </summary>
    public class CZugangsInformation_BstPlaner : CZugangsInformation_MainZugang
    {
        readonly CZugangsInformationTupel_Bool _AnzeigePlanerNotiz;
        public bool m_HabeAnzeigePlanerNotiz => _AnzeigePlanerNotiz.m_Value;

        public CZugangsInformation_BstPlaner(CZugangsrechtBase _Main)
            : base(_Main, new CInternalExternalName("BstPlaner", "Baustellenplaner"))
        {
            _AnzeigePlanerNotiz = new CZugangsInformationTupel_Bool(_Main, this, new CInternalExternalName("AnzeigePlanerNotiz", "Anzeige der Planernotiz"), false);
        }
    }

    /// <summary>
    /// Derives directly from CZugangsInformationBase, so unlike Termine and BstPlaner it has no
    /// Main right.
    /// </summary>
    public class CZugangsInformation_Dokument : CZugangsInformationBase
    {
        readonly CZugangsInformationTupel_Bool _ZugangAusserKontakte, _ZugangReparatur;
        public bool m_HabeZugangAusserKontakte => _ZugangAusserKontakte.m_Value;
        public bool m_HabeZugangReparatur => _ZugangReparatur.m_Value;

        public CZugangsInformation_Dokument(CZugangsrechtBase _Main)
            : base(_Main, new CInternalExternalName("Dokument", "Dokumente"))
        {
            _ZugangAusserKontakte = new CZugangsInformationTupel_Bool(_Main, this, new CInternalExternalName("ZugangAusserKontakte", "Dokumente außer Kontakte"), false);
            _ZugangReparatur = new CZugangsInformationTupel_Bool(_Main, this, new CInternalExternalName("ZugangReparatur", "Reparaturen"), false);
        }
    }

    /// <summary>
    /// Time sheet input: the extended input switches on the single fields and hour types; a field
    /// is offered only when both are granted.
    /// </summary>
    public class CZugangsInformation_StdZettel : CZugangsInformationBase
    {
        /// <summary>
        /// Unlike the other sections, these rights are public, so callers can read or set each raw
        /// value. The properties below combine six of them with the extended-input switch. The
        /// Stundenart rights have no combined property here, so reading them gives the raw value
        /// without that check.
        /// </summary>
        public CZugangsInformationTupel_Bool m_PropErweiterteEingabe;
        public CZugangsInformationTupel_Bool m_PropErweiterteEingabe_EingabeRegiestunden;
        public CZugangsInformationTupel_Bool m_PropErweiterteEingabe_EingabeU25;
        public CZugangsInformationTupel_Bool m_PropErweiterteEingabe_EingabeU125;
        public CZugangsInformationTupel_Bool m_PropErweiterteEingabe_EingabeFreieEingabe1;
        public CZugangsInformationTupel_Bool m_PropErweiterteEingabe_EingabeFreieEingabe2;
        public CZugangsInformationTupel_Bool m_PropErweiterteEingabe_EingabeAusloese;
        public CZugangsInformationTupel_Bool m_PropErweiterteEingabe_EingabeStundenart_ZWG;
        public CZugangsInformationTupel_Bool m_PropErweiterteEingabe_EingabeStundenart_Urlaub;
        public CZugangsInformationTupel_Bool m_PropErweiterteEingabe_EingabeStundenart_UBGAFG;
        public CZugangsInformationTupel_Bool m_PropErweiterteEingabe_EingabeStundenart_SKUG;
        public CZugangsInformationTupel_Bool m_PropErweiterteEingabe_EingabeStundenart_Praemie;
        public CZugangsInformationTupel_Bool m_PropErweiterteEingabe_EingabeStundenart_Krank;
        public CZugangsInformationTupel_Bool m_PropErweiterteEingabe_EingabeStundenart_Feiertag;

        public bool m_HabeErweiterteEingabe_EingabeRegiestunden => Habe(m_PropErweiterteEingabe_EingabeRegiestunden);
        public bool m_HabeErweiterteEingabe_EingabeU25 => Habe(m_PropErweiterteEingabe_EingabeU25);
        public bool m_HabeErweiterteEingabe_EingabeU125 => Habe(m_PropErweiterteEingabe_EingabeU125);
        public bool m_HabeErweiterteEingabe_EingabeFreieEingabe1 => Habe(m_PropErweiterteEingabe_EingabeFreieEingabe1);
        public bool m_HabeErweiterteEingabe_EingabeFreieEingabe2 => Habe(m_PropErweiterteEingabe_EingabeFreieEingabe2);
        public bool m_HabeErweiterteEingabe_EingabeAusloese => Habe(m_PropErweiterteEingabe_EingabeAusloese);

        /// <summary>
        /// Both rights are read anew on each call, and &amp;&amp; skips the field's own value when
        /// extended input is not granted. For example, ErweiterteEingabe "0" with EingabeU25 "1"
        /// gives false, while both "1" gives true.
        /// </summary>
        bool Habe(CZugangsInformationTupel_Bool Eingabe)
        {
            return m_PropErweiterteEingabe.m_Value && Eingabe.m_Value;
        }

        public CZugangsInformation_StdZettel(CZugangsrechtBase _Main)
            : base(_Main, new CInternalExternalName("StdZettel", "Stundenzettel"))
        {
            // This local helper builds every right of the section with the same owner and the
            // default false. The calls below set the overview order, with ErweiterteEingabe first.
            CZugangsInformationTupel_Bool Neu(string Intern, string Extern) => new CZugangsInformationTupel_Bool(_Main, this, new CInternalExternalName(Intern, Extern), false);
            m_PropErweiterteEingabe = Neu("ErweiterteEingabe", "erweiterte Eingabe");
            m_PropErweiterteEingabe_EingabeRegiestunden = Neu("EingabeRegiestunden", "Eingabe Regiestunden");
            m_PropErweiterteEingabe_EingabeU25 = Neu("EingabeU25", "Eingabe Überstunden 25%");
            m_PropErweiterteEingabe_EingabeU125 = Neu("EingabeU125", "Eingabe Überstunden 12.5%");
            m_PropErweiterteEingabe_EingabeFreieEingabe1 = Neu("EingabeFreieEingabe1", "freie Eingabe 1");
            m_PropErweiterteEingabe_EingabeFreieEingabe2 = Neu("EingabeFreieEingabe2", "freie Eingabe 2");
            m_PropErweiterteEingabe_EingabeAusloese = Neu("EingabeAusloese", "Eingabe Auslöse");
            // The hour-type rights use internal names without the "Eingabe" that their field names
            // carry. These strings, not the field names, are the keys in the stored data.
            m_PropErweiterteEingabe_EingabeStundenart_ZWG = Neu("Stundenart_ZWG", "Stundenart ZWG");
            m_PropErweiterteEingabe_EingabeStundenart_Urlaub = Neu("Stundenart_Urlaub", "Stundenart Urlaub");
            m_PropErweiterteEingabe_EingabeStundenart_UBGAFG = Neu("Stundenart_UBGAFG", "Stundenart UBG/AFG");
            m_PropErweiterteEingabe_EingabeStundenart_SKUG = Neu("Stundenart_SKUG", "Stundenart SKUG");
            m_PropErweiterteEingabe_EingabeStundenart_Praemie = Neu("Stundenart_Praemie", "Stundenart Prämie");
            m_PropErweiterteEingabe_EingabeStundenart_Krank = Neu("Stundenart_Krank", "Stundenart Krank");
            m_PropErweiterteEingabe_EingabeStundenart_Feiertag = Neu("Stundenart_Feiertag", "Stundenart Feiertag");
        }
    }
}
