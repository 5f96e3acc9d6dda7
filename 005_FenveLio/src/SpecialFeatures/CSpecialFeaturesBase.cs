/*
 * Gives static access to optional platform features through one registered instance. InitBase
 * either stores a given instance, which may be a subclass, or wraps an ISpecialFeaturesBase
 * implementation in a new base instance. Each static helper returns false or does nothing when no
 * instance or no implementation is registered. That makes the helpers callable before InitBase and
 * on platforms without these features.
 */
using ObbeNex.Base;
using ObbeNex.Download;
using ObbeNex.Pages;
using WebServerBase.Datenaktualisierung;

namespace FenveLio.SpecialFeatures
{
    //=========================================================
    public class CSpecialFeaturesBase
    //---------------------------------------------------------
    {
        /// <summary>
        /// Set only by InitBase and null until then; all static helpers check it first.
        /// </summary>
        internal static CSpecialFeaturesBase Current = null;

        protected ISpecialFeaturesBase m_ImplSpecialFeaturesBase;

        //-------------------------------------------------
        protected CSpecialFeaturesBase(ISpecialFeaturesBase _ImplSpecialFeaturesBase)
        //-------------------------------------------------
        {
            m_ImplSpecialFeaturesBase = _ImplSpecialFeaturesBase;
        }



        //-------------------------------------------------
        public static void InitBase(CSpecialFeaturesBase _Current)
        //-------------------------------------------------
        {
            // Replaces any instance registered before, and a later call to either overload
            // overrides this one.
            Current = _Current;
        }

        //-------------------------------------------------
        public static void InitBase(ISpecialFeaturesBase _ImplSpecialFeaturesBase)
        //-------------------------------------------------
        {
            // Wraps the implementation in a plain base instance, with no subclass behavior.
            Current = new CSpecialFeaturesBase(_ImplSpecialFeaturesBase);
        }


        //-------------------------------------------------
        public static bool HasAktualisierungImHintergrund()
        //-------------------------------------------------
        {
            // Reports false while nothing is registered, so settings pages then show the interval
            // frame without background updating.
            if (Current == null)
            {
                return false;
            }
            if (Current.m_ImplSpecialFeaturesBase == null)
            {
                return false;
            }
            return Current.m_ImplSpecialFeaturesBase.HasAktualisierungImHintergrund();
        }

        //-------------------------------------------------
        public static void UpdateWidgets(IDatenaktualisierungBase Datenaktualisierung)
        //-------------------------------------------------
        {
            // Without a registered implementation, widgets are simply not updated and no error is
            // raised.
            if (Current == null)
            {
                return;
            }
            if (Current.m_ImplSpecialFeaturesBase == null)
            {
                return;
            }
            Current.m_ImplSpecialFeaturesBase.UpdateWidgets(Datenaktualisierung);
        }

        //-------------------------------------------------
        public static void UpdateBackgroundJobs()
        //-------------------------------------------------
        {
            // Same guard as above: background jobs are left as they are until an implementation is
            // registered.
            if (Current == null)
            {
                return;
            }
            if (Current.m_ImplSpecialFeaturesBase == null)
            {
                return;
            }
            Current.m_ImplSpecialFeaturesBase.UpdateBackgroundJobs();
        }
    }
}
