/*
 * Status info for job-based programs with two entries: new jobs read from the PC, tagged "PC", and
 * mobile jobs written to the PC, tagged "MO". Constructor arguments name both, defaulting to
 * "Aufträge". Widget updates go to CSpecialFeaturesBase.
 */
using FenveLio.SpecialFeatures;
using ObbeNex.Base;

namespace JobBasedPrgBase.Datenaktualisierung
{
    public class CInfoUeberJobBasedPrgDatenstand
        : WebServerBase.Base.CInfoUeberDatenstandWebserverBase
    {
        public CDatenstandInfo m_PropNeueJobsVomPC;
        public CDatenstandInfo m_PropMobileJobsZumPC;

        protected CInfoUeberJobBasedPrgDatenstand(string strLeseDaten = "Aufträge", string strSchreibeDaten = "Aufträge")
        {
            m_PropNeueJobsVomPC = AddDatenstandInfo("neue " + strLeseDaten + " vom PC", "PC", () => true);
            m_PropMobileJobsZumPC = AddDatenstandInfo("mobile " + strSchreibeDaten + " zum PC", "MO", () => true);
        }


        protected override void UpdateWidgets(IDatenaktualisierungBase Datenaktualisierung)
        {
            CSpecialFeaturesBase.UpdateWidgets(Datenaktualisierung);
        }
    }
}
