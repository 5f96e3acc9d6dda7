/*
 * Paints one visible tree row with Skia from its bound CNewTreeView_ViewItem: the background (the
 * selection colour when ItemIsSelected), the ancestor and own connector lines, a +/- box for nodes
 * with children, and the name. Every x position is a multiple of one column width, scaled by the
 * row's indent; setting a new ViewItem repaints.
 */
using ObbeNex.Base;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace ObbeNex.Controls
{
    /// <summary>
    /// Draws one tree row: the connecting lines of its ancestors, a +/- box for a node with
    /// children, and the node text; a selected row gets the selection background.
    /// </summary>
    public class CNewTreeViewCanvasView : SKCanvasView
    {
        public static readonly BindableProperty ViewItemProperty = BindableProperty.Create("ViewItem", typeof(CNewTreeView_ViewItem), typeof(CNewTreeViewCanvasView), null,
            propertyChanged: (b, o, n) => ((CNewTreeViewCanvasView)b).InvalidateSurface());

        CNewTreeViewBase m_Tree;

        public CNewTreeViewCanvasView(CNewTreeViewBase _Tree)
        {
            m_Tree = _Tree;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            PaintSurface += OnPaint;
        }

        public CNewTreeView_ViewItem ViewItem
        {
            get { return (CNewTreeView_ViewItem)GetValue(ViewItemProperty); }
            set { SetValue(ViewItemProperty, value); }
        }

        void OnPaint(object sender, SKPaintSurfaceEventArgs args)
        {
            SKCanvas canvas = args.Surface.Canvas;
            m_Tree.GetColor(out Color bkClr, out Color fgClr);
            var Item = ViewItem;
            bool bSel = Item != null && Item.ItemIsSelected;
            canvas.Clear((bSel ? m_Tree.GetBkSelColor() : bkClr).ToSKColor());
            if (Item == null) return;

            float h = args.Info.Height;
            float col = (float)(m_Tree.GetHeight() * COSDesignHelper.m_Density);
            float mid = h / 2;
            using (var line = new SKPaint { Style = SKPaintStyle.Stroke, Color = fgClr.ToSKColor(), StrokeWidth = (float)COSDesignHelper.m_Density, IsAntialias = true })
            using (var text = new SKPaint { Style = SKPaintStyle.Fill, Color = (bSel ? Color.White : fgClr).ToSKColor(), TextSize = col * 0.8f, IsAntialias = true })
            {
                // Ancestors that still have siblings below continue their vertical line.
                var Anc = Item.m_ParentItem;
                while (Anc != null)
                {
                    if (Anc.m_NextNode != null)
                    {
                        // With col 40, an ancestor at indent 1 draws its line at x = 60, the
                        // centre of its column.
                        float x = (Anc.m_nIndent + 0.5f) * col;
                        canvas.DrawLine(x, 0, x, h, line);
                    }
                    Anc = Anc.m_ParentItem;
                }
                float cx = (Item.m_nIndent + 0.5f) * col;
                // The vertical line starts at the top when a row lies above (a previous sibling or
                // a parent) and reaches the bottom only when a next sibling follows; a lone root
                // gets none.
                canvas.DrawLine(cx, (Item.m_PrevNode != null || Item.m_ParentItem != null) ? 0 : mid, cx, Item.m_NextNode != null ? h : mid, line);
                canvas.DrawLine(cx, mid, cx + col / 2, mid, line);
                if (Item.m_Node.m_Children.Count > 0)
                {
                    // The box is half a column wide and filled with the background first so the
                    // line beneath is hidden; the minus is always drawn, and only a collapsed node
                    // adds the vertical stroke that makes it a plus.
                    float r = col / 4;
                    using (var box = new SKPaint { Style = SKPaintStyle.Fill, Color = bkClr.ToSKColor() })
                        canvas.DrawRect(cx - r, mid - r, 2 * r, 2 * r, box);
                    canvas.DrawRect(cx - r, mid - r, 2 * r, 2 * r, line);
                    canvas.DrawLine(cx - r / 2, mid, cx + r / 2, mid, line);
                    if (!Item.m_Node.m_bExpanded)
                        canvas.DrawLine(cx, mid - r / 2, cx, mid + r / 2, line);
                }
                // The horizontal connector ends at (indent + 1) columns, so the text starts 0.2
                // columns beyond it, lowered by a third of its size to sit near the middle.
                canvas.DrawText(Item.m_Node.m_Name ?? "", (Item.m_nIndent + 1.2f) * col, mid + text.TextSize / 3, text);
            }
        }
    }
}
