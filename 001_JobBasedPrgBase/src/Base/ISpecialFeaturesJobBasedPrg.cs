using FenveLio.SpecialFeatures;

namespace JobBasedPrgBase.Base
{
    /// <summary>
    /// What the platform head of a job-based app offers (background update, widgets); the head
    /// hands its implementation to CSpecialFeaturesJobBasedPrg.Init at start.
    /// </summary>
    public interface ISpecialFeaturesJobBasedPrg : ISpecialFeaturesBase
    {
    }
}
