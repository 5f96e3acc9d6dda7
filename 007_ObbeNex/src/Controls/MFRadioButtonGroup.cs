/*
 * Builds one row per item of ItemsSource, each a drawn round mark plus a text label. m_Marks stays
 * parallel to the items so SelectedIndex can tick the matching mark. Setting ItemsSource clears
 * and rebuilds every row, while setting SelectedIndex only updates the marks and may raise
 * CheckedChanged. Subclasses supply headings through GetGroup and CreateGroup.
 */
using System;
using System.Collections;
using ObbeNex.Base;
using SkiaSharp;
using Xamarin.Forms;

namespace ObbeNex.Controls.RadioButton
{
    /// <summary>
    /// A vertical group of radio rows, one per item of ItemsSource (text = item.ToString()), with
    /// optional group headings between them. Tapping a row selects it and raises CheckedChanged with
    /// its index.
    /// </summary>
    public class MFRadioButtonGroup : StackLayout
    {
        class RadioMark : BaseRadioCheckMarkCanvsaView
        {
            internal Action m_OnTapped;
            protected override void OnTapped() { m_OnTapped?.Invoke(); }
            /// <summary>
            /// The outline is drawn first with the paint as given. The same paint is then switched
            /// to Fill for a dot half the mark's width and height, inset a quarter on each side.
            /// </summary>
            protected override void DrawMark(SKCanvas canvas, SKRect rc, SKPaint paint)
            {
                canvas.DrawOval(rc, paint);
                if (Checked)
                {
                    paint.Style = SKPaintStyle.Fill;
                    var inner = rc;
                    inner.Inflate(-rc.Width / 4, -rc.Height / 4);
                    canvas.DrawOval(inner, paint);
                }
            }
        }

        private IList _ItemsSource;
        private int _SelectedIndex = -1;
        private RadioMark[] m_Marks = new RadioMark[0];

        public event EventHandler<int> CheckedChanged;

        public IList ItemsSource
        {
            get { return _ItemsSource; }
            set { _ItemsSource = value; BuildRows(); }
        }

        public int SelectedIndex
        {
            get { return _SelectedIndex; }
            set
            {
                // Setting the current index again neither updates the marks nor raises
                // CheckedChanged.
                if (_SelectedIndex == value) return;
                _SelectedIndex = value;
                for (int i = 0; i < m_Marks.Length; i++) m_Marks[i].Checked = (i == value);
                // Marks update for any value, but the event fires only for an index inside
                // ItemsSource, so -1 clears every mark without an event.
                if (_ItemsSource != null && value >= 0 && value < _ItemsSource.Count)
                    CheckedChanged?.Invoke(this, value);
            }
        }

        protected virtual string GetGroup(object item)
        {
            return null;
        }

        protected virtual View CreateGroup(string strText)
        {
            return CCommon.CreateLabel(strText);
        }

        void BuildRows()
        {
            Children.Clear();
            int n = _ItemsSource == null ? 0 : _ItemsSource.Count;
            m_Marks = new RadioMark[n];
            string LastGroup = null;
            for (int i = 0; i < n; i++)
            {
                object item = _ItemsSource[i];
                string Group = GetGroup(item);
                // A heading appears whenever the group differs from the previous item's group:
                // groups A, A, B, A give the headings A, B, A.
                if (!string.IsNullOrEmpty(Group) && Group != LastGroup)
                    Children.Add(CreateGroup(Group));
                LastGroup = Group;
                // The closures below need this per-row copy, because the loop variable is shared
                // by every iteration and would read n after the loop.
                int Index = i;
                var Mark = new RadioMark { Checked = (i == _SelectedIndex), m_OnTapped = () => SelectedIndex = Index };
                m_Marks[i] = Mark;
                var Row = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { Mark, CCommon.CreateTextLabel(item?.ToString() ?? "") } };
                Row.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SelectedIndex = Index) });
                Children.Add(Row);
            }
        }
    }
}
