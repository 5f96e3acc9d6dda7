using System.Collections.Generic;
using ObbeNex.Base;
using Xamarin.Forms;

namespace ObbeNex.Base
{
    public enum T_TableTextAusrichtung
    {
        Left,
        Center,
        Right
    }
}

namespace ObbeNex.Tabelle
{
    /// <summary>
    /// One cell: its text, whether it is bold (headers), and for drawn tables its background and
    /// width (a width of 0 hides the cell).
    /// </summary>
    public class CTabelleItem
    {
        public string m_Text;
        public bool m_bBold;
        public Color m_BGColor = Color.Transparent;
        public Color m_TextColor = Color.Default;
        public float m_CellWidth;

        public CTabelleItem(string _Text)
        {
            m_Text = _Text;
        }
    }

    /// <summary>
    /// One column; its first row (m_Zeilen[0]) is the bold header given to the constructor.
    /// </summary>
    public class CTabellenSpalte
    {
        public List<CTabelleItem> m_Zeilen = new List<CTabelleItem>();
        public T_TableTextAusrichtung m_Ausrichtung;

        public CTabellenSpalte(string Ueberschrift, T_TableTextAusrichtung _Ausrichtung)
        {
            m_Ausrichtung = _Ausrichtung;
            AddBoldColText(Ueberschrift);
        }

        public CTabelleItem AddColText(string Text)
        {
            var Item = new CTabelleItem(Text);
            m_Zeilen.Add(Item);
            return Item;
        }

        public CTabelleItem AddBoldColText(string Text)
        {
            var Item = AddColText(Text);
            Item.m_bBold = true;
            return Item;
        }
    }

    /// <summary>
    /// A table stored column by column; columns may have different lengths.
    /// </summary>
    public class CTabelle : List<CTabellenSpalte>
    {
        /// <summary>
        /// The cell at row and column, or null where the column is shorter or does not exist.
        /// </summary>
        public CTabelleItem GetItem(int Row, int Col)
        {
            if (Col < 0 || Col >= Count || Row < 0 || Row >= this[Col].m_Zeilen.Count)
                return null;
            return this[Col].m_Zeilen[Row];
        }

        /// <summary>
        /// The number of rows of the longest column.
        /// </summary>
        public int GetCountLines()
        {
            int n = 0;
            foreach (var Spalte in this)
                n = System.Math.Max(n, Spalte.m_Zeilen.Count);
            return n;
        }
    }
}
