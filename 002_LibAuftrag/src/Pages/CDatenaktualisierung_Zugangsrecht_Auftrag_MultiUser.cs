/*
 * Access-right update for the multi-user login. It creates a download task that sends the
 * credentials typed into the login view. After a successful download it records the logged-in user
 * in CMultiUserOptions. The login view is reached through m_Parent (the step), its m_Parent (the
 * assistant page) and that page's m_Parent.
 */
using WebServerBase.Datenaktualisierung;
using WebServerBase;
using WebServerBase.Assistenten;
using WebServerBase.Zugriffsrechte;
using ObbeNex.Base;
using LibAuftrag.Base;

namespace LibAuftrag.Pages
{
    using WebServerBase.DownloadTask;

    internal class CDatenaktualisierung_Zugangsrecht_Auftrag_MultiUser : CDatenaktualisierung_Zugangsrecht
    {
        #region eigene Funktionen ...

        public CDatenaktualisierung_Zugangsrecht_Auftrag_MultiUser(CAssistentSchritt_Datenaktualisierung_MultiUser _Parent)
            : base(_Parent)
        {
            m_Parent = _Parent;
        }


        /// <summary>
        /// Stores the current time in ticks, the password and the login, calls SaveNow on the
        /// options, and then sets the real user name. OnDataLoaded passes
        /// CZugangsrechtAuftrag.m_Nutzer as that name.
        /// </summary>
        internal static void SetLoggedInData(string Nutzer, string Login, string Password)
        {
            CMultiUserOptions.m_LoginTicks = System.DateTime.Now.Ticks;
            CMultiUserOptions.m_UserPwdLoggedIn = Password;
            CMultiUserOptions.m_UserNameLoggedIn = Login;
            CMultiUserOptions.Current.SaveNow();
            CMultiUserOptions.m_RealUserNameLoggedIn = Nutzer;
        }

        #endregion

        #region Option

        internal CAssistentSchritt_Datenaktualisierung_MultiUser m_Parent;

        protected override CSuccessResult OnDataLoaded(CDownloadTaskWebServer_Zugangsrecht DownloadTask)
        {
            // The base class does the processing. This method writes login data only on a
            // successful result, so a failed check records nothing here.
            CSuccessResult Result = base.OnDataLoaded(DownloadTask);
            if (CSuccessResult.Success(Result))
            { 
                SetLoggedInData(CZugangsrechtAuftrag.m_Nutzer, m_Parent.m_Parent.m_Parent.m_Login.m_Value, m_Parent.m_Parent.m_Parent.m_Password.m_Value);
            }
            return Result;
        }

        protected override CDownloadTaskWebServer_Zugangsrecht CreateDownloadTask()
        {
            return new CDownloadTaskWebServer_Zugangsrecht_MultiUser(this);
        }

        protected override CZugangsrechtCommonBase GetZugangsrecht()
        {
            // Delegates to the step, which returns CZugangsrechtAuftrag.Current.
            return m_Parent.GetZugangsrecht();
        }

        #endregion
    }
}
