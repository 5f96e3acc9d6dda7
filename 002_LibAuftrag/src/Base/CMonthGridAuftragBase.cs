/*
 * Month grid that draws the normal table and then puts a small filled triangle in the top-right
 * corner of every day cell for which the parent control reports something to show. Cells that are
 * not days of the month are skipped. Cells with no width are skipped as well. The marker colour
 * comes from the planner, except on cells with the m_MFBlau background, where light grey is used.
 */
using SysaLin;
using ObbeNex.Base;
using ObbeNex.Pages;
using ObbeNex.Tabelle;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;


namespace LibAuftrag.Base
{   
    class CMonthGridAuftragBase : CMonthGridBaseCtrlBase
    {
        CAuftragPlanerMonthGridCtrl m_ParentCtrl;
        /// <summary>
        /// One paint is reused for every marker; only its colour changes per cell.
        /// </summary>
        private SKPaint paintHabeDaten = new SKPaint() { Style = SKPaintStyle.Fill };

        public CMonthGridAuftragBase(PageBaseWithProgress _ParentPage, CAuftragPlanerMonthGridCtrl _ParentCtrl, 
                                    T_Datum _Datum) : base(_ParentPage, _ParentCtrl, _Datum)
        {
            m_ParentCtrl = _ParentCtrl;
        }

        protected override void DrawTabelle(SKCanvas canvas)
        {
            // The base table is drawn first, so the markers end up on top of it.
            base.DrawTabelle(canvas);

            int nLines = m_Tabelle.GetCountLines();
            int nCols = m_Tabelle.Count;

            for (int iLn = 0; iLn < nLines; iLn++) 
            {
                for (int iCl = 0; iCl < nCols; iCl++) 
                {
                    T_Datum Datum;
                    bool bZusatzzelle;
                    if (GetDateFromGrid(iLn, iCl, out Datum, out bZusatzzelle)) 
                    {
                        // Extra cells outside the month get no marker even when they map to a
                        // date.
                        if (bZusatzzelle == false) 
                        {
                            if (m_ParentCtrl.HabeAnzeigeFuer(Datum, out Color Clr))
                            {
                                CTabelleItem Item = m_Tabelle.GetItem(iLn, iCl);
                                if (Item != null && Item.m_CellWidth > 0.0f)
                                {
                                    // Light grey replaces the planner colour on cells whose
                                    // background is m_MFBlau.
                                    paintHabeDaten.Color = (Item.m_BGColor == ObbeNex.Base.CColors.m_MFBlau ? Color.LightGray : Clr).ToSKColor();
                                    SKRect Rect = GetCellRect(iLn, iCl, Item);

                                    //Recht Oben groß 1/5
                                    Rect.Left = Rect.Right - Rect.Width / 5.0f;
                                    // The corner box is one fifth of the cell in each direction.
                                    // For a 50 by 40 cell at (0,0), Left becomes 40 and Bottom
                                    // becomes 8.
                                    Rect.Bottom = Rect.Top + Rect.Height / 5.0f;

                                    // The points run top-left, top-right, bottom-right, then back
                                    // to top-left. That gives a right triangle whose right angle
                                    // sits at the top-right corner, for example (40,0), (50,0),
                                    // (50,8).
                                    SKPath path = new SKPath();
                                    path.MoveTo(Rect.Left, Rect.Top); //Links Oben
                                    path.LineTo(Rect.Right, Rect.Top ); //Rechts Oben
                                    path.LineTo(Rect.Right, Rect.Bottom); // Rechts unten
                                    path.LineTo(Rect.Left, Rect.Top); // Links Oben

                                    canvas.DrawPath(path, paintHabeDaten);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
