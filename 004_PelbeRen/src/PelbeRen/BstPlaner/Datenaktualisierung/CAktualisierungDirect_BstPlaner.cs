/*
 * Registers the planner's two direct refresh steps in order: first the file list step, then the
 * file content step. The content step is constructed with the list step, and the two are appended
 * to the list in that same order.
 */
using System;
using System.Collections.Generic;
using WebServerBase.Assistenten;
using PelbeRen.Datenaktualisierung;
using WebServerBase.Datenaktualisierung;

namespace PelbeRen.BstPlaner.Datenaktualisierung
{
    public class CAktualisierungDirect_BstPlaner : CAktualisierungDirect
    {
        public CAktualisierungDirect_BstPlaner()
        {
        }

        public static void AddTo(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
        {
            var Dateiliste = new CDatenaktualisierung_Dateiliste_BstPlaner(AssistentSchritt);
            var Action = new CDatenaktualisierung_DateiContent_BstPlaner(AssistentSchritt, Dateiliste);

            Liste.Add(Dateiliste);
            Liste.Add(Action);
        }

        protected override void AddAktualisierungen(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
        {
            AddTo(AssistentSchritt, Liste);
        }
    }
}
