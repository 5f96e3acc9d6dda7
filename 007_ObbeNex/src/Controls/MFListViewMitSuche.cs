using System;
using System.Collections.Generic;
using System.Threading;
using ObbeNex.Base;
using ObbeNex.Controls;

namespace ObbeNex.Pages
{
    /// <summary>
    /// A list that keeps all its items (m_GesamtArray) and shows those that pass its filter; a tap
    /// hands the item to m_OnExecute.
    /// </summary>
    public class MFListViewMitSuche<T> : MFListView<T>
    {
        public new List<T> m_GesamtArray = new List<T>();
        public bool m_bBenoetigeSuchenContainer = true;
        public string m_InitialerFilter;
        public Func<List<T>, CancellationToken, List<T>> m_Filter;
        public Action<T> m_OnExecute;
        public event Action<object, IList<T>> OnItemsSourceChange;

        /// <summary>Filters the whole list anew and shows the result.</summary>
        public void StarteSuche()
        {
            List<T> Result = m_Filter != null ? m_Filter(new List<T>(m_GesamtArray), CancellationToken.None) : new List<T>(m_GesamtArray);
            Result = Result ?? new List<T>();
            SetGesamtArray(Result);
            OnItemsSourceChange?.Invoke(this, Result);
        }

        protected override void Execute(T Item)
        {
            m_OnExecute?.Invoke(Item);
            SelectedItem = null;
        }
    }
}
