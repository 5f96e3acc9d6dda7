using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.DocView;
using PelbeRen.InterneMail.Base;
using PelbeRen.InterneMail.Datenaktualisierung;
using PelbeRen.InterneMail.Pages;
using PelbeRen.InterneMail.XMLElement;

namespace PelbeRen.InterneMail.DocView
{
    /// <summary>
    /// The iMail list (newest first, with a day heading where the day changes) and its filter tab.
    /// With m_ChatDocName set only the mails about that document are listed (document chat).
    /// The menu starts a new mail; the refresh shortcut runs the iMail update.
    /// </summary>
    public class CInterneMailView : CView_TabBase
    {
        public CInterneMailDoc m_InterneMailDoc;
        public string m_ChatDocName;
        CTabHeaderCtrlItem_InterneMailFilter m_Filter;

        public CInterneMailView(CInterneMailDoc _Doc) : base(_Doc)
        {
            m_InterneMailDoc = _Doc;
            m_AktualisierungDirect = new CAktualisierungDirect_IMail();
        }

        public List<XmlElementInterneMailItem> GetDaten()
        {
            return m_InterneMailDoc.GetAlleMails().OrderByDescending(m => m.m_XmlTimestamp.Value).ToList();
        }

        /// <summary>A day heading on each row of the list as shown whose day differs from the row before.</summary>
        static List<XmlElementInterneMailItem> SetzeUeberschriften(List<XmlElementInterneMailItem> Liste)
        {
            if (Liste == null)
                return null;
            string LetzterTag = null;
            foreach (XmlElementInterneMailItem Item in Liste)
            {
                string Tag = Item.m_XmlTimestamp.GetZeitstempelAlsText();
                Tag = Tag.Length >= 10 ? Tag.Substring(0, 10) : Tag;
                Item.m_UeberschriftText = Tag;
                Item.m_IstUeberschriftSichtbar = Tag != LetzterTag;
                LetzterTag = Tag;
            }
            return Liste;
        }

        public CTabHeaderCtrlItem_InterneMailFilter GetCurFilter()
        {
            return m_Filter;
        }

        protected override CTabHeaderCtrlItem AddTabs(List<CTabHeaderCtrlItem> Array)
        {
            var Liste = new CTabHeaderCtrlItem_InterneMail(this, GetDaten());
            // The headings are set after the chat and filter selection, on the rows that are shown.
            var ListView = Liste.GetListView();
            var Filter = ListView.m_Filter;
            ListView.m_Filter = (Daten, cancelToken) => SetzeUeberschriften(Filter(Daten, cancelToken));
            m_Filter = m_Filter ?? new CTabHeaderCtrlItem_InterneMailFilter(this);
            Array.Add(Liste);
            Array.Add(m_Filter);
            return Liste;
        }

        protected override int GetCountNotSync()
        {
            return m_InterneMailDoc.GetCountNotSync();
        }

        protected override CDatenstandInfo GetDatenstandInfo()
        {
            return CInfoUeberDatenstand.Current.m_PropIMail;
        }

        protected override void AddMenueEintraege()
        {
            base.AddMenueEintraege();
            AddMenuButton("Neue iMail", () =>
            {
                var Daten = new CReceivedDataForNewInterneMail();
                if (!string.IsNullOrEmpty(m_ChatDocName))
                    Daten.m_Dokumente.Add(m_ChatDocName);
                StartNewPage(new CInterneMailView_Neu(m_InterneMailDoc, Daten));
            });
        }

        /// <summary>The stored mails; without a file yet the list is empty (not an error).</summary>
        protected override void LadeDaten_CanBlock()
        {
            m_OpenSuccessResult = m_InterneMailDoc.Laden();
        }

        protected override async Task<CSuccessResult> ReopenCurrentDocument()
        {
            CSuccessResult Res = await Task.Run(() => m_InterneMailDoc.Laden());
            UpdateUI();
            return Res;
        }
    }
}
