/*
 * Adds the steps that fetch the cost item files. AddAktualisierungen delegates to the static
 * AddTo, which passes a new CPostenDoc to CStammdatenAktualisierung.AddTo, so other update steps
 * can add the same steps to their own lists.
 */
using System.Collections.Generic;
using PelbeRen.Assistenten;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;

namespace PelbeRen.Posten.Datenaktualisierung
{
    /// <summary>Fetches the cost item files.</summary>
    public class CAktualisierungDirect_Posten : CAktualisierungDirect
    {
        public static void AddTo(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
        {
            CStammdatenAktualisierung.AddTo(AssistentSchritt, Liste, new DocView.CPostenDoc());
        }

        protected override void AddAktualisierungen(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
        {
            AddTo(AssistentSchritt, Liste);
        }
    }
}
