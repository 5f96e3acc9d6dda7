/*
 * Contract the job-based wizard steps use to get their job updates (bFuerWebServer marks the
 * web-server step) and the shared access right.
 */
using System;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;

namespace JobBasedPrgBase
{
    public interface ISynchronisationHelper
    {
        void OnAktualisieren();
        void OnZugangsdaten();

        void AppendAlleJobBasedAktualisierungen(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, System.Collections.Generic.List<CDatenaktualisierungBase> Array, bool bFuerWebServer);
        Base.CZugangsrechtJobBasedPrg GetZugangsrecht();
    }
}
