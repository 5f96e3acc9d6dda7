using ObbeNex.Base;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace ObbeNex.Controls
{
    /// <summary>
    /// Configuration tab "Anzeige": the light/dark design choice. A change is only noted here
    /// (SetModified shows the button) and goes into the program configuration with "Übernehmen".
    /// </summary>
    public class CTabHeaderCtrlItem_KonfigurationAnzeige : CTabHeaderCtrlItem
    {
        public T_BackgroundForegroundDesignMode m_BackgroundForegroundDesignMode;
        private bool m_bModified;
        private View m_BtnUebernehmen;

        public CTabHeaderCtrlItem_KonfigurationAnzeige(PageBaseWithProgress _Parent) : base("Anzeige", null)
        {
            m_ParentContentPage = _Parent;
            m_BackgroundForegroundDesignMode = CProgrammKonfigurationBase.m_BackgroundForegroundDesignMode;
            m_BtnUebernehmen = new CStartButton("Übernehmen", OnUebernehmen).GetMainView();
            m_BtnUebernehmen.IsVisible = false;
            m_Content = new StackLayout { Children = { new CFrameContent_Darkmode(this).GetMainView(), m_BtnUebernehmen } };
        }

        public void SetModified()
        {
            m_bModified = true;
            m_BtnUebernehmen.IsVisible = true;
        }

        /// <summary>
        /// Takes the choice into the program configuration; pages opened from now on use it.
        /// </summary>
        void OnUebernehmen()
        {
            if (!m_bModified)
                return;
            CProgrammKonfigurationBase.m_BackgroundForegroundDesignMode = m_BackgroundForegroundDesignMode;
            m_bModified = false;
            m_BtnUebernehmen.IsVisible = false;
        }
    }
}
