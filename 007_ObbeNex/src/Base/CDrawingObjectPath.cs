using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using ObbeNex.XMLHelper;
using SkiaSharp;

namespace ObbeNex.Base
{
    /// <summary>
    /// One drawn stroke: the points in drawing order. m_bFreihand marks a free-hand stroke (all
    /// strokes of a signature are).
    /// </summary>
    public class CDrawingObjectPath
    {
        public List<SKPoint> m_Points = new List<SKPoint>();
        public bool m_bFreihand;

        public CDrawingObjectPath(bool _bFreihand)
        {
            m_bFreihand = _bFreihand;
        }

        public CDrawingObjectPath(CDrawingObjectPath Other)
        {
            m_bFreihand = Other.m_bFreihand;
            m_Points.AddRange(Other.m_Points);
        }

        public void AddPoint(SKPoint pt)
        {
            m_Points.Add(pt);
        }

        /// <summary>Points as "x,y" pairs separated by ';' (invariant culture).</summary>
        internal string ToXmlText()
        {
            return string.Join(";", m_Points.Select(p =>
                p.X.ToString("R", CultureInfo.InvariantCulture) + "," + p.Y.ToString("R", CultureInfo.InvariantCulture)));
        }

        internal bool FromXmlText(string Text)
        {
            m_Points.Clear();
            foreach (string Paar in Text.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                string[] xy = Paar.Split(',');
                if (xy.Length != 2 ||
                    !float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x) ||
                    !float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
                    return false;
                m_Points.Add(new SKPoint(x, y));
            }
            return true;
        }
    }

    /// <summary>
    /// A list of strokes (e.g. a signature) stored as XML, one element per stroke; names as for
    /// the other XML lists. Strokes read from a file get the list's m_bFreihand.
    /// </summary>
    public class CXmlElementDrawingObjectPathList : XmlElementValueListBase<CDrawingObjectPath>
    {
        readonly bool m_bFreihand;

        public CXmlElementDrawingObjectPathList(string _ListArrayName, string _ListElemName, bool _bFreihand)
            : base(_ListArrayName, string.IsNullOrEmpty(_ListArrayName) && string.IsNullOrEmpty(_ListElemName) ? "P" : _ListElemName)
        {
            m_bFreihand = _bFreihand;
        }

        /// <summary>Replaces the strokes by copies of the other list's strokes.</summary>
        public void CopyFrom(CXmlElementDrawingObjectPathList Other)
        {
            if (Other == this)
                return;
            m_List.Clear();
            foreach (CDrawingObjectPath p in Other.m_List)
                m_List.Add(new CDrawingObjectPath(p));
        }

        protected override CSuccessResult ReadItem(int MainVersion, XElement ItemElement, out CDrawingObjectPath Item)
        {
            Item = new CDrawingObjectPath(m_bFreihand);
            if (!Item.FromXmlText(ItemElement.Value))
                return CSuccessResult.Fehler("Ungültige Punktliste in " + ItemElement.Name.LocalName);
            return CSuccessResult.OK();
        }

        protected override CSuccessResult WriteItem(int MainVersion, CDrawingObjectPath Item, XElement ItemElement)
        {
            ItemElement.Value = Item.ToXmlText();
            return CSuccessResult.OK();
        }
    }
}
