using System;

namespace ObbeNex.Base
{
    /// <summary>
    /// State of the multi-user mode: whether it is switched on and who is logged in.
    /// </summary>
    public static class CMultiUserOptions
    {
        public static bool m_bEnabled = false;
        public static string m_RealUserNameLoggedIn = "";

        /// <summary>
        /// With multi-user mode on, a user has to log in (enter the password) as long as nobody is
        /// logged in.
        /// </summary>
        public static bool NeedEnterNewPassword()
        {
            return m_bEnabled && string.IsNullOrEmpty(m_RealUserNameLoggedIn);
        }
    }
}
