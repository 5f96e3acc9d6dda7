using System.Collections.Generic;
using ObbeNex.Controls;
using ObbeNex.DocView;
using ObbeNex.Pages;
using PelbeRen.ZeitmgmtBase.Pages;
using PelbeRen.ZeitmgmtBase.XMLElement;

namespace PelbeRen.ZeitmgmtBase.Base
{
    /// <summary>
    /// A view of time entries with the tabs list, filter and (optionally) overview. The tabs are
    /// created once and kept across content rebuilds; the list is refreshed on a rebuild and
    /// whenever the page shows again (e.g. after an entry was added or edited).
    /// </summary>
    public abstract class CZeitBaseView : CView_TabBase
    {
        protected CTabHeaderCtrlItem_BaseZeitliste m_TabZeiten;
        protected CTabHeaderCtrlItem_BaseZeitFilter m_TabFilter;
        protected CTabHeaderCtrlItem_BaseZeitUeberblick m_TabUeberblick;

        protected CZeitBaseView(CDocument _Doc) : base(_Doc) { }

        /// <summary>The entries to list.</summary>
        public abstract List<XmlElementZeitItemBase> GetDaten();

        protected abstract CTabHeaderCtrlItem_BaseZeitliste CreateTabZeiten();

        protected virtual CTabHeaderCtrlItem_BaseZeitUeberblick CreateTabUeberblick() { return null; }

        protected virtual CTabHeaderCtrlItem_BaseZeitFilter CreateTabFilter() { return new CTabHeaderCtrlItem_BaseZeitFilter(this); }

        /// <summary>The page that shows one entry; null shows nothing.</summary>
        public abstract PageBaseWithProgress CreatePageShowContent_H(XmlElementZeitItemBase Item);

        /// <summary>Whether the entries may be filtered by site; otherwise FesterBstName names the one site.</summary>
        public virtual bool HabeBaustellenFilter(out string FesterBstName)
        {
            FesterBstName = "";
            return true;
        }

        protected override CTabHeaderCtrlItem AddTabs(List<CTabHeaderCtrlItem> Array)
        {
            if (m_TabZeiten == null)
            {
                m_TabZeiten = CreateTabZeiten();
                m_TabFilter = CreateTabFilter();
                m_TabUeberblick = CreateTabUeberblick();
            }
            else
            {
                UpdateDaten();
            }
            Array.Add(m_TabZeiten);
            if (m_TabFilter != null) Array.Add(m_TabFilter);
            if (m_TabUeberblick != null) Array.Add(m_TabUeberblick);
            return m_TabZeiten;
        }

        public MFListViewMitSuche<XmlElementZeitItemBase> GetListView() { return m_TabZeiten.GetListView(); }

        public bool MatchtZusatzfilter(XmlElementZeitItemBase Item)
        {
            return m_TabFilter == null || m_TabFilter.MatchtZusatzfilter(Item);
        }

        public void GotoTabDaten() { m_TabHeaderCtrl?.SelectTab(m_TabZeiten); }

        public CTabHeaderCtrlItem_BaseZeitFilter GetCurFilter() { return m_TabFilter; }

        /// <summary>Shows the document's entries anew.</summary>
        public void UpdateDaten()
        {
            m_TabZeiten?.SetData(GetDaten());
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            UpdateDaten();
            UpdateBtnWarnung();
        }
    }

    /// <summary>
    /// Sums of net hours per row (a period of days) and hour type, shown as a table with a header
    /// row and column and a sum row and column; header and sum cells are bold.
    /// </summary>
    public abstract class CUeberblickArrayZeitBase
    {
        readonly SortedDictionary<string, Dictionary<string, double>> m_Zeilen = new SortedDictionary<string, Dictionary<string, double>>();
        readonly Dictionary<string, string> m_ZeilenText = new Dictionary<string, string>();
        readonly SortedDictionary<string, string> m_Spalten = new SortedDictionary<string, string>();

        /// <summary>The sortable key of the row a date belongs to, and its text.</summary>
        protected abstract string GetZeilenSchluessel(ObbeNex.Base.T_Datum Datum);
        protected abstract string GetZeilenText(ObbeNex.Base.T_Datum Datum);

        public void Reset()
        {
            m_Zeilen.Clear();
            m_ZeilenText.Clear();
            m_Spalten.Clear();
        }

        public void Add(int Stundenart, bool IstNeuZWG, double Stunden, ObbeNex.Base.T_Datum Datum)
        {
            string Spalte = Stundenart.ToString("D3") + (IstNeuZWG ? "Z" : "");
            m_Spalten[Spalte] = CStundenartMitZWGArray.GetText(Stundenart, IstNeuZWG);
            string Zeile = GetZeilenSchluessel(Datum);
            m_ZeilenText[Zeile] = GetZeilenText(Datum);
            if (!m_Zeilen.TryGetValue(Zeile, out var Werte))
                m_Zeilen[Zeile] = Werte = new Dictionary<string, double>();
            Werte.TryGetValue(Spalte, out double Alt);
            Werte[Spalte] = Alt + Stunden;
        }

        public int GetRowCount() { return m_Zeilen.Count + 2; }
        public int GetColumnCount() { return m_Spalten.Count + 2; }

        public bool ShowRowColBold(int Row, int Col)
        {
            return Row == 0 || Col == 0 || Row == GetRowCount() - 1 || Col == GetColumnCount() - 1;
        }

        /// <summary>The cell value in hours:minutes ("" for an empty cell); row 0 and column 0 hold the headers.</summary>
        public string GetRowColValue(int Row, int Col)
        {
            var Spalten = new List<string>(m_Spalten.Keys);
            var Zeilen = new List<string>(m_Zeilen.Keys);
            bool SummeZeile = Row == GetRowCount() - 1, SummeSpalte = Col == GetColumnCount() - 1;
            if (Row == 0)
                return Col == 0 ? "" : SummeSpalte ? "Summe" : m_Spalten[Spalten[Col - 1]];
            if (Col == 0)
                return SummeZeile ? "Summe" : m_ZeilenText[Zeilen[Row - 1]];
            double Summe = 0;
            foreach (string z in Zeilen)
            {
                if (!SummeZeile && z != Zeilen[Row - 1])
                    continue;
                foreach (var w in m_Zeilen[z])
                    if (SummeSpalte || w.Key == Spalten[Col - 1])
                        Summe += w.Value;
            }
            return Summe == 0 ? "" : new ObbeNex.Base.T_ZeitSpanne(Summe).ToString();
        }
    }
}
