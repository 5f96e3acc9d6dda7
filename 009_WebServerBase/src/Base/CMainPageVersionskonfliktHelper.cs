using ObbeNex.Pages;
using WebServerBase.Datenaktualisierung;
using WebServerBase.DownloadTask;
using Xamarin.Forms;

namespace WebServerBase.Base
{
    /// <summary>
    /// Warns on the main page when the server speaks a newer interface version than this app
    /// (the version the server sent last, CServerSchnittstelleDaten); the app then has to be
    /// updated, or the access data pointed at a matching server.
    /// </summary>
    public static class CMainPageVersionskonfliktHelper
    {
        public static bool HabeVersionskonflikt()
        {
            return CServerSchnittstelleDaten.Current.m_XmlVersion.Value > CDownloadTaskWebServer.InterfaceVersion;
        }

        static string GetText()
        {
            return string.Format("Der Server verwendet die Schnittstellenversion {0}, diese App die Version {1}. Bitte die App aktualisieren oder die Zugangsdaten prüfen.",
                CServerSchnittstelleDaten.Current.m_XmlVersion.Value, CDownloadTaskWebServer.InterfaceVersion);
        }

        /// <summary>
        /// On a conflict: a warning and a button that opens the access data.
        /// </summary>
        public static void AddButtonMainPage(PageBaseWithProgress Page, PageWithStartButtonsHelper Helper, Page Zugangsdaten)
        {
            if (!HabeVersionskonflikt())
                return;
            Helper.AddStartTextBold("Versionskonflikt");
            Helper.AddStartTextNormal(GetText());
            Helper.AddFlatStartButton_JetztAendern(() => Page.StartNewPage(Zugangsdaten));
            Helper.AddStartAbstand();
        }

        /// <summary>
        /// On a conflict: a warning icon in the toolbar that explains it and opens the access data.
        /// </summary>
        public static void AddShortcutImageButton(PageBaseWithProgress Page, Page Zugangsdaten)
        {
            if (!HabeVersionskonflikt())
                return;
            Page.AddShortcutImageButton("warnung.png", async () =>
            {
                await Page.DisplayAlert("Versionskonflikt", GetText(), "OK");
                await Page.StartNewPage(Zugangsdaten);
            });
        }
    }
}
