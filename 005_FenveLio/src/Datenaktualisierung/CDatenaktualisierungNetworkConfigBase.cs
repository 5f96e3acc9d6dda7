/*
 * Stored settings for data updates, kept under the name "DatenaktualisierungNetworkConfig". They
 * hold an update interval in minutes and a list of network-type properties that subclasses
 * register through AddNetworkProperty. GetFrameContentList turns these into settings frames tagged
 * with the category constants. The interval frame comes first, then one frame for each property
 * the user has access rights to. It also registers a close callback on the page that reloads the
 * stored values.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObbeNex.DocView;
using ObbeNex.Data;
using ObbeNex.Pages;
using FenveLio.SpecialFeatures;
using WebServerBase.Datenaktualisierung;
using ObbeNex.Base;

namespace FenveLio.Datenaktualisierung
{
    //=========================================================
    public class CDatenaktualisierungNetworkConfigBase : CAppProperties
    //---------------------------------------------------------
    {
        /// <summary>
        /// Category keys attached to each frame. The interval frame always uses m_Kategorie_Zeit,
        /// and properties use the category they were registered with.
        /// </summary>
        public const string m_Kategorie_Zeit = "Zeit";
        public const string m_Kategorie_Stammdaten = "Stammdaten";
        public const string m_Kategorie_Dokumente = "Dokumente";
        public const string m_Kategorie_Sonstiges = "Sonstiges";

        /// <summary>
        /// Stored under key "ZSM", with a default of 30 minutes.
        /// </summary>
        public CAppPropertyInteger m_AktualisierungZeitspanneInMinuten;
        /// <summary>
        /// Kept in registration order, and GetFrameContentList creates the frames in that same
        /// order.
        /// </summary>
        public List<CDatenaktualisierungNetworkProperty> m_InfoArray = new List<CDatenaktualisierungNetworkProperty>();

        //-------------------------------------------------
        protected CDatenaktualisierungNetworkConfigBase()
            : base("DatenaktualisierungNetworkConfig")
        //-------------------------------------------------
        {
            m_AktualisierungZeitspanneInMinuten = new CAppPropertyInteger(this, "ZSM", 30);
        }

        //-------------------------------------------------
        protected CDatenaktualisierungNetworkProperty AddNetworkProperty(string _Kategorie, string _Title, string Key, T_DatenaktualisierungNetworkTyp Default, CDatenaktualisierungNetworkProperty.T_HasZugriffsRechtFct HasZugriffsRechtFct)
        //-------------------------------------------------
        {
            // Each call creates, appends and returns a new property. Registering the same Key
            // twice gives two entries.
            CDatenaktualisierungNetworkProperty AppendNetworkTypProperty()
            //-------------------------------------------------
            {
                CDatenaktualisierungNetworkProperty NetworkProperty = new CDatenaktualisierungNetworkProperty(this, _Kategorie, _Title, Key, Default, HasZugriffsRechtFct);
                m_InfoArray.Add(NetworkProperty);
                return NetworkProperty;
            }

            return AppendNetworkTypProperty();
        }


        //-------------------------------------------------
        public void GetFrameContentList(PageBaseWithProgress Parent, PageOkCancelHelper OkCancelHelper, List<CDatenaktualisierungConfig_FrameContent> content)
        //-------------------------------------------------
        {
            // The interval frame is added no matter what access rights the user has. It is told
            // whether background updating is available, which is false when CSpecialFeaturesBase
            // has not been initialized.
            content.Add(new CDatenaktualisierungConfig_FrameContent(new CDatenaktualisierungBKTime_FrameContent(m_AktualisierungZeitspanneInMinuten, Parent, OkCancelHelper, CSpecialFeaturesBase.HasAktualisierungImHintergrund()), m_Kategorie_Zeit));
            // The frames change the settings at once. However the page closes (its OK has saved them
            // by then), the stored values are read back, so a change discarded with the page is gone.
            Parent.CanClosePageHandler.Add(() =>
            {
                LoadNow();
                // Returning true means this callback never blocks closing. Each call to
                // GetFrameContentList adds one more callback to the page.
                return Task.FromResult(true);
            });

            foreach (CDatenaktualisierungNetworkProperty info in m_InfoArray)
            {
                // A property without access rights gets no frame but stays in m_InfoArray.
                if (info.m_bHasZugriffsRecht == true)
                {
                    content.Add(new CDatenaktualisierungConfig_FrameContent(new CDatenaktualisierungNetworkProperty_FrameContent(info, Parent, info.m_Title, OkCancelHelper), info.m_Kategorie));
                }
            }
        }

    }
}
