/*
 * Lets the material files be fetched as a standalone update. AddAktualisierungen delegates to the
 * static AddTo, which passes a new CMaterialDoc to CStammdatenAktualisierung.AddTo, so other
 * update steps can add the same material steps to their own list.
 */
using System.Collections.Generic;
using PelbeRen.Assistenten;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;

namespace PelbeRen.Material.Datenaktualisierung
{
    /// <summary>Fetches the material files.</summary>
    public class CAktualisierungDirect_Material : CAktualisierungDirect
    {
        public static void AddTo(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
        {
            CStammdatenAktualisierung.AddTo(AssistentSchritt, Liste, new DocView.CMaterialDoc());
        }

        protected override void AddAktualisierungen(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
        {
            AddTo(AssistentSchritt, Liste);
        }
    }
}
