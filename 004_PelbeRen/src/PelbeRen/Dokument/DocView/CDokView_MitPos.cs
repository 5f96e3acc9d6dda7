using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using ObbeNex.Base;
using ObbeNex.DocView;
using PelbeRen.Dokument.XMLElement;
using Xamarin.Forms;

namespace PelbeRen.Dokument.DocView
{
    /// <summary>
    /// A row of a document list whose background the view sets (selection, alternating colours).
    /// </summary>
    public interface IListViewItem
    {
        Color BkColor { get; set; }
    }

    /// <summary>
    /// A text line that belongs to a paragraph of the document.
    /// </summary>
    public class CAbsatzTextZeile : CTextZeile
    {
        public XmlElementAbsatzItem m_XmlAbsatz;

        public CAbsatzTextZeile(string _ZeilenTextLeft, string _ZeilenTextRight, XmlElementAbsatzItem _XmlAbsatz) : base(_ZeilenTextLeft, _ZeilenTextRight)
        {
            m_XmlAbsatz = _XmlAbsatz;
        }
    }

    /// <summary>
    /// Shows a document as a list of text lines: headings (types 330 and 101) bold, each position
    /// (102) with a line of quantity and unit and, if prices are shown, the total price. The
    /// condensed view keeps only the headings and positions, each with its first text line.
    /// </summary>
    public class CDokView_MitPos : CView
    {
        protected CDokumentBaseDoc m_DokDoc;
        public MFListView<CTextZeile> m_ListView;
        public List<CTextZeile> m_TextZeilenArray = new List<CTextZeile>();
        public bool m_bAnsichtVerdichtet;

        public CDokView_MitPos(CDokumentBaseDoc _Doc) : base(_Doc)
        {
            m_DokDoc = _Doc;
            m_ListView = new MFListView<CTextZeile>
            {
                HasUnevenRows = true,
                bShowAlternatingItemBKColor = false,
                ItemTemplate = CSimpleListEntry_OneLineLeftRight.CreateDataTemplate(),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            m_ListView.ItemSelected += (s, e) => OnItemSelected(e.SelectedItem as CTextZeile);
        }

        protected virtual List<XmlElementAbsatzItem> GetAbsaetze()
        {
            return m_DokDoc.m_XmlAbsaetze.m_XmlAbsaetze.GetList();
        }

        protected virtual bool ShowAbsatz(XmlElementAbsatzItem xmlAbsatz)
        {
            int Typ = xmlAbsatz.m_XmlTyp.Value;
            return !m_bAnsichtVerdichtet || Typ == 330 || Typ == 101 || Typ == 102;
        }

        public virtual bool ZeigePreise()
        {
            return true;
        }

        /// <summary>
        /// Adds the position line (quantity and unit, total price) after the paragraph's text.
        /// </summary>
        protected virtual void InsertPostenTexte(List<CTextZeile> TextZeilen, XmlElementAbsatzItem XmlAbsatz, double LineWidth)
        {
            XmlElementPosition Pos = XmlAbsatz.m_XmlPosition;
            string Menge = string.Format(CultureInfo.CurrentCulture, "{0:0.###} {1}", Pos.m_XmlMenge.Value, Pos.m_XmlEinheit.Value);
            string Preis = ZeigePreise() ? string.Format(CultureInfo.CurrentCulture, "{0:0.00} €", Pos.m_XmlMenge.Value * Pos.m_XmlEinheitspreis.Value) : "";
            TextZeilen.Add(new CAbsatzTextZeile(Menge, Preis, XmlAbsatz));
        }

        List<CTextZeile> BuildTextZeilen(double LineWidth)
        {
            var Result = new List<CTextZeile>();
            foreach (XmlElementAbsatzItem Absatz in GetAbsaetze())
            {
                if (!ShowAbsatz(Absatz))
                    continue;
                int Typ = Absatz.m_XmlTyp.Value;
                var Zeilen = new List<CTextZeile>();
                string[] Texte = (Absatz.m_XmlText.Value ?? "").Replace("\r", "").Split('\n');
                for (int i = 0; i < Texte.Length && (i == 0 || !m_bAnsichtVerdichtet); i++)
                {
                    string Links = i == 0 && Typ == 102 ? Absatz.m_XmlPosition.GetPosNrText() + " " + Texte[i] : Texte[i];
                    Zeilen.Add(new CAbsatzTextZeile(Links.Trim(), "", Absatz) { m_bBold = Typ == 330 || Typ == 101 });
                }
                if (Typ == 102)
                    InsertPostenTexte(Zeilen, Absatz, LineWidth);
                Result.AddRange(Zeilen);
            }
            for (int i = 0; i < Result.Count; i++)
            {
                Result[i].m_AlternatingBkColor = i % 2 == 0 ? CColors.m_ListViewItemColor1 : CColors.m_ListViewItemColor2;
                Result[i].BkColor = Result[i].m_AlternatingBkColor;
            }
            return Result;
        }

        /// <summary>
        /// Lets a page take what its lines depend on (such as counts) before each build of them.
        /// </summary>
        protected virtual void AfterRenderText()
        {
        }

        /// <summary>
        /// Builds the lines anew (off the UI thread) and shows them.
        /// </summary>
        public async Task RenderTextNow()
        {
            double Breite = m_ListView.Width;
            AfterRenderText();
            m_TextZeilenArray = await Task.Run(() => BuildTextZeilen(Breite));
            m_ListView.SetGesamtArray(m_TextZeilenArray);
        }

        protected override async void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            Parent.Children.Add(m_ListView);
            await RenderTextNow();
            // The shortcuts (and what they show, e.g. counts) follow the lines just rendered.
            UpdateShortcutMenu();
            await OnAfterAppearing();
        }

        /// <summary>
        /// Marks the chosen line.
        /// </summary>
        protected virtual void OnItemSelected(CTextZeile Zeile)
        {
            foreach (IListViewItem Item in m_TextZeilenArray)
                Item.BkColor = Item == Zeile ? CColors.m_ListViewSelColor : ((CTextZeile)Item).m_AlternatingBkColor;
        }

        /// <summary>
        /// Runs once the lines are shown; keeps a selected line in view.
        /// </summary>
        protected virtual Task OnAfterAppearing()
        {
            if (m_ListView.SelectedItem != null)
                m_ListView.ScrollTo(m_ListView.SelectedItem, ScrollToPosition.MakeVisible, false);
            return Task.CompletedTask;
        }

        public virtual async Task OnToogleAnsichtVerdichtet()
        {
            m_bAnsichtVerdichtet = !m_bAnsichtVerdichtet;
            await RenderTextNow();
        }

        public void AddMenuAnsichtVerdichtetLayout()
        {
            AddMenuButtonCheck("Ansicht verdichtet", async () => await OnToogleAnsichtVerdichtet(), m_bAnsichtVerdichtet);
        }

        protected override void AddMenueEintraege()
        {
            base.AddMenueEintraege();
            AddMenuAnsichtVerdichtetLayout();
        }
    }
}
