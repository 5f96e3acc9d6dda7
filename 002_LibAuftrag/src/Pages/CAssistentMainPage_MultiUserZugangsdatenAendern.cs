/*
 * Assistant page for changing the stored access data, opened from the multi-user login screen. It
 * removes its own page type from the inherited step list and reports that it handles no multi-user
 * login.
 */
using WebServerBase.Assistenten;

using ObbeNex.Base;
using System.Threading.Tasks;
using ObbeNex.Pages;
using ObbeNex.AssistentBase;

namespace LibAuftrag.Pages
{
    internal class CAssistentMainPage_MultiUserZugangsdatenAendern : CAssistentMainPage_Zugangsdaten
    {
        #region eigene Funktionen ...

        public CAssistentMainPage_MultiUserZugangsdatenAendern()
        {
            m_Schritte.Remove(m_Type);
        }

        #endregion

        #region implementierte Funktionen

        protected override Task<bool> BehandleMultiUserLogin()
        {
            // Returns an already completed result of false, with no asynchronous work.
            return Task.FromResult(false);
        }


        #endregion
    }
}
