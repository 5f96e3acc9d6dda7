/*
 * Button-derived control that shows the entry at m_SelectedIndex of a list of labels as its
 * caption; the selection starts at index 0.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObbeNex.Base
{
    public class CPicker : CStartButton
    {
        private List<String> m_Values = new List<string>();
        public int m_SelectedIndex = 0;

        public event EventHandler SelectedIndexChanged;

        public CPicker(List<String> _ValuesBezeichnung) : base("",null,null)
        {
            m_Values = _ValuesBezeichnung;
            UpdateText();
        }

        override protected void OnStartAction()
        {
        }

        /// <summary>
        /// An index outside the list, including any index into an empty list, gives an empty
        /// caption.
        /// </summary>
        private void UpdateText()
        {
            if (m_SelectedIndex >= 0 && m_SelectedIndex < m_Values.Count)
            {
                m_Bezeichnung = m_Values[m_SelectedIndex];
            }
            else
                m_Bezeichnung = "";
        }
    }
}
