using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace ObbeNex.Base
{
    /// <summary>
    /// A list of T whose rows alternate in background colour and whose tapped item is handed to
    /// Execute.
    /// </summary>
    public class MFListView<T> : ListView
    {
        public bool bShowAlternatingItemBKColor = true;
        protected ObservableCollection<T> m_GesamtArray = new ObservableCollection<T>();

        public MFListView()
        {
            BackgroundColor = CColors.m_ColorWindowBackground;
            ItemsSource = m_GesamtArray;
            ItemTapped += (s, e) =>
            {
                if (e.Item is T item) Execute(item);
            };
        }

        /// <summary>
        /// Replaces all rows with the given items, in their order.
        /// </summary>
        public void SetGesamtArray(IEnumerable<T> Array)
        {
            m_GesamtArray = new ObservableCollection<T>(Array);
            ItemsSource = m_GesamtArray;
        }

        protected virtual void Execute(T Item)
        {
        }

        protected override void SetupContent(Cell content, int index)
        {
            base.SetupContent(content, index);
            if (bShowAlternatingItemBKColor && content is ViewCell vc && vc.View != null)
            {
                vc.View.BackgroundColor = (index % 2 == 0) ? CColors.m_ListViewItemColor1 : CColors.m_ListViewItemColor2;
            }
        }
    }
}
