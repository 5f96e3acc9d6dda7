/*
 * Singleton that tracks the data status of the order module, one entry per kind of master or
 * synchronised data. Current is created lazily on first use through CreateCurrent, which calls
 * LoadNow before the instance is handed out. Lazy<T> in its default mode builds it only once, even
 * across threads. The private constructor registers each entry with a display name and a short
 * key; every entry's condition is a lambda that returns true.
 */
using System;
using JobBasedPrgBase.Datenaktualisierung;
using ObbeNex.Base;

namespace LibAuftrag.Datenaktualisierung
{
    public class CInfoUeberMFAuftragDatenstand : CInfoUeberJobBasedPrgDatenstand
    {
        /// <summary>
        /// With the default Lazy&lt;T&gt; mode, concurrent first reads all get the same instance.
        /// </summary>
        private static Lazy<CInfoUeberMFAuftragDatenstand> _Current = new Lazy<CInfoUeberMFAuftragDatenstand>(CreateCurrent);
        public static CInfoUeberMFAuftragDatenstand Current { get { return _Current.Value; } }

        private static CInfoUeberMFAuftragDatenstand CreateCurrent()
        {
            CInfoUeberMFAuftragDatenstand Res = new CInfoUeberMFAuftragDatenstand();

            // Stored state is loaded before any caller sees the instance, so the first reader
            // already sees loaded values.
            Res.LoadNow();
            return Res;
        }



        /// <summary>
        /// These fields stay null until the constructor fills them through AddDatenstandInfo.
        /// </summary>
        public CDatenstandInfo m_PropNutzer = null;
        public CDatenstandInfo m_PropBaustellen = null;
        public CDatenstandInfo m_PropStammdatenZeit = null;
        public CDatenstandInfo m_PropProspekte = null;
        public CDatenstandInfo m_PropPictures = null;
        public CDatenstandInfo m_PropFormulare = null;
        public CDatenstandInfo m_PropMaterial = null;
        public CDatenstandInfo m_PropFeiertage = null;
        public CDatenstandInfo m_PropMaschinen = null;
        public CDatenstandInfo m_PropBstPlaner = null;
        public CDatenstandInfo m_PropAbwesenheiten = null;

        private CInfoUeberMFAuftragDatenstand() : base("Aufträge", "ArbeitsDokus")
        {
            // Entries are registered in this order, which differs from the field order above; for
            // example, Material comes before Bilder here.
            m_PropNutzer = AddDatenstandInfo("Nutzerliste", "NUT", () => { return true; });
            m_PropBaustellen = AddDatenstandInfo("Baustellenliste", "BST", () => { return true; });
            m_PropStammdatenZeit = AddDatenstandInfo("StammdatenZeit", "StDatZ", () => { return true; });
            m_PropProspekte = AddDatenstandInfo("Prospekte", "PDF", () => { return true; });
            m_PropMaterial = AddDatenstandInfo("Material", "MAT", () => { return true; });
            m_PropPictures = AddDatenstandInfo("Bilder", "PICT", () => { return true; });
            m_PropFormulare = AddDatenstandInfo("Formulare", "FORM", () => { return true; });
            m_PropFeiertage = AddDatenstandInfo("Feiertage", "URL", () => { return true; });
            m_PropBstPlaner = AddDatenstandInfo("Baustellenplaner", "BSTP", () => { return true; });
            m_PropAbwesenheiten = AddDatenstandInfo("Abwesenheiten", "AL", () => { return true; });
            m_PropMaschinen = AddDatenstandInfo("Maschinen", "MASCHL", () => { return true; });
        }
        /// <summary>
        /// Passes Current to the base helper, so calling this creates and loads the singleton if
        /// that has not happened yet.
        /// </summary>
        new public static System.Nullable<DateTime> GetLastSuccessfulConnectionTime()
        {
            return CInfoUeberDatenstandBase.GetLastSuccessfulConnectionTime(Current);
        }
    }
}
