using System;
using System.Globalization;
using ObbeNex.Gestures;
using ObbeNex.Pages;
using ObbeNex.Tabelle;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace ObbeNex.Base
{
    /// <summary>
    /// The month, day and selected range of a month grid, handed to a new page (e.g. after a
    /// rotation) so it shows the same days.
    /// </summary>
    public class CDoSelDateData
    {
        public T_Datum m_CurrentDatum;
        public T_Datum m_SelectionStart;
        public T_Datum m_SelectionEnde;
    }

    /// <summary>
    /// Month calendar: a header with the month name and buttons for the previous and next month,
    /// above the drawn grid of days. A tap selects one day, a drag a range of days; changing the
    /// month selects the whole month. Every change raises m_OnUpdateMonthGridCtrl.
    /// </summary>
    public class CMonthGridBaseCtrl : ContentView
    {
        public T_Datum m_CurrentDatum;
        public T_Datum m_SelectionStart;
        public T_Datum m_SelectionEnde;
        public event Action m_OnUpdateMonthGridCtrl;

        protected CMonthGridBaseCtrlBase m_GridCtrl;
        readonly Label m_LblMonat;

        public CMonthGridBaseCtrl(PageBaseWithProgress _Parent, T_Datum _Datum)
        {
            m_CurrentDatum = new T_Datum(_Datum);
            m_SelectionStart = new T_Datum(_Datum);
            m_SelectionEnde = new T_Datum(_Datum);

            m_LblMonat = CCommon.CreateTextLabel("");
            m_LblMonat.HorizontalOptions = LayoutOptions.CenterAndExpand;
            m_LblMonat.FontAttributes = FontAttributes.Bold;
            var Header = new StackLayout { Orientation = StackOrientation.Horizontal };
            Header.Children.Add(CCommon.CreateTextLabelButton(" < ", () => WechsleMonat(-1)));
            Header.Children.Add(m_LblMonat);
            Header.Children.Add(CCommon.CreateTextLabelButton(" > ", () => WechsleMonat(1)));

            m_GridCtrl = CreateMonthGridBaseCtrlBase(_Parent, m_CurrentDatum);
            m_GridCtrl.VerticalOptions = LayoutOptions.FillAndExpand;
            m_GridCtrl.HorizontalOptions = LayoutOptions.FillAndExpand;
            m_GridCtrl.BuildTabelle();
            UpdateMonatText();

            Content = new StackLayout { Spacing = 0, Children = { Header, m_GridCtrl } };
        }

        protected virtual CMonthGridBaseCtrlBase CreateMonthGridBaseCtrlBase(PageBaseWithProgress _Parent, T_Datum _Datum)
        {
            return new CMonthGridBaseCtrlBase(_Parent, this, _Datum);
        }

        protected virtual bool IstFeiertag(T_Datum Datum)
        {
            return false;
        }

        protected virtual bool IstPartiellerFeiertag(T_Datum Datum)
        {
            return false;
        }

        internal bool IstFeiertag_H(T_Datum Datum, out bool bPartiell)
        {
            bPartiell = false;
            if (IstFeiertag(Datum))
                return true;
            bPartiell = IstPartiellerFeiertag(Datum);
            return bPartiell;
        }

        void UpdateMonatText()
        {
            m_LblMonat.Text = new DateTime(m_CurrentDatum.Jahr, m_CurrentDatum.Monat, 1).ToString("MMMM yyyy", new CultureInfo("de-DE"));
        }

        /// <summary>
        /// Redraws the grid for the current month and selection and tells the listeners.
        /// </summary>
        public void UpdateMonthGridCtrl()
        {
            UpdateMonatText();
            m_GridCtrl.BuildTabelle();
            m_GridCtrl.InvalidateSurface();
            m_OnUpdateMonthGridCtrl?.Invoke();
        }

        /// <summary>
        /// Shows the month of the date and selects that day.
        /// </summary>
        public void GoTo(T_Datum Datum)
        {
            SetSelection(Datum, Datum);
        }

        /// <summary>
        /// Selects the days from Start to Ende (in either order); the grid shows the month of the
        /// first day.
        /// </summary>
        public void SetSelection(T_Datum Start, T_Datum Ende)
        {
            if (Start.Compare(Ende) > 0)
            {
                var t = Start; Start = Ende; Ende = t;
            }
            m_SelectionStart = new T_Datum(Start);
            m_SelectionEnde = new T_Datum(Ende);
            m_CurrentDatum = new T_Datum(Start);
            UpdateMonthGridCtrl();
        }

        /// <summary>
        /// Goes the given number of months forward or back and selects that whole month.
        /// </summary>
        public void WechsleMonat(int Monate)
        {
            var Erster = new T_Datum(new DateTime(m_CurrentDatum.Jahr, m_CurrentDatum.Monat, 1).AddMonths(Monate));
            var Letzter = new T_Datum(Erster.GetAnzahlTageMonat(), Erster.Monat, Erster.Jahr);
            SetSelection(Erster, Letzter);
        }

        public CDoSelDateData GetDataForDoSelDate()
        {
            return new CDoSelDateData
            {
                m_CurrentDatum = new T_Datum(m_CurrentDatum),
                m_SelectionStart = new T_Datum(m_SelectionStart),
                m_SelectionEnde = new T_Datum(m_SelectionEnde)
            };
        }

        public void UpdateSelectionFrom(CDoSelDateData Data)
        {
            m_SelectionStart = new T_Datum(Data.m_SelectionStart);
            m_SelectionEnde = new T_Datum(Data.m_SelectionEnde);
            m_CurrentDatum = new T_Datum(Data.m_CurrentDatum);
            UpdateMonthGridCtrl();
        }

        /// <summary>
        /// The touch effect is taken off while the page rebuilds its layout and put back after.
        /// </summary>
        public void RemoveTouchEffekt()
        {
            m_GridCtrl.RemoveTouchEffekt();
        }

        public void AddTouchEffekt()
        {
            m_GridCtrl.AddTouchEffekt();
        }
    }

    /// <summary>
    /// The drawn grid of a month: a header row with the weekdays and six week rows from the Monday
    /// on or before the 1st. Days of the neighbouring months are filler cells (grey text). The
    /// selection is blue, holidays red (partial ones light red), weekends grey.
    /// </summary>
    public class CMonthGridBaseCtrlBase : SKCanvasViewWithTouch
    {
        public const int AnzahlWochen = 6;

        protected PageBaseWithProgress m_ParentPage;
        protected CMonthGridBaseCtrl m_ParentCtrl;
        public CTabelle m_Tabelle = new CTabelle();

        T_Datum m_ErsterTag;
        float m_ZeilenHoehe;
        T_Datum m_MoveStart;
        T_Datum m_MoveEnde;

        public CMonthGridBaseCtrlBase(PageBaseWithProgress _ParentPage, CMonthGridBaseCtrl _ParentCtrl, T_Datum _Datum)
        {
            m_ParentPage = _ParentPage;
            m_ParentCtrl = _ParentCtrl;
            m_ErsterTag = new T_Datum(1, _Datum.Monat, _Datum.Jahr);
            PaintSurface += OnPaintSurface;
        }

        /// <summary>
        /// Fills m_Tabelle for the parent's current month and selection.
        /// </summary>
        internal void BuildTabelle()
        {
            T_Datum Current = m_ParentCtrl.m_CurrentDatum;
            m_ErsterTag = new T_Datum(1, Current.Monat, Current.Jahr);
            m_ErsterTag.DecrementUntilMonday();

            m_Tabelle.Clear();
            T_Datum Datum = new T_Datum(m_ErsterTag);
            for (int iCl = 0; iCl < 7; iCl++)
            {
                m_Tabelle.Add(new CTabellenSpalte(Datum.GetWochentagKurztext(), T_TableTextAusrichtung.Center));
                Datum.Incr();
            }

            T_Datum Heute = T_Datum.Now;
            for (int iLn = 1; iLn <= AnzahlWochen; iLn++)
            {
                for (int iCl = 0; iCl < 7; iCl++)
                {
                    GetDateFromGrid(iLn, iCl, out Datum, out bool bZusatzzelle);
                    CTabelleItem Item = m_Tabelle[iCl].AddColText(Datum.Tag.ToString());
                    Item.m_bBold = Datum.Compare(Heute) == 0;
                    Item.m_TextColor = bZusatzzelle ? Color.Gray : CColors.m_ColorForeground;

                    if (Datum.Compare(m_ParentCtrl.m_SelectionStart) >= 0 && Datum.Compare(m_ParentCtrl.m_SelectionEnde) <= 0)
                    {
                        Item.m_BGColor = CColors.m_MFBlau;
                        Item.m_TextColor = Color.White;
                    }
                    else if (m_ParentCtrl.IstFeiertag_H(Datum, out bool bPartiell))
                        Item.m_BGColor = bPartiell ? Color.FromRgb(255, 200, 200) : Color.FromRgb(240, 120, 120);
                    else if (iCl >= 5)
                        Item.m_BGColor = Color.LightGray;
                }
            }
        }

        /// <summary>
        /// The date of a cell; false for the weekday header row or a cell outside the grid.
        /// bZusatzzelle is true for days of the previous or next month.
        /// </summary>
        public bool GetDateFromGrid(int iLn, int iCl, out T_Datum Datum, out bool bZusatzzelle)
        {
            Datum = null;
            bZusatzzelle = false;
            if (iLn < 1 || iLn > AnzahlWochen || iCl < 0 || iCl > 6)
                return false;
            Datum = new T_Datum(m_ErsterTag);
            Datum.Add((iLn - 1) * 7 + iCl);
            bZusatzzelle = Datum.Monat != m_ParentCtrl.m_CurrentDatum.Monat;
            return true;
        }

        /// <summary>
        /// The cell's rectangle on the canvas: columns side by side with their cell widths, rows of
        /// equal height.
        /// </summary>
        public SKRect GetCellRect(int iLn, int iCl, CTabelleItem Item)
        {
            float x = 0;
            for (int i = 0; i < iCl; i++)
                x += m_Tabelle.GetItem(iLn, i)?.m_CellWidth ?? 0;
            float y = iLn * m_ZeilenHoehe;
            return new SKRect(x, y, x + Item.m_CellWidth, y + m_ZeilenHoehe);
        }

        void OnPaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            int nLines = m_Tabelle.GetCountLines();
            if (nLines == 0 || m_Tabelle.Count == 0)
                return;
            m_ZeilenHoehe = (float)e.Info.Height / nLines;
            float Breite = (float)e.Info.Width / m_Tabelle.Count;
            foreach (var Spalte in m_Tabelle)
                foreach (var Item in Spalte.m_Zeilen)
                    Item.m_CellWidth = Breite;

            e.Surface.Canvas.Clear(CColors.m_ColorWindowBackground.ToSKColor());
            DrawTabelle(e.Surface.Canvas);
        }

        protected virtual void DrawTabelle(SKCanvas canvas)
        {
            using (var Fill = new SKPaint { Style = SKPaintStyle.Fill })
            using (var Text = new SKPaint { IsAntialias = true, TextAlign = SKTextAlign.Center, TextSize = m_ZeilenHoehe * 0.5f })
            {
                for (int iLn = 0; iLn < m_Tabelle.GetCountLines(); iLn++)
                {
                    for (int iCl = 0; iCl < m_Tabelle.Count; iCl++)
                    {
                        CTabelleItem Item = m_Tabelle.GetItem(iLn, iCl);
                        if (Item == null || Item.m_CellWidth <= 0)
                            continue;
                        SKRect Rect = GetCellRect(iLn, iCl, Item);
                        if (Item.m_BGColor != Color.Transparent)
                        {
                            Fill.Color = Item.m_BGColor.ToSKColor();
                            canvas.DrawRect(Rect, Fill);
                        }
                        Text.Color = (Item.m_TextColor == Color.Default ? CColors.m_ColorForeground : Item.m_TextColor).ToSKColor();
                        Text.FakeBoldText = Item.m_bBold;
                        canvas.DrawText(Item.m_Text, Rect.MidX, Rect.MidY + Text.TextSize / 3, Text);
                    }
                }
            }
        }

        /// <summary>
        /// The date of the day cell at a canvas point, or null.
        /// </summary>
        T_Datum GetDatumAt(Point Location)
        {
            for (int iLn = 1; iLn <= AnzahlWochen; iLn++)
            {
                for (int iCl = 0; iCl < 7; iCl++)
                {
                    CTabelleItem Item = m_Tabelle.GetItem(iLn, iCl);
                    if (Item != null && Item.m_CellWidth > 0 && GetCellRect(iLn, iCl, Item).Contains((float)Location.X, (float)Location.Y))
                    {
                        GetDateFromGrid(iLn, iCl, out T_Datum Datum, out _);
                        return Datum;
                    }
                }
            }
            return null;
        }

        protected override void OnNewTouchAction_Select_Done(Point Location)
        {
            T_Datum Datum = GetDatumAt(Location);
            if (Datum != null)
                m_ParentCtrl.SetSelection(Datum, Datum);
        }

        protected override void OnNewTouchAction_Move_Enter(Point Location)
        {
            m_MoveStart = GetDatumAt(Location);
            m_MoveEnde = m_MoveStart;
        }

        protected override void OnNewTouchAction_Moved(CSkiaTouchInformation Info)
        {
            m_MoveEnde = GetDatumAt(Info.m_CurrentLocation) ?? m_MoveEnde;
        }

        /// <summary>
        /// A drag from one day to another selects all days between them.
        /// </summary>
        protected override void OnNewTouchAction_Move_Done()
        {
            if (m_MoveStart != null && m_MoveEnde != null)
                m_ParentCtrl.SetSelection(m_MoveStart, m_MoveEnde);
            m_MoveStart = m_MoveEnde = null;
        }

        internal void RemoveTouchEffekt()
        {
            Effects.Remove(m_TouchEffect);
        }

        internal void AddTouchEffekt()
        {
            if (!Effects.Contains(m_TouchEffect))
                Effects.Add(m_TouchEffect);
        }
    }
}
