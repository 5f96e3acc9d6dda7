/*
 * Adds the customer master data update to the list of updates of an update step. A static AddTo
 * does the work, so other code can add it without an instance, and the override delegates to it.
 */
using System.Collections.Generic;
using PelbeRen.Assistenten;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;

namespace PelbeRen.Kunden.Datenaktualisierung
{
    /// <summary>Fetches the customer files.</summary>
    public class CAktualisierungDirect_Kunden : CAktualisierungDirect
    {
        public static void AddTo(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
        {
            // A new customer document is created for each call and handed to the master data
            // update.
            CStammdatenAktualisierung.AddTo(AssistentSchritt, Liste, new DocView.CKundenDoc());
        }

        protected override void AddAktualisierungen(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
        {
            AddTo(AssistentSchritt, Liste);
        }
    }
}
