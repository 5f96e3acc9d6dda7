/*
 * Settings page for data updates that turns the flat list of configuration frames into one tab per
 * category. LadeDaten_CanBlock collects the frames and groups them into tabs, and AddTabs hands
 * those tabs to the dialog. OnUpdateData saves the settings only after the base dialog update has
 * succeeded.
 */
using SysaLin;
using ObbeNex;
using ObbeNex.Base;
using ObbeNex.DocView;
using ObbeNex.Pages;
using System.Collections.Generic;
using System.Threading.Tasks;
using WebServerBase.Datenaktualisierung;

namespace PelbeRen.Pages
{
    public class PageDatenaktualisierungConfig : CTabbedDialogBaseView
    {
        List<CTabHeaderCtrlItem_Datenaktualisierung> m_TabArray = new List<CTabHeaderCtrlItem_Datenaktualisierung>();


        public PageDatenaktualisierungConfig() : base(null)
        {
        }

        /// <summary>
        /// Linear search by exact, case-sensitive title; returns null when no tab has that title.
        /// </summary>
        CTabHeaderCtrlItem_Datenaktualisierung FindTab(List<CTabHeaderCtrlItem_Datenaktualisierung> Array, string Kategorie)
        {
            foreach (CTabHeaderCtrlItem_Datenaktualisierung tab in Array)
            {
                if (tab.m_Title.Equals(Kategorie))
                {
                    return tab;
                }
            }
            return null;
        }

        protected override void LadeDaten_CanBlock()
        {
            List<CDatenaktualisierungConfig_FrameContent> Array = new List<CDatenaktualisierungConfig_FrameContent>();
            CDatenaktualisierungNetworkConfig.Current.GetFrameContentList(this, m_OkCancelHelper, Array);
            // Tabs are created in the order their category first appears. For example, categories
            // A, B, A give two tabs, and tab A holds the first and third frames.
            foreach (CDatenaktualisierungConfig_FrameContent cont in Array)
            {
                CTabHeaderCtrlItem_Datenaktualisierung Tab = FindTab(m_TabArray, cont.m_Kategorie);
                if (Tab == null)
                {
                    Tab = new CTabHeaderCtrlItem_Datenaktualisierung(this, m_OkCancelHelper, cont.m_Kategorie);
                    m_TabArray.Add(Tab);
                }
                Tab.m_FrameContentArray.Add(cont.m_FrameContent);
            }
        }

        protected override ITabbedDialogBaseTab AddTabs(IList<ITabbedDialogBaseTab> Array)
        {
            foreach (CTabHeaderCtrlItem_Datenaktualisierung value in m_TabArray)
            {
                Array.Add(value);
            }
            return Array[0];
        }

        /// <summary>
        /// If the base update fails, its result is returned and neither the background jobs nor the
        /// saved configuration change. Otherwise the jobs are re-registered before the
        /// configuration is saved.
        /// </summary>
        protected override async Task<CSuccessResult> OnUpdateData()
        {
            CSuccessResult OldSuccess = await base.OnUpdateData();
            if (!CSuccessResult.Success(OldSuccess))
            {
                return OldSuccess;
            }

            //Background-Jobs registrieren, deregistrieren
            FenveLio.SpecialFeatures.CSpecialFeaturesBase.UpdateBackgroundJobs();

            await CDatenaktualisierungNetworkConfig.Current.SaveAsync();
            return CSuccessResult.OK();
        }
    }
}
