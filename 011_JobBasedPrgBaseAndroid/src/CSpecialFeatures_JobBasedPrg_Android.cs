using FenveLio.Android;
using JobBasedPrgBase.Base;

namespace JobBasedPrgBase.Android
{
    /// <summary>The Android special features (background job, widgets) of a job-based app.</summary>
    public class CSpecialFeatures_JobBasedPrg_Android : CSpecialFeatures_FenveLio_Android, ISpecialFeaturesJobBasedPrg
    {
    }
}
