/*
 * Builds the update assistant that opens after a multi-user login. It keeps the login view as its
 * parent and installs the multi-user data update step, which reads the entered credentials back
 * through this parent.
 */
using ObbeNex.Pages;
using WebServerBase.Assistenten;

namespace LibAuftrag.Pages
{
    internal class CAssistentMainPage_Aktualisierung_MultiUser : CAssistentMainPage_Aktualisierung
    {
        #region eigene Funktionen ...

        public CAssistentMainPage_Aktualisierung_MultiUser(CMultiUserLoginView _Parent)
            :base(null, false, false)
        {
            m_Parent = _Parent;
            SetDatenaktualisierung(new CAssistentSchritt_Datenaktualisierung_MultiUser(this), false, false);
        }

        #endregion

        #region Option

        internal CMultiUserLoginView m_Parent;

        #endregion
    }
}
