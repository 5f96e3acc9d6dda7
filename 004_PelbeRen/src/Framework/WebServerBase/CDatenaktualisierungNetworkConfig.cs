/*
 * Builds, once per process, the network settings for the data update. The private constructor
 * registers one property per kind of data through the base's AddNetworkProperty, giving each a
 * settings tab, a shown name, a short code, a network type and a check whether the setting is
 * offered. The Lazy factory then calls LoadNow on the finished object. Current is the only way to
 * reach the instance, and the public fields give direct access to each registered setting.
 */
using System;
using FenveLio.Datenaktualisierung;
using WebServerBase.Zugriffsrechte;

namespace WebServerBase.Datenaktualisierung
{
    /// <summary>
    /// The PelbeRen app's network settings, one per kind of data, grouped by the tabs of the
    /// settings page. Settings of areas the user has no right for are not offered; the name lists
    /// of projects, maintenances and repairs are needed only without the main access there.
    /// </summary>
    public class CDatenaktualisierungNetworkConfig : CDatenaktualisierungNetworkConfigBase
    {
        /// <summary>
        /// These fields are set only in the constructor, one per AddNetworkProperty call, so other
        /// code can reach a single setting through its field.
        /// </summary>
        public CDatenaktualisierungNetworkProperty m_Termine, m_Feiertage, m_StdZettelGes, m_Zeitliste;
        public CDatenaktualisierungNetworkProperty m_Kunden, m_Posten, m_Material, m_MFDachStammdaten;
        public CDatenaktualisierungNetworkProperty m_Dokumente, m_Prospekte, m_FotoDoku, m_Projektdateinamen, m_Wartungsdateinamen, m_Reparaturendateinamen;
        public CDatenaktualisierungNetworkProperty m_IMail, m_Anrufliste, m_BstPlaner, m_Abwesenheiten;

        /// <summary>
        /// In its default mode, Lazy&lt;T&gt; runs this factory only once, even when Current is
        /// first read from several threads at the same time. LoadNow is called only after the
        /// constructor has registered every property.
        /// </summary>
        static readonly Lazy<CDatenaktualisierungNetworkConfig> _Current = new Lazy<CDatenaktualisierungNetworkConfig>(() =>
        {
            var Config = new CDatenaktualisierungNetworkConfig();
            Config.LoadNow();
            return Config;
        });
        public static CDatenaktualisierungNetworkConfig Current => _Current.Value;

        CDatenaktualisierungNetworkConfig()
        {
            // The access rights are fetched once here. The lambdas capture this object and read
            // its flags each time they are called, not when the property is added.
            CZugangsrecht Recht = CZugangsrecht.Current;
            // The arguments are the settings tab, the shown name, the short code, the network
            // type, and whether the setting is offered. A lambda returning true offers the setting
            // to every user.
            m_Termine = AddNetworkProperty(m_Kategorie_Zeit, "Termine", "TER", T_DatenaktualisierungNetworkTyp.Always, () => Recht.ZugangsInformation_Termine.m_MainZugang);
            m_Feiertage = AddNetworkProperty(m_Kategorie_Zeit, "Feiertage", "FT", T_DatenaktualisierungNetworkTyp.Always, () => true);
            m_StdZettelGes = AddNetworkProperty(m_Kategorie_Zeit, "Stundenzettel gesamt", "SZG", T_DatenaktualisierungNetworkTyp.Always, () => true);
            m_Zeitliste = AddNetworkProperty(m_Kategorie_Zeit, "Zeitliste", "ZL", T_DatenaktualisierungNetworkTyp.Always, () => true);

            m_Kunden = AddNetworkProperty(m_Kategorie_Stammdaten, "Kunden", "KND", T_DatenaktualisierungNetworkTyp.Always, () => Recht.ZugangsInformation_StammdatenKunden.m_MainZugang);
            m_Posten = AddNetworkProperty(m_Kategorie_Stammdaten, "Posten", "POS", T_DatenaktualisierungNetworkTyp.Always, () => true);
            // Material and MF Dach Stammdaten, like Dokumente and Prospekte below, are the four
            // properties registered with NotMetered. All the others use Always.
            m_Material = AddNetworkProperty(m_Kategorie_Stammdaten, "Material", "MAT", T_DatenaktualisierungNetworkTyp.NotMetered, () => true);
            m_MFDachStammdaten = AddNetworkProperty(m_Kategorie_Stammdaten, "MF Dach Stammdaten", "MFD", T_DatenaktualisierungNetworkTyp.NotMetered, () => true);

            m_Dokumente = AddNetworkProperty(m_Kategorie_Dokumente, "Dokumente", "DOK", T_DatenaktualisierungNetworkTyp.NotMetered, () => true);
            m_Prospekte = AddNetworkProperty(m_Kategorie_Dokumente, "Prospekte", "PDF", T_DatenaktualisierungNetworkTyp.NotMetered, () => Recht.ZugangsInformation_ProspektBrowser.m_MainZugang);
            m_FotoDoku = AddNetworkProperty(m_Kategorie_Dokumente, "Foto-Dokumentation", "FD", T_DatenaktualisierungNetworkTyp.Always, () => true);
            // The three name lists are offered only when the matching access flag is false. For
            // repairs, the flag is m_HabeZugangReparatur of the document access information rather
            // than a main access flag.
            m_Projektdateinamen = AddNetworkProperty(m_Kategorie_Dokumente, "Projekt-Namensliste", "PRJ", T_DatenaktualisierungNetworkTyp.Always, () => !Recht.ZugangsInformation_Projekte.m_MainZugang);
            m_Wartungsdateinamen = AddNetworkProperty(m_Kategorie_Dokumente, "Wartungs-Namensliste", "MFW", T_DatenaktualisierungNetworkTyp.Always, () => !Recht.ZugangsInformation_Wartungen.m_MainZugang);
            m_Reparaturendateinamen = AddNetworkProperty(m_Kategorie_Dokumente, "Reparatur-Namensliste", "REP", T_DatenaktualisierungNetworkTyp.Always, () => !Recht.ZugangsInformation_Dokument.m_HabeZugangReparatur);

            m_IMail = AddNetworkProperty(m_Kategorie_Sonstiges, "iMails", "IM", T_DatenaktualisierungNetworkTyp.Always, () => true);
            m_Anrufliste = AddNetworkProperty(m_Kategorie_Sonstiges, "Anrufe", "ANR", T_DatenaktualisierungNetworkTyp.Always, () => true);
            m_BstPlaner = AddNetworkProperty(m_Kategorie_Sonstiges, "Baustellenplaner", "BSTP", T_DatenaktualisierungNetworkTyp.Always, () => Recht.ZugangsInformation_BstPlaner.m_MainZugang);
            m_Abwesenheiten = AddNetworkProperty(m_Kategorie_Sonstiges, "Abwesenheiten", "ABW", T_DatenaktualisierungNetworkTyp.Always, () => true);
        }
    }
}
