using System.Collections.Generic;
using System.Threading.Tasks;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.DocView;
using PelbeRen.Anrufmonitor.Datenaktualisierung;
using PelbeRen.Anrufmonitor.Pages;

namespace PelbeRen.Anrufmonitor.DocView
{
    /// <summary>The office calls as a searchable list; a tap opens the call's actions.</summary>
    public class CAnruflisteView : CView_TabBase
    {
        readonly CAnruflisteDoc m_AnruflisteDoc;

        public CAnruflisteView(CAnruflisteDoc _Doc) : base(_Doc)
        {
            m_AnruflisteDoc = _Doc;
            m_AktualisierungDirect = new CAktualisierungDirect_Anrufliste();
        }

        protected override CTabHeaderCtrlItem AddTabs(List<CTabHeaderCtrlItem> Array)
        {
            Array.Add(new CTabHeaderCtrlItem_Anrufe(this, m_AnruflisteDoc.m_Anrufe.GetList()));
            return Array[0];
        }

        protected override CDatenstandInfo GetDatenstandInfo()
        {
            return CInfoUeberDatenstand.Current.m_PropAnrufliste;
        }

        /// <summary>After an update the list file is read again, also when the view started without one.</summary>
        protected override async Task<CSuccessResult> ReopenCurrentDocument()
        {
            if (string.IsNullOrEmpty(FileNameToOpen) && m_AnruflisteDoc.GetFile().Exists)
                FileNameToOpen = m_AnruflisteDoc.m_Filename;
            return await base.ReopenCurrentDocument();
        }
    }
}
