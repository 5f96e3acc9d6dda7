using System.Collections.Generic;
using System.Linq;
using ObbeNex.Base;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace ObbeNex.Controls
{
    /// <summary>How SetCheck changes an item: toggle it, or check or uncheck it.</summary>
    public enum T_SelectAll
    {
        Umschalten,
        Alle,
        Keine
    }

    /// <summary>The line above a selection list naming the chosen entries.</summary>
    public class CLabelCurrentSelections
    {
        readonly Label m_Label = CCommon.CreateTextLabel("");

        public View GetMainView() { return m_Label; }

        public void Update(IEnumerable<string> Texte)
        {
            string s = string.Join(", ", Texte);
            m_Label.Text = string.IsNullOrEmpty(s) ? "nichts gewählt" : "gewählt: " + s;
        }
    }

    /// <summary>An entry of a selection list: its text and whether it is checked.</summary>
    public abstract class CListViewItemForSelection
    {
        public CLabelCurrentSelections m_LabelCurrentSelections;
        /// <summary>Bound by the row's check box (a property, so the binding can read it).</summary>
        public bool m_ListItemChecked { get; set; }

        protected CListViewItemForSelection(CLabelCurrentSelections _LabelCurrentSelections)
        {
            m_LabelCurrentSelections = _LabelCurrentSelections;
        }

        public abstract string GetText();

        /// <summary>Bound by the list row.</summary>
        public string m_Text => GetText();
    }

    /// <summary>
    /// A tab that lists entries to choose from (several, or one with m_bModeMultiSelection false).
    /// The entries come from LoadDataInBK on a worker thread unless the subclass fills m_Data
    /// itself; an initial selection (by text) is applied once the entries are there.
    /// </summary>
    public abstract class CTabHeaderCtrlItem_ListViewForSelection<T> : CTabHeaderCtrlItem where T : CListViewItemForSelection
    {
        protected PageBaseWithProgress m_Parent;
        public bool m_bModeMultiSelection = true;
        public List<T> m_Data;
        protected CSuccessResult m_LoadingSuccess;
        protected CLabelCurrentSelections m_LabelCurrentSelections = new CLabelCurrentSelections();
        public ListView m_ListView;
        /// <summary>The list itself (= m_ListView): shows m_Data through AnwendenZusatzfilter; a tap runs Execute.</summary>
        public MFListViewMitSuche<T> m_MFListViewMitSuche;
        protected Label m_LblInfo = CCommon.CreateTextLabel("");
        List<string> m_InitialeSelection;

        public CTabHeaderCtrlItem_ListViewForSelection(PageBaseWithProgress _Parent, string _Title, string _IconID = null) : base(_Title, _IconID)
        {
            m_Parent = _Parent;
            m_MFListViewMitSuche = new MFListViewMitSuche<T> { HasUnevenRows = true, VerticalOptions = LayoutOptions.FillAndExpand, ItemTemplate = new DataTemplate(CreateRow) };
            m_MFListViewMitSuche.m_Filter = AnwendenZusatzfilter;
            m_MFListViewMitSuche.m_OnExecute = Execute;
            m_ListView = m_MFListViewMitSuche;
        }

        ViewCell CreateRow()
        {
            var Check = new CheckBox { IsEnabled = false };
            Check.SetBinding(CheckBox.IsCheckedProperty, nameof(CListViewItemForSelection.m_ListItemChecked));
            var Text = CCommon.CreateTextLabel("");
            Text.SetBinding(Label.TextProperty, nameof(CListViewItemForSelection.m_Text));
            return new ViewCell { View = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { Check, Text } } };
        }

        protected abstract CSuccessResult LoadDataInBK(List<T> Result);

        /// <summary>The search text the list starts with.</summary>
        protected string m_InitialerFilter
        {
            get { return m_MFListViewMitSuche.m_InitialerFilter; }
            set { m_MFListViewMitSuche.m_InitialerFilter = value; }
        }

        public PageBaseWithProgress GetParent()
        {
            return m_Parent;
        }

        /// <summary>A tap on an entry: checks or unchecks it.</summary>
        protected virtual void Execute(T Item)
        {
            SetCheck(Item, T_SelectAll.Umschalten);
        }

        /// <summary>Narrows the entries shown (all by default).</summary>
        protected virtual List<T> AnwendenZusatzfilter(List<T> Array, System.Threading.CancellationToken cancelToken)
        {
            return Array;
        }

        void ZeigeListe()
        {
            m_MFListViewMitSuche.m_GesamtArray = m_Data ?? new List<T>();
            m_MFListViewMitSuche.StarteSuche();
        }

        public virtual string GetEmptyDataFehlertext() { return "Bitte " + m_Name + " wählen."; }

        protected virtual string GetTextEmptyList() { return "Keine Einträge vorhanden."; }

        /// <summary>Called per initial text with whether an entry of that text was found.</summary>
        protected virtual void OnInitialSelectionFound(string strSel, bool InitialSelectionFound) { }

        /// <summary>Builds the tab: the selection line, an info line and the list.</summary>
        protected virtual void InitContent(StackLayout Parent)
        {
            Parent.Children.Add(m_LabelCurrentSelections.GetMainView());
            Parent.Children.Add(m_LblInfo);
            Parent.Children.Add(m_ListView);
        }

        public override void OnFirstEnterPage()
        {
            base.OnFirstEnterPage();
            var Content = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            InitContent(Content);
            m_Content = Content;
        }

        public override bool NeedsDataProcessingInBackground() { return m_Data == null; }

        public override void InitDataBk()
        {
            if (m_Data != null)
                return;
            var Result = new List<T>();
            m_LoadingSuccess = LoadDataInBK(Result);
            m_Data = Result;
        }

        public override void UpdateUI()
        {
            ApplyInitialeSelection();
            ZeigeListe();
            if (m_LoadingSuccess != null && !CSuccessResult.Success(m_LoadingSuccess))
                m_LblInfo.Text = CSuccessResult.GetFehlermeldung(m_LoadingSuccess);
            else
                m_LblInfo.Text = (m_Data == null || m_Data.Count == 0) ? GetTextEmptyList() : "";
            m_LblInfo.IsVisible = !string.IsNullOrEmpty(m_LblInfo.Text);
            UpdateLabel();
        }

        void UpdateLabel()
        {
            m_LabelCurrentSelections.Update(GetSelectedItems().Select(x => x.GetText()));
        }

        /// <summary>Remembers the texts to check once the entries are loaded (replacing any earlier ones).</summary>
        public void SetInitialeSelection(IEnumerable<string> Texte)
        {
            m_InitialeSelection = Texte == null ? null : new List<string>(Texte);
            if (m_Data != null)
            {
                foreach (T Item in m_Data)
                    Item.m_ListItemChecked = false;
                ApplyInitialeSelection();
            }
        }

        public bool IstInInitialerSelection(string Text)
        {
            return m_InitialeSelection != null && m_InitialeSelection.Any(x => CCompare.CompareNoCase(x, Text) == 0);
        }

        void ApplyInitialeSelection()
        {
            if (m_InitialeSelection == null || m_Data == null)
                return;
            foreach (string s in m_InitialeSelection)
            {
                bool bFound = false;
                foreach (T Item in m_Data)
                {
                    if (CCompare.CompareNoCase(Item.GetText(), s) == 0)
                    {
                        Item.m_ListItemChecked = true;
                        bFound = true;
                        if (!m_bModeMultiSelection)
                            break;
                    }
                }
                OnInitialSelectionFound(s, bFound);
            }
            m_InitialeSelection = null;
        }

        public List<T> GetSelectedItems()
        {
            ApplyInitialeSelection();
            return m_Data == null ? new List<T>() : m_Data.Where(x => x.m_ListItemChecked).ToList();
        }

        /// <summary>Checks, unchecks or toggles the item; in single mode every other item is unchecked.</summary>
        protected virtual void SetCheck(T Item, T_SelectAll Mode)
        {
            bool bCheck = Mode == T_SelectAll.Alle || (Mode == T_SelectAll.Umschalten && !Item.m_ListItemChecked);
            if (bCheck && !m_bModeMultiSelection && m_Data != null)
                foreach (T Other in m_Data)
                    Other.m_ListItemChecked = false;
            Item.m_ListItemChecked = bCheck;
            ZeigeListe();
            UpdateLabel();
        }

        /// <summary>At least one entry must be chosen.</summary>
        public virtual bool HasData(out string Fehlermeldung)
        {
            Fehlermeldung = "";
            if (GetSelectedItems().Count > 0)
                return true;
            Fehlermeldung = GetEmptyDataFehlertext();
            return false;
        }
    }
}
