using ObbeNex.Base;

namespace FenveLio.SpecialFeatures
{
    //=========================================================
    /// <summary>
    /// What the platform head offers to the apps (background update, widgets); CSpecialFeaturesBase
    /// forwards to the implementation the head registers with InitBase.
    /// </summary>
    public interface ISpecialFeaturesBase
    //---------------------------------------------------------
    {
        bool HasAktualisierungImHintergrund();
        void UpdateWidgets(IDatenaktualisierungBase Datenaktualisierung);
        void UpdateBackgroundJobs();
    }
}
