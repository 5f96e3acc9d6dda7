using System;
using ObbeNex.Data;

namespace ObbeNex.Base
{
    /// <summary>
    /// State of the multi-user mode (section "MultiUser" of the app properties): whether it is
    /// switched on, the logout rules, NFC login, and who is logged in (login, password, time and
    /// the user's name from the server).
    /// </summary>
    public class CMultiUserOptions : CAppProperties
    {
        readonly CAppPropertyBool m_PropEnabled, m_PropLogoutTaeglich, m_PropAnmeldungNFC;
        readonly CAppPropertyInteger m_PropLogoutNachMinuten;
        readonly CAppPropertyString m_PropUserName, m_PropUserPwd, m_PropLoginTicks, m_PropRealUserName;

        static CMultiUserOptions _Current;
        public static CMultiUserOptions Current
        {
            get
            {
                if (_Current == null)
                {
                    var o = new CMultiUserOptions();
                    o.LoadNow();
                    _Current = o;
                }
                return _Current;
            }
        }

        CMultiUserOptions() : base("MultiUser")
        {
            m_PropEnabled = new CAppPropertyBool(this, "E", false);
            m_PropLogoutTaeglich = new CAppPropertyBool(this, "LT", false);
            m_PropLogoutNachMinuten = new CAppPropertyInteger(this, "LM", 0);
            m_PropAnmeldungNFC = new CAppPropertyBool(this, "NFC", false);
            m_PropUserName = new CAppPropertyString(this, "U", "");
            m_PropUserPwd = new CAppPropertyString(this, "P", "");
            m_PropLoginTicks = new CAppPropertyString(this, "T", "0");
            m_PropRealUserName = new CAppPropertyString(this, "N", "");
        }

        public static bool m_bEnabled { get => Current.m_PropEnabled.m_Value; set => Current.m_PropEnabled.m_Value = value; }
        public static bool m_bLogoutTaeglich { get => Current.m_PropLogoutTaeglich.m_Value; set => Current.m_PropLogoutTaeglich.m_Value = value; }
        /// <summary>Logout after this many minutes since the login; 0 = never.</summary>
        public static int m_LogoutNachMinuten { get => Current.m_PropLogoutNachMinuten.m_Value; set => Current.m_PropLogoutNachMinuten.m_Value = value; }
        public static bool m_bAnmeldungNFCEnabled { get => Current.m_PropAnmeldungNFC.m_Value; set => Current.m_PropAnmeldungNFC.m_Value = value; }
        public static string m_UserNameLoggedIn { get => Current.m_PropUserName.m_Value; set => Current.m_PropUserName.m_Value = value ?? ""; }
        public static string m_UserPwdLoggedIn { get => Current.m_PropUserPwd.m_Value; set => Current.m_PropUserPwd.m_Value = value ?? ""; }
        public static long m_LoginTicks
        {
            get => long.TryParse(Current.m_PropLoginTicks.m_Value, out long t) ? t : 0;
            set => Current.m_PropLoginTicks.m_Value = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        /// <summary>The logged-in user's name as the server gives it (e.g. "Huber Max (M)").</summary>
        public static string m_RealUserNameLoggedIn { get => Current.m_PropRealUserName.m_Value; set { Current.m_PropRealUserName.m_Value = value ?? ""; Current.SaveNow(); } }

        /// <summary>
        /// With multi-user mode on, a user has to log in (enter the password) as long as nobody is
        /// logged in, after the day of the login when "Logout täglich" is set, and once
        /// m_LogoutNachMinuten have passed since the login.
        /// </summary>
        public static bool NeedEnterNewPassword()
        {
            if (!m_bEnabled)
                return false;
            if (string.IsNullOrEmpty(m_RealUserNameLoggedIn) || string.IsNullOrEmpty(m_UserNameLoggedIn))
                return true;
            var Login = new DateTime(m_LoginTicks);
            if (m_bLogoutTaeglich && Login.Date != DateTime.Now.Date)
                return true;
            return m_LogoutNachMinuten > 0 && DateTime.Now - Login > TimeSpan.FromMinutes(m_LogoutNachMinuten);
        }
    }
}
