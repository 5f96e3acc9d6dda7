using System;
using System.Collections.Generic;
using FenveLio.SpecialFeatures;
using ObbeNex.Pages;

namespace PelbeRen.SpecialFeatures
{
    /// <summary>
    /// What the device offers the PelbeRen app beyond the common features: the call list of the
    /// handset ("Anrufe Handy") and the device's own calendar. A platform head that can read them
    /// registers itself with Init.
    /// </summary>
    public interface ISpecialFeatures : ISpecialFeaturesBase
    {
        bool HasAnrufmonitorHandy();
        void ShowAnrufmonitorHandy(PageBaseWithProgress Parent);
        /// <summary>The events (start, title) of the device's calendar, earliest first.</summary>
        List<(DateTime Start, string Text)> GetCalendarFromOSTermine();
    }

    /// <summary>
    /// The PelbeRen app's special features; without a registered implementation (no phone) the
    /// handset call list and the device's calendar are not offered.
    /// </summary>
    public class CSpecialFeatures : CSpecialFeaturesBase
    {
        static CSpecialFeatures Current;
        readonly ISpecialFeatures m_ImplSpecialFeatures;

        CSpecialFeatures(ISpecialFeatures _ImplSpecialFeatures) : base(_ImplSpecialFeatures)
        {
            m_ImplSpecialFeatures = _ImplSpecialFeatures;
        }

        public static void Init(ISpecialFeatures _ImplSpecialFeatures)
        {
            Current = new CSpecialFeatures(_ImplSpecialFeatures);
            InitBase(Current);
        }

        public static bool HasAnrufmonitorHandy()
        {
            return Current?.m_ImplSpecialFeatures?.HasAnrufmonitorHandy() == true;
        }

        public static void ShowAnrufmonitorHandy(PageBaseWithProgress Parent)
        {
            Current?.m_ImplSpecialFeatures?.ShowAnrufmonitorHandy(Parent);
        }

        public static bool HasCalendarFromOS()
        {
            return Current?.m_ImplSpecialFeatures != null;
        }

        public static List<(DateTime Start, string Text)> GetCalendarFromOSTermine()
        {
            return Current?.m_ImplSpecialFeatures?.GetCalendarFromOSTermine() ?? new List<(DateTime, string)>();
        }
    }
}
