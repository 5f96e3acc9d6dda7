/*
 * Download task for the multi-user access-right check. It supplies the login and password
 * currently entered in the multi-user login view, not stored access data. Both values are read at
 * call time through four m_Parent steps: access-right update, data update step, update assistant
 * page and login view.
 */
using WebServerBase.DownloadTask;

namespace LibAuftrag.Pages
{
    using WebServerBase.Assistenten;
    using WebServerBase.Zugriffsrechte;
    using WebServerBase.Datenaktualisierung;
    using ObbeNex.Base;
    using JobBasedPrgBase.Assistent;
    using JobBasedPrgBase.Base;
    using NFC;
    using Xamarin.Forms;
    using ObbeNex.AssistentBase;
    using ObbeNex.Controls;
    using WebServerBase;
    using ObbeNex.Pages;
    using ObbeNex.Data;
    using WebServerBase.Zugangsdaten;
    using LibAuftrag.Datenaktualisierung;

    internal class CDownloadTaskWebServer_Zugangsrecht_MultiUser : CDownloadTaskWebServer_Zugangsrecht
    {
        #region eigene Funktionen ...

        internal CDownloadTaskWebServer_Zugangsrecht_MultiUser(CDatenaktualisierung_Zugangsrecht_Auftrag_MultiUser _Parent)
        {
            m_Parent = _Parent;
        }

        #endregion

        #region Option


        internal CDatenaktualisierung_Zugangsrecht_Auftrag_MultiUser m_Parent;
    
        protected override string GetLogin()
        {
            // After an NFC scan this returns "ViaNFC", which the NFC helper sets.
            return m_Parent.m_Parent.m_Parent.m_Parent.m_Login.m_Value;
        }

        protected override string GetPassword()
        {
            return m_Parent.m_Parent.m_Parent.m_Parent.m_Password.m_Value;
        }


        #endregion
    }
}
