/*
 * Holds one static special-features object: Init builds it from the given implementation, stores
 * it in Current and registers it with the base class through InitBase.
 */
using FenveLio.SpecialFeatures;

namespace JobBasedPrgBase.Base
{
    public class CSpecialFeaturesJobBasedPrg : CSpecialFeaturesBase
    {
        internal static CSpecialFeaturesJobBasedPrg Current;
        ISpecialFeaturesJobBasedPrg m_ImplSpecialFeatures;

        CSpecialFeaturesJobBasedPrg(ISpecialFeaturesJobBasedPrg _ImplSpecialFeatures) : base(_ImplSpecialFeatures) 
        {
            m_ImplSpecialFeatures = _ImplSpecialFeatures;
        }

        public static void Init(ISpecialFeaturesJobBasedPrg _ImplSpecialFeatures)
        {
            Current = new CSpecialFeaturesJobBasedPrg(_ImplSpecialFeatures);
            InitBase(Current);
        }
    }
}
