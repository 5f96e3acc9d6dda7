using PelbeRen.Abwesenheiten.Base;
using PelbeRen.Abwesenheiten.DocView;
using PelbeRen.Abwesenheiten.XMLElement;
using PelbeRen.Termine.Base;
using ObbeNex;
using ObbeNex.Base;
using ObbeNex.Pages;
using ObbeNex.Tabelle;
using ObbeNex.XMLHelper;
using System.Collections.Generic;
using Xamarin.Forms;

namespace PelbeRen.Abwesenheiten.Pages
{
    /// <summary>
    /// Day totals for one person and one absence type, split by year relative to the current year
    /// at load time. Each field is the sum of the entries' m_XmlTag values.
    /// </summary>
    internal class CAbwesenheitUeberblickData
    {
        public double m_LetztesJahr = 0;
        public double m_DiesesJahr = 0;
        public double m_NaehchstesJahr = 0;
    }

    /// <summary>
    /// Per-person data: m_Data maps a type number to its totals, and m_Tabelle is the display table
    /// built from them after loading finishes.
    /// </summary>
    internal class CAbwesenheitUeberblickDataJePerson
    {
        public Dictionary<int, CAbwesenheitUeberblickData> m_Data = new Dictionary<int, CAbwesenheitUeberblickData>();

        public CTabelle m_Tabelle = new CTabelle();
        

        /// <summary>
        /// Bold cells, such as the type names added with AddBoldColText, get the menu background.
        /// All other cells, including positions with no item, get the window background.
        /// </summary>
        public Color GetRowColBkColor(int Row, int Col)
        {

            CTabelleItem item_Row_0 = m_Tabelle.GetItem(Row, Col);
            if (item_Row_0 != null && item_Row_0.m_bBold)
            {
                return CColors.m_MenuBk;
            }
            else
            {
                return CColors.m_ColorWindowBackground;
            }
        }

        /// <summary>
        /// Builds the label for one table position. A position the column does not fill gets an
        /// empty placeholder item, so short columns still produce a label.
        /// </summary>
        public Label CreateRowColDataLabel(int Row, int Col, Dictionary<CTabelleItem, CDetailFilter> TapItemData)
        {
            CTabelleItem item_Row_Col = m_Tabelle.GetItem(Row, Col);
            if (item_Row_Col == null)
            {
                item_Row_Col = new CTabelleItem("");
            }

            Label lbl = CCommon.CreateTextLabel(item_Row_Col.m_Text);
            lbl.LineBreakMode = LineBreakMode.NoWrap;
            lbl.VerticalOptions = LayoutOptions.FillAndExpand;
            lbl.HorizontalOptions = LayoutOptions.FillAndExpand;
            lbl.VerticalTextAlignment = TextAlignment.Center;

            lbl.BackgroundColor = GetRowColBkColor(Row, Col);

            // Bold cells are centred with menu text colour. Plain cells, such as the numeric
            // totals, are aligned to the end.
            if (item_Row_Col.m_bBold)
            {
                lbl.TextColor = CColors.m_MenuBtnText;
                lbl.FontAttributes = FontAttributes.Bold;
                lbl.HorizontalTextAlignment = TextAlignment.Center;
            }
            else
            {
                lbl.HorizontalTextAlignment = TextAlignment.End;
            }

            // A tap gesture is only attached when the cell has a filter entry and that filter
            // carries a gesture. Other cells do not react to taps.
            if (TapItemData.TryGetValue(item_Row_Col, out CDetailFilter info))
            {
                if (info != null && info.gesture != null)
                {
                    lbl.GestureRecognizers.Add(info.gesture);
                }
            }

            return lbl;
        }
    }

    class UeberblickAbwesenheitenPage : PageBaseWithProgress
    {
        /// <summary>
        /// These buttons exist only when the user has the "ich" filter. UpdateIchAlleFilter
        /// dereferences both, so it is only called after they are created, or from their own
        /// callbacks.
        /// </summary>
        private CShortcutImage m_BtnIchFilter = null;
        private CShortcutImage m_BtnAlleFilter = null;

        /// <summary>
        /// Set to OK at the start of each load and overwritten by every month that fails to open,
        /// so after loading it holds the last failure.
        /// </summary>
        private CSuccessResult m_FehlermeldungLaden = CSuccessResult.OK(null);
        /// <summary>
        /// Maps each table cell to the filter its tap opens. The cells themselves are the keys.
        /// </summary>
        Dictionary<CTabelleItem, CDetailFilter> m_TapItemData = new Dictionary<CTabelleItem, CDetailFilter>();

        CAbwesenheitenDoc m_AbwesenheitenDoc;

        /// <summary>
        /// Keyed by the person text from GetPersonalAlsText, so tables appear in sorted name order.
        /// Entries whose person texts match are merged into one table.
        /// </summary>
        SortedDictionary<string, CAbwesenheitUeberblickDataJePerson> m_DataJePerson = new SortedDictionary<string, CAbwesenheitUeberblickDataJePerson>();

        public UeberblickAbwesenheitenPage(CAbwesenheitenDoc _AbwesenheitenDoc)
        {
            m_bHasShortcutPageSchliessen = true;
            m_ToolbarOben.m_bHasMenuOption = true;

            m_AbwesenheitenDoc = _AbwesenheitenDoc;
        }

        void SetShowDetailsFilter(CTabelleItem Item, CDetailFilter DetailFilter)
        {
            m_TapItemData[Item] = DetailFilter;
        }

        /// <summary>
        /// Meant to be called right after a column is created, when its only row is the title cell.
        /// Any other row count asserts and attaches nothing.
        /// </summary>
        void SetShowDetailsFilter_FirstItem(CTabellenSpalte Spalte, CDetailFilter DetailFilter)
        {
            if (Spalte.m_Zeilen.Count != 1)
            {
                CObject.ASSERT(false);
                return;
            }

            SetShowDetailsFilter(Spalte.m_Zeilen[0], DetailFilter);
        }

        protected override void LadeDaten_CanBlock()
        {
            // The current date is read once, so all year buckets, column titles and filters refer
            // to the same year N.
            T_Datum now = T_Datum.Now;

            List <XmlElementAbwesenheit> Items2Filter = new List<XmlElementAbwesenheit>();
            m_DataJePerson = new SortedDictionary<string, CAbwesenheitUeberblickDataJePerson>();
            m_FehlermeldungLaden = CSuccessResult.OK(null);
            // Walks the 36 months from January of N-1 to December of N+1. Months without a file
            // are skipped. A month that fails to open stores its error, and the loop continues
            // with the next month.
            for (int nJahr = now.Jahr - 1; nJahr <= now.Jahr + 1; nJahr++)
            {
                for (int nMonat = 1; nMonat <= 12; nMonat++)
                {
                    CAbwesenheitenMonatDoc Monat = new CAbwesenheitenMonatDoc(new CMonatJahr(nJahr, nMonat));
                    if (Monat.FileExists())
                    {
                        CSuccessResult result = Monat.OnOpenDocumentNow();
                        if (CSuccessResult.Success(result))
                        {
                            foreach (XmlElementAbwesenheit item in Monat.m_XmlData.GetList())
                            {
                                if (!m_AbwesenheitenDoc.IstImmerFrei(item))
                                {
                                    if (StammdatenIchFilterAbwesenheiten.m_bNurMeineAbwesenheiten
                                        && !item.IchBinBeteiligt())
                                    {
                                        continue;
                                    }

                                    Items2Filter.Add(item);

                                    if (!m_DataJePerson.TryGetValue(item.GetPersonalAlsText(), out CAbwesenheitUeberblickDataJePerson DataJePerson))
                                    {
                                        DataJePerson = new CAbwesenheitUeberblickDataJePerson();
                                        m_DataJePerson.Add(item.GetPersonalAlsText(), DataJePerson);
                                    }

                                    if (!DataJePerson.m_Data.TryGetValue(item.m_XmlTyp.Value, out CAbwesenheitUeberblickData Data))
                                    {
                                        Data = new CAbwesenheitUeberblickData();
                                        DataJePerson.m_Data.Add(item.m_XmlTyp.Value, Data);
                                    }

                                    // The year comes from the month document being read, not from
                                    // the entry. For example, an entry read while nJahr is N-1 is
                                    // added to m_LetztesJahr.
                                    if (nJahr == now.Jahr - 1)
                                    {
                                        Data.m_LetztesJahr += item.m_XmlTag.Value;
                                    }
                                    else if (nJahr == now.Jahr)
                                    {
                                        Data.m_DiesesJahr += item.m_XmlTag.Value;
                                    }
                                    else if (nJahr == now.Jahr + 1)
                                    {
                                        Data.m_NaehchstesJahr += item.m_XmlTag.Value;
                                    }
                                }
                            }
                        }
                        else
                        {
                            m_FehlermeldungLaden = result;
                        }
                    }
                }
            }

            // For each person, column 0 is titled with the name and columns 1 to 3 with N-1, N and
            // N+1. The title cells open a filter for the person, or for the person and that year.
            foreach (KeyValuePair<string, CAbwesenheitUeberblickDataJePerson> DataJePerson in m_DataJePerson)
            {
                CAbwesenheitUeberblickDataJePerson Data = DataJePerson.Value;
                Data.m_Tabelle.Add(new CTabellenSpalte(DataJePerson.Key, T_TableTextAusrichtung.Left));
                Data.m_Tabelle.Add(new CTabellenSpalte(string.Format("{0}", now.Jahr - 1), T_TableTextAusrichtung.Right));
                Data.m_Tabelle.Add(new CTabellenSpalte(string.Format("{0}", now.Jahr), T_TableTextAusrichtung.Right));
                Data.m_Tabelle.Add(new CTabellenSpalte(string.Format("{0}", now.Jahr + 1), T_TableTextAusrichtung.Right));

                SetShowDetailsFilter_FirstItem(Data.m_Tabelle[0], new CDetailFilter_Person(this, DataJePerson.Key));
                SetShowDetailsFilter_FirstItem(Data.m_Tabelle[1], new CDetailFilter_PersonJahr(this, DataJePerson.Key, now.Jahr - 1));
                SetShowDetailsFilter_FirstItem(Data.m_Tabelle[2], new CDetailFilter_PersonJahr(this, DataJePerson.Key, now.Jahr));
                SetShowDetailsFilter_FirstItem(Data.m_Tabelle[3], new CDetailFilter_PersonJahr(this, DataJePerson.Key, now.Jahr + 1));

                // Types are shown in numeric order from 0 up to URLAUBSTYP_COUNT-1, and a type
                // with no entries gets no row. For example, a person with totals for types 0 and 2
                // gets the title row plus two rows. A total of 1.5 is printed as 1.50, using the
                // current culture's decimal separator.
                for (int nTyp = 0; nTyp < CAbwesenheitTyp.URLAUBSTYP_COUNT; nTyp++)
                {
                    if (Data.m_Data.TryGetValue(nTyp, out CAbwesenheitUeberblickData AbwData))
                    {
                        CTabelleItem item_Col_0 = Data.m_Tabelle[0].AddBoldColText(CAbwesenheitTyp.m_Current.GetText(nTyp));
                        SetShowDetailsFilter(item_Col_0, new CDetailFilter_PersonTyp(this, DataJePerson.Key, nTyp));

                        CTabelleItem item_Col_1 = Data.m_Tabelle[1].AddColText(string.Format("{0:0.00}", AbwData.m_LetztesJahr));
                        SetShowDetailsFilter(item_Col_1, new CDetailFilter_PersonTypJahr(this, DataJePerson.Key, nTyp, now.Jahr - 1));

                        CTabelleItem item_Col_2 = Data.m_Tabelle[2].AddColText(string.Format("{0:0.00}", AbwData.m_DiesesJahr));
                        SetShowDetailsFilter(item_Col_2, new CDetailFilter_PersonTypJahr(this, DataJePerson.Key, nTyp, now.Jahr));

                        CTabelleItem item_Col_3 = Data.m_Tabelle[3].AddColText(string.Format("{0:0.00}", AbwData.m_NaehchstesJahr));
                        SetShowDetailsFilter(item_Col_3, new CDetailFilter_PersonTypJahr(this, DataJePerson.Key, nTyp, now.Jahr + 1));
                    }
                }
            }

            // Every kept entry is offered to every filter, across all persons, so selecting by
            // person, type and year is left to each filter's AddData. The work grows with entries
            // times cells.
            foreach (XmlElementAbwesenheit item in Items2Filter)
            {
                foreach(KeyValuePair<CTabelleItem, CDetailFilter> filter in m_TapItemData)
                {
                    filter.Value.AddData(item);
                }
            }
        }


        protected override void AddContent(bool bIsHoriz, StackLayout MainParent)
        {
            StackLayout GridPageHead = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
            };

            // A load error replaces the whole summary with its message. An empty result shows only
            // the no-data text.
            if(!CSuccessResult.Success(m_FehlermeldungLaden))
            {
                GridPageHead.Children.Add(CCommon.CreateTextLabel(CSuccessResult.GetFehlermeldung(m_FehlermeldungLaden)));
                MainParent.Children.Add(GridPageHead);
                return;
            }

            if(m_DataJePerson.Count == 0)
            {
                GridPageHead.Children.Add(CCommon.CreateTextLabel("Keine vorliegenden Daten"));
                MainParent.Children.Add(GridPageHead);
                return;
            }

            foreach (KeyValuePair<string, CAbwesenheitUeberblickDataJePerson> DataJePerson in m_DataJePerson)
            {
                CAbwesenheitUeberblickDataJePerson Data = DataJePerson.Value;

                // An empty label serves as vertical spacing before each person's table.
                GridPageHead.Children.Add(CCommon.CreateTextLabel(""));

                Grid GridPP = new Grid
                {
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                };
                GridPageHead.Children.Add(GridPP);

                int RowCount = Data.m_Tabelle.GetCountLines();
                int ColCount = Data.m_Tabelle.Count;

                // Grid rows and columns interleave gridlines and cells. Even indexes hold the
                // lines and odd indexes hold the cells, which are DefaultCtrlFontSize*2 high. For
                // example, 3 table rows give 7 row definitions, with lines at 0, 2, 4 and 6. Four
                // columns give 9 column definitions.
                for (int nRow = 0; nRow < 2 * RowCount+1; nRow++)
                {
                    GridPP.RowDefinitions.Add(new RowDefinition { Height = nRow%2==0? GridLength.Auto: CCommon.DefaultCtrlFontSize*2 });
                }

                for (int nCol = 0; nCol < 2 * ColCount + 1; nCol++)
                {
                    GridPP.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                }

                for (int nRow = 0; nRow < RowCount; nRow++)
                {
                    for (int nCol = 0; nCol < ColCount; nCol++)
                    {
                        // Each cell label is flanked by two 4-wide boxes in the cell's own
                        // background colour. This pads the text without leaving a gap in the
                        // colour.
                        StackLayout malinks = new StackLayout
                        {
                            Padding = 0,
                            Spacing = 0,
                            Orientation = StackOrientation.Horizontal
                        };

                        malinks.Children.Add(new BoxView
                        {
                            BackgroundColor = Data.GetRowColBkColor(nRow, nCol),
                            WidthRequest = 4,
                        });

                        malinks.Children.Add(Data.CreateRowColDataLabel(nRow,nCol,m_TapItemData));

                        malinks.Children.Add(new BoxView
                        {
                            BackgroundColor = Data.GetRowColBkColor(nRow, nCol),
                            WidthRequest = 4,
                        });

                        // Table position (nRow, nCol) goes to grid column 2*nCol+1 and grid row
                        // 2*nRow+1, the odd slots between the lines.
                        GridPP.Children.Add(malinks, 2*nCol+1, 2*nRow+1);
                    }
                }

                Color LineColor = Color.LightGray;

                // Horizontal lines fill the even rows 0 to 2*RowCount and span every column. The
                // vertical lines below fill the even columns and span every row.
                for (int nRow = 0; nRow <= RowCount; nRow++)
                {
                    var box = new BoxView
                    {
                        BackgroundColor = LineColor,
                        HeightRequest = 1,
                    };
                    GridPP.Children.Add(box, 0, 2*nRow);
                    Grid.SetColumnSpan(box, 2*ColCount+1);
                }

                for (int nCol = 0; nCol <= ColCount; nCol++)
                {
                    var box = new BoxView
                    {
                        BackgroundColor = LineColor,
                        WidthRequest = 1,
                    };
                    GridPP.Children.Add(box, 2 * nCol, 0);
                    Grid.SetRowSpan(box, 2 * RowCount +1);
                }
            }

            // Scrolls in both directions, because the tables can be wider and taller than the
            // screen.
            MainParent.Children.Add(new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = ScrollOrientation.Both ,
                Content = GridPageHead
            });
        }

        protected override void AddShortcutMenueEintraege()
        {
            base.AddShortcutMenueEintraege();
            // The "ich" and "alle" buttons only appear when the user has the "ich" filter. They
            // act as a pair whose highlight follows the static flag.
            if (StammdatenIchFilterAbwesenheiten.HabeIchFilter_Abwesenheiten())
            {
                m_BtnIchFilter = AddShortcutImageButton("ich.png",
                    () => { OnIchFilter(true); }
                );
                m_BtnAlleFilter = AddShortcutImageButton("alle.png",
                    () => { OnIchFilter(false); }
                );

                UpdateIchAlleFilter();
            }
        }

        void UpdateIchAlleFilter()
        {
            m_BtnIchFilter.ShowSelected(StammdatenIchFilterAbwesenheiten.m_bNurMeineAbwesenheiten);
            m_BtnAlleFilter.ShowSelected(!StammdatenIchFilterAbwesenheiten.m_bNurMeineAbwesenheiten);
        }

        /// <summary>
        /// The flag is read by LadeDaten_CanBlock, so the totals follow the new setting only once
        /// loading runs again after Reload.
        /// </summary>
        void OnIchFilter(bool bIchFilter)
        {
            StammdatenIchFilterAbwesenheiten.m_bNurMeineAbwesenheiten = bIchFilter;
            UpdateIchAlleFilter();
            Reload();
        }


        public override string GetPageSubTitle()
        {
            return "Überblick";
        }
    }
}
