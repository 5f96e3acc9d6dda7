using System.Net.Http;
using System.Threading.Tasks;
using ObbeNex.Base;
using ObbeNex.Download;
using WebServerBase.WebServerDataXml;
using WebServerBase.Zugangsdaten;

namespace WebServerBase.DownloadTask
{
    /// <summary>
    /// A command to the web server: POST {base}/xam/{Command} with the post fields as
    /// multipart/form-data. Every request carries the credentials (login, pwd), the interface
    /// version (iv) and, for a full reset, resetall=1.
    /// </summary>
    public abstract class CDownloadTaskWebServer : CDownloadTask
    {
        public const int InterfaceVersion = 1;

        /// <summary>The command address prefix for a server address: "{base}/xam/".</summary>
        public static string GetUrl(string BaseUrl)
        {
            return (BaseUrl ?? "").Trim().TrimEnd('/') + "/xam/";
        }

        protected abstract string GetCommand();

        /// <summary>The login sent: in multi-user mode the logged-in user's, else the access data's.</summary>
        protected virtual string GetLogin()
        {
            return MultiUserAngemeldet() ? CMultiUserOptions.m_UserNameLoggedIn : CZugangsdaten.Current.m_Login;
        }

        protected virtual string GetPassword()
        {
            return MultiUserAngemeldet() ? CMultiUserOptions.m_UserPwdLoggedIn : CZugangsdaten.Current.m_Password;
        }

        static bool MultiUserAngemeldet()
        {
            return CMultiUserOptions.m_bEnabled && !string.IsNullOrEmpty(CMultiUserOptions.m_UserNameLoggedIn);
        }

        protected virtual bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            HttpPostDataEntityArray.AddPostData("login", GetLogin() ?? "");
            HttpPostDataEntityArray.AddPostData("pwd", GetPassword() ?? "");
            HttpPostDataEntityArray.AddPostData("iv", InterfaceVersion.ToString());
            if (bResetAll)
                HttpPostDataEntityArray.AddPostData("resetall", true);
            return true;
        }

        /// <summary>Url is the command prefix from GetUrl; the command name is appended.</summary>
        protected override string GetRequestUrl(string Url)
        {
            return Url + GetCommand();
        }

        protected override bool CreateHttpContent(out HttpContent Content, ref string Fehlermeldung)
        {
            var PostData = new CHttpPostDataEntityArray();
            Content = InitHttpPostData(PostData, ref Fehlermeldung) ? PostData.CreateHttpContent() : null;
            return Content != null;
        }
    }

    /// <summary>
    /// A command whose answer is an XML document in the server envelope, read into GetData().
    /// </summary>
    public abstract class CDownloadTaskWebServer_XmlDoc : CDownloadTaskWebServer
    {
        protected abstract CWebServerDataXml GetData();

        public override async Task<CSuccessResult> LoadFromTempFileAsync()
        {
            CSuccessResult Result = await base.LoadFromTempFileAsync().ConfigureAwait(false);
            if (!CSuccessResult.Success(Result))
                return Result;
            using (var Stream = m_TempFile.OpenRead())
                return GetData().LoadFrom(Stream);
        }
    }

    /// <summary>
    /// Fetches the access rights of the login (XamZugangsrecht).
    /// </summary>
    public class CDownloadTaskWebServer_Zugangsrecht : CDownloadTaskWebServer_XmlDoc
    {
        public CWebServerDataXml_Zugangsrecht m_Data;

        public CDownloadTaskWebServer_Zugangsrecht()
        {
        }

        protected override string GetCommand()
        {
            return "XamZugangsrecht";
        }

        protected virtual CWebServerDataXml_Zugangsrecht CreateData_Zugangsrecht()
        {
            return new CWebServerDataXml_Zugangsrecht(this);
        }

        protected override CWebServerDataXml GetData()
        {
            return m_Data = m_Data ?? CreateData_Zugangsrecht();
        }
    }
}
