using ObbeNex.Pages;
using Xamarin.Forms;

namespace ObbeNex.Controls
{
    /// <summary>
    /// One tab of a CTabHeaderCtrl: its name (and optional icon) in the header and its content
    /// view, shown when the tab is selected; OnShow runs each time it becomes visible.
    /// </summary>
    public class CTabHeaderCtrlItem
    {
        public string m_Name;
        public string m_Title => m_Name;
        public string m_IconID;
        public View m_Content;
        public PageBaseWithProgress m_ParentContentPage;
        public CTabHeaderCtrl m_TabHeaderCtrl;
        internal bool m_bEntered;

        public CTabHeaderCtrlItem(string _Name, string _IconID)
        {
            m_Name = _Name;
            m_IconID = _IconID;
        }

        public virtual void OnShow()
        {
        }

        // Life cycle driven by CTabHeaderCtrl: the first selection calls OnFirstEnterPage (which may
        // build m_Content), a later one OnReEnter; when NeedsDataProcessingInBackground (first) or
        // NeedsDataProcessingInBackground_ReEnterTab (later) is true, InitDataBk runs on a worker
        // thread, then UpdateUI on the UI thread. OnReload asks for the data anew.
        public virtual void OnFirstEnterPage() { }
        public virtual void OnReEnter() { }
        public virtual bool NeedsDataProcessingInBackground() { return false; }
        public virtual bool NeedsDataProcessingInBackground_ReEnterTab() { return false; }
        public virtual void InitDataBk() { }
        public virtual void UpdateUI() { }
        public virtual bool IsVisible() { return true; }
        /// <summary>Whether the tab may be left for the next one (pages that walk their tabs as steps ask it).</summary>
        public virtual System.Threading.Tasks.Task<ObbeNex.Base.CSuccessResult> CanLeave() { return System.Threading.Tasks.Task.FromResult(ObbeNex.Base.CSuccessResult.OK()); }

        public virtual void OnReload()
        {
        }
    }
}
