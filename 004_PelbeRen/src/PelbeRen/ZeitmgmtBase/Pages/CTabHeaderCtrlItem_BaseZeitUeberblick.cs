/*
 * Draws the overview tab as a table whose cell values, row and column counts and bold marks come
 * from an overview array created on demand. InitDataBk resets that array and adds each list item
 * the view's MatchtZusatzfilter accepts. UpdateUI then clears and refills one Grid, placing data
 * in odd rows and columns and 1-unit lines in even ones. OnReload runs InitDataBk on a worker task
 * and UpdateUI on the main thread, both under the same lock, so these steps of one reload, or of
 * overlapping reloads, do not run at the same time.
 */
using ObbeNex.Base;
using ObbeNex.Pages;
using Xamarin.Forms;
using PelbeRen.ZeitmgmtBase.XMLElement;
using PelbeRen.ZeitmgmtBase.Base;

namespace PelbeRen.ZeitmgmtBase.Pages
{
    public abstract class CTabHeaderCtrlItem_BaseZeitUeberblick : CTabHeaderCtrlItem_BaseZeitInfo
    {
        #region CTabHeaderCtrlItem_BaseZeitUeberblick
        CUeberblickArrayZeitBase _UeberblickArray = null;
        Grid _DataContent;
        readonly object _UeberblickLock = new object();

        /// <summary>
        /// Created by the derived class on first access and reused afterwards; InitDataBk resets it
        /// rather than replacing it.
        /// </summary>
        CUeberblickArrayZeitBase m_UeberblickArray
        {
            get
            {
                if (_UeberblickArray == null)
                {
                    _UeberblickArray = CreateZeitUeberblickArray();
                }
                return _UeberblickArray;
            }
        }

        protected abstract CUeberblickArrayZeitBase CreateZeitUeberblickArray();
        #endregion

        public CTabHeaderCtrlItem_BaseZeitUeberblick(CZeitBaseView _Parent)
            : base(_Parent, "Überblick", "uebersicht.png")
        {

        }

        #region ITabHeaderCtrlItem

        /// <summary>
        /// One Grid is kept for the tab's lifetime. UpdateUI clears and refills it, so the
        /// ScrollView built in CreateMainContent keeps showing current data.
        /// </summary>
        Grid m_DataContent
        {
            get
            {
                if (_DataContent == null)
                {
                    _DataContent = new Grid
                    {
                        ColumnSpacing = 0,
                        RowSpacing = 0,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand
                    };
                }

                return _DataContent;
            }
        }

        protected override View CreateMainContent()
        {
            return new ScrollView
            {
                Content = m_DataContent,
                Orientation = ScrollOrientation.Both,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
        }

        public override void OnReload()
        {
            base.OnReload();

            // The data step runs off the main thread. UI changes go back through
            // BeginInvokeOnMainThread, because Xamarin.Forms views must be changed on the main
            // thread.
            System.Threading.Tasks.Task.Run(() =>
            {
                lock (_UeberblickLock)
                {
                    InitDataBk();
                }
                Device.BeginInvokeOnMainThread(() =>
                {
                    lock (_UeberblickLock)
                    {
                        UpdateUI();
                    }

                });
            });
        }
        #endregion

        #region CMitarbeiterzeitmanagementNewTab_BaseUeberblick
        public override void InitDataBk()
        {
            m_UeberblickArray.Reset();

            foreach (XmlElementZeitItemBase f in GetGesamtArray())
            {
                if (m_Parent.MatchtZusatzfilter(f))
                {
                    // Each accepted item contributes its hour type, m_XmlIstNeuZWG flag, net time
                    // span and date.
                    m_UeberblickArray.Add(f.m_XmlStundenart.Value, f.m_XmlIstNeuZWG.Value, f.GetNettoZeitspanne(), f.GetDatum());
                }
            }

        }

        public override void UpdateUI()
        {

            int rowcount = m_UeberblickArray.GetRowCount();
            int colcount = m_UeberblickArray.GetColumnCount();

            // Tabelle vorbereiten
            m_DataContent.Children.Clear();
            m_DataContent.RowDefinitions.Clear();
            // Rows alternate: even indices hold the grid lines with Auto height, and odd ones hold
            // data at twice the default font size. Example: rowcount 3 gives 7 rows, with data in
            // rows 1, 3 and 5.
            for (int i = 0; i < (rowcount * 2) + 1; i++)
            {
                m_DataContent.RowDefinitions.Add(new RowDefinition
                {
                    Height = (i % 2) == 0 ? GridLength.Auto : ((double)(2 * CCommon.DefaultCtrlFontSize))
                });
            }
            m_DataContent.ColumnDefinitions.Clear();
            // Columns follow the same 2n+1 pattern, all with Auto width.
            for (int i = 0; i < (colcount * 2) + 1; i++)
            {
                m_DataContent.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = GridLength.Auto
                });
            }

            for (int Row = 0; Row < rowcount; Row++)
            {
                for (int Col = 0; Col < colcount; Col++)
                {
                    // Cell (Row, Col) goes to grid column 2*Col+1 and row 2*Row+1, so (1, 2) lands
                    // in column 5, row 3. The 4-wide BoxViews on both sides pad the label in the
                    // cell's background colour.
                    m_DataContent.Children.Add(new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Padding = 0,
                        Spacing = 0,
                        Children = 
                            {
                                new BoxView{BackgroundColor=GetRowColBkColor(Row,Col),WidthRequest=4},
                                CreateRowColDataLabel(Row,Col),
                                new BoxView{BackgroundColor=GetRowColBkColor(Row,Col),WidthRequest=4}
                            }
                    }, (2 * Col) + 1, (2 * Row) + 1);
                }

            }

            // Gitterlinien zeichnen

            Color LineColor = Color.LightGray;

            // Horizontal lines sit in rows 0, 2, ..., 2*rowcount and span all 2*colcount+1
            // columns. The span is set on the child just added, which is the last one in Children.
            for (int i = 0; i <= rowcount; i++)
            {
                m_DataContent.Children.Add(new BoxView
                {
                    BackgroundColor = LineColor,
                    HeightRequest = 1
                }, 0, 2 * i);
                Grid.SetColumnSpan(m_DataContent.Children[m_DataContent.Children.Count - 1], (2 * colcount) + 1);
            }
            // Vertical lines sit in the even columns 0 to 2*colcount and span every row.
            for (int i = 0; i <= colcount; i++)
            {
                m_DataContent.Children.Add(new BoxView
                {
                    BackgroundColor = LineColor,
                    WidthRequest = 1
                }, 2*i, 0);
                Grid.SetRowSpan(m_DataContent.Children[m_DataContent.Children.Count - 1], (2 * rowcount) + 1);
            }
            
        }

        Color GetRowColBkColor(int Row,int Col)
        {
            // Cells the array marks bold use the menu background; all others use the window
            // background.
            if (m_UeberblickArray.ShowRowColBold(Row, Col)) { return CColors.m_MenuBk; }
            else { return CColors.m_ColorWindowBackground; }
        }

        Label CreateRowColDataLabel(int Row, int Col)
        {
            Label Lbl = CCommon.CreateTextLabel(m_UeberblickArray.GetRowColValue(Row, Col));
            Lbl.LineBreakMode = LineBreakMode.NoWrap;
            Lbl.VerticalOptions = LayoutOptions.FillAndExpand;
            Lbl.HorizontalOptions = LayoutOptions.FillAndExpand;
            Lbl.VerticalTextAlignment = TextAlignment.Center;
            Lbl.BackgroundColor = GetRowColBkColor(Row, Col);
            // Bold cells get the menu text colour, bold font and centred text. Other values are
            // aligned to the end.
            if (m_UeberblickArray.ShowRowColBold(Row, Col))
            {
               
                Lbl.TextColor = CColors.m_MenuBtnText;
                Lbl.FontAttributes = FontAttributes.Bold;
                Lbl.HorizontalTextAlignment = TextAlignment.Center;
            }
            else
            {
                Lbl.HorizontalTextAlignment = TextAlignment.End;
            }

            return Lbl;
        }




       


        
        #endregion
    }
}
