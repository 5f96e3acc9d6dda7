/*
 * Shows a tree of nodes as a flat ListView in which each row is a view item that knows its indent,
 * its parent row and the sibling nodes before and after it. CreateItems walks m_Nodes depth-first
 * into m_ViewNodes, going only into expanded nodes, and binds that list as ItemsSource. InitUI
 * should run afterwards so the remembered initial selection gets highlighted. A tap selects the
 * row and, if its node has children, toggles expansion by inserting or removing that row's
 * descendants in place. Subclasses supply labels, heights and colours; CNewTreeView takes them
 * from the shared CCommon and CColors settings.
 */
using ObbeNex.Base;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace ObbeNex.Controls
{
    public abstract class CNewTreeViewBase : ListView
    {
        /// <summary>
        /// Set by CreateItems to the row of the last node marked for initial selection; stays null
        /// if no node is marked.
        /// </summary>
        public CNewTreeView_ViewItem m_InitialSelection;
        /// <summary>
        /// Raised by SelectItem when the selected row changes, unless the caller turns it off.
        /// </summary>
        public event EventHandler<TreeViewItemSelChangedEventArgs> OnSelChanged;
        /// <summary>
        /// The current selection; its ItemIsSelected flag drives the highlight instead of the
        /// ListView's own SelectedItem.
        /// </summary>
        public CNewTreeView_ViewItem m_TappedItem;
        public List<CNewTreeViewNode> m_Nodes = new List<CNewTreeViewNode>();
        /// <summary>
        /// Visible rows in display order; a row's visible descendants always follow it directly
        /// with a larger m_nIndent.
        /// </summary>
        CTreeView_List_ViewItems m_ViewNodes = new CTreeView_List_ViewItems();

        public abstract Label CreateLabel(string Text);

        public abstract double GetHeight();

        public abstract void GetColor(out Color bkClr, out Color fgClr);

        public abstract Color GetBkSelColor();

        public CNewTreeViewBase()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;
            HasUnevenRows = true;
            // The native selection is cleared as soon as it happens, so only m_TappedItem marks a
            // selection.
            ItemSelected += OnItemSelected;
            ItemTapped += OnItemTapped;
        }

        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Keeps the platform highlight off so that the ItemIsSelected flag alone shows the
            // selection.
            SelectedItem = null;
        }

        /// <summary>
        /// NewSel may be null, which clears the selection.
        /// </summary>
        public void SelectItem(CNewTreeView_ViewItem NewSel, bool bCallOnSelChanged = true)
        {
            var OldSel = m_TappedItem;

            if (m_TappedItem != null)
                m_TappedItem.ItemIsSelected = false;

            m_TappedItem = NewSel;

            // No event fires when the same row is chosen again, e.g. a second tap that only
            // collapses or expands it.
            if (bCallOnSelChanged && OldSel != NewSel)
            {
                OnSelChanged?.Invoke(this, new TreeViewItemSelChangedEventArgs(OldSel, NewSel));
            }

            // The flag is set after the event, so handlers run while the old row is already
            // unhighlighted and the new one not yet highlighted.
            if (m_TappedItem != null)
                m_TappedItem.ItemIsSelected = true;
        }

        /// <summary>
        /// Works on m_TappedItem, so SelectItem must run first, as OnItemTapped does; rows without
        /// children are left unchanged.
        /// </summary>
        public void ToggleExpand(CNewTreeView_ViewItem NewSel)
        {
            if (m_TappedItem != null && m_TappedItem.m_Node.m_Children.Count > 0)
            {
                m_TappedItem.m_Node.m_bExpanded = !m_TappedItem.m_Node.m_bExpanded;

                // The index is taken before the list changes: children go in right after it, or
                // rows are removed from just after it.
                var TappedItemIndex = m_ViewNodes.IndexOf(m_TappedItem);
                if (m_TappedItem.m_Node.m_bExpanded)
                {
                    CTreeView_List_ViewItems Children = new CTreeView_List_ViewItems();

                    // Children get one more indent level; since CreateItems recurses, children
                    // that were left expanded bring their own subtrees back too.
                    CreateItems(Children, m_TappedItem.m_nIndent + 1, m_TappedItem, m_TappedItem.m_Node.m_Children);

                    m_ViewNodes.InsertRange(TappedItemIndex + 1, Children);
                }
                else
                {
                    // Removes following rows while they are deeper than the tapped row, i.e. its
                    // whole visible subtree. Example: a tapped row at indent 1 followed by rows at
                    // 2, 3, 2, 1 loses the first three and stops at the 1.
                    m_ViewNodes.RemoveRangeWhile(TappedItemIndex + 1, ViewItem => ViewItem.m_nIndent > m_TappedItem.m_nIndent);
                }
            }

            // Because of a bug in UWP, we need to reset the ItemsSource to update the view
            if (Device.RuntimePlatform == "UWP")
            {
                ItemsSource = null;
                ItemsSource = m_ViewNodes;

                // Rebinding resets the list, so the tapped row is scrolled back to the top.
                if (m_TappedItem != null)
                    ScrollTo(m_TappedItem, ScrollToPosition.Start, false);
            }
        }

        private void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var ViewItem = e.Item as CNewTreeView_ViewItem;

            SelectItem(ViewItem);

            ToggleExpand(ViewItem);
        }

        /// <summary>
        /// Row factory that subclasses can override to return their own view item type.
        /// </summary>
        public virtual CNewTreeView_ViewItem CreateNewItem(int _nIndent, CNewTreeView_ViewItem _ParentNode, CNewTreeViewNode _PrevNode, CNewTreeViewNode _Node, CNewTreeViewNode _NextNode)
        {
            return new CNewTreeView_ViewItem(this, _nIndent, _ParentNode, _PrevNode, _Node, _NextNode);
        }

        /// <summary>
        /// Appends one row per node and recurses into an expanded node right after adding it, which
        /// gives the indent ordering ToggleExpand depends on. PrevNode and NextNode are the
        /// neighbours within the same Nodes list, null at either end.
        /// </summary>
        void CreateItems(CTreeView_List_ViewItems ViewNodes, int nIndent, CNewTreeView_ViewItem ParentNode, List<CNewTreeViewNode> Nodes)
        {
            CNewTreeViewNode PrevNode = null;

            for (int i = 0; i < Nodes.Count; i++)
            {
                var Node = Nodes[i];

                CNewTreeViewNode NextNode = i < Nodes.Count - 1 ? Nodes[i + 1] : null;
                var NewItem = new CNewTreeView_ViewItem(this, nIndent, ParentNode, PrevNode, Node, NextNode);

                // Selection merken, da diese nie entfernt wird
                if (Node.m_bInitialSelect)
                {
                    m_InitialSelection = NewItem;
                }

                ViewNodes.Add(NewItem);

                if (Node.m_Children.Count > 0 && Node.m_bExpanded == true)
                {
                    CreateItems(ViewNodes, nIndent + 1, NewItem, Node.m_Children);
                }

                PrevNode = Node;
            }
        }

        void CreateItems(int nIndent, CNewTreeView_ViewItem ParentNode, List<CNewTreeViewNode> Nodes)
        {
            CreateItems(m_ViewNodes, nIndent, ParentNode, Nodes);
        }

        public static void AddTapGesture(View vw, Action execute, Func<bool> IsCurrentlyEnabled = null)
        {
            vw.GestureRecognizers.Add(CreateTapGesture(vw, execute, IsCurrentlyEnabled));
        }

        /// <summary>
        /// The tap is ignored while IsCurrentlyEnabled returns false; otherwise the press animation
        /// plays to its end before execute runs.
        /// </summary>
        static public TapGestureRecognizer CreateTapGesture(View vw, Action execute, Func<bool>IsCurrentlyEnabled = null)
        {
            return new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    if (IsCurrentlyEnabled == null || IsCurrentlyEnabled())
                    {
                        await ShowPress(vw);

                        execute?.Invoke();
                    }
                })
            };
        }

        /// <summary>
        /// Shrinks the view to 80 % in 50 ms, holds for 100 ms, then grows it back in 50 ms, about
        /// 200 ms in total.
        /// </summary>
        static public async System.Threading.Tasks.Task ShowPress(View vw)
        {
            vw.AnchorX = 0.48;
            vw.AnchorY = 0.48;
            
            await vw.ScaleTo(0.8, 50, Easing.Linear);
            await System.Threading.Tasks.Task.Delay(100);
            await vw.ScaleTo(1, 50, Easing.Linear);
        }

        /// <summary>
        /// Each cell is a canvas bound to its view item, then a one-space label, laid out in a
        /// horizontal stack with the subclass background colour.
        /// </summary>
        public DataTemplate CreateDataTemplate()
        {
            return new DataTemplate(() =>
            {
                var CanvasView = new CNewTreeViewCanvasView(this)
                {
                    HeightRequest = 2 * CCommon.DefaultCtrlFontSize
                };

                // "." binds to the cell's binding context itself, which is the view item.
                CanvasView.SetBinding(CNewTreeViewCanvasView.ViewItemProperty, ".");
                CanvasView.SetBinding(CNewTreeView_ViewItem.ItemIsSelectedProperty, "ItemIsSelected");

                GetColor(out Color bkClr, out Color fgClr);

                return new ViewCell
                {
                    View = new StackLayout
                    {
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Orientation = StackOrientation.Horizontal,
                        BackgroundColor = bkClr,
                        Children =
                        {
                            CanvasView,
                            CreateLabel(" ")
                        },
                        Spacing = 0 // To fit full cell.
                    }
                };
            });
        }

        public void CreateItems()
        {
            // This must run before InitUI, because building the rows is what fills
            // m_InitialSelection.
            ItemTemplate = CreateDataTemplate();

            CreateItems(0, null, m_Nodes);

            ItemsSource = m_ViewNodes;
        }

        public void InitUI()
        {
            // Highlights the initial row without raising OnSelChanged.
            SelectItem(m_InitialSelection, false);
        }
    }

    /// <summary>
    /// Concrete tree view that uses the application-wide font size and colours.
    /// </summary>
    public class CNewTreeView : CNewTreeViewBase
    {
        public override Label CreateLabel(string Text)
        {
            return CCommon.CreateTextLabel(Text);
        }

        public override double GetHeight()
        {
            return CCommon.DefaultCtrlFontSize;
        }

        public override void GetColor(out Color bkClr, out Color fgClr)
        {
            bkClr = CColors.m_ColorWindowBackground;
            fgClr = CColors.m_ColorForeground;
        }
        public override Color GetBkSelColor()
        {
            return CColors.m_MFBlau;
        }
    }
}
