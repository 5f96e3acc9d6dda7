/*
 * Data-update step that sends order updates through a temporary file named "UpdateAuftragData". It
 * uses the command "XamAuftrUpd" and always reports the access right as granted.
 */
using WebServerBase.Assistenten;
using ObbeNex.Base;
using WebServerBase.Datenaktualisierung;
using ObbeNex.Download;

namespace LibAuftrag.Datenaktualisierung
{
    class CDatenaktualisierung_UpdateAuftrag : CDatenaktualisierung_SendeDatenViaTempFile
    {
        /// <summary>
        /// Name of the temporary file handed to the base class.
        /// </summary>
        internal const string m_UpdateFileName = "UpdateAuftragData";

        public CDatenaktualisierung_UpdateAuftrag(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(m_UpdateFileName, _Parent) { }

        public override string GetCommand()
        {
            return "XamAuftrUpd";
        }
        public override string GetBezeichnung()
        {
            return "Aktualisiere Auftrag";
        }

        protected override bool HabeZugangsrecht()
        {
            return true;
        }
    }
}
