/*
 * Updates one master data file from the web server as a step of the data update. GetNetwork and
 * GetDatenstandInfo tell the base class which network settings and data state entry belong to this
 * file. DoAktualisierung runs the download task synchronously: it downloads to a temporary file,
 * checks that the file loads, and only then moves it over the local copy. A failed download or an
 * unreadable file therefore returns an error before the stored file is replaced.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;
using WebServerBase.DownloadTask;

namespace PelbeRen.StammdatenMFDach.Datenaktualisierung
{
    /// <summary>
    /// Fetches the company's common master data file ("XamFileMFDachStammdaten", file
    /// "MFDachStammdaten") into StammdatenMFDach/MFDachStammdaten.xml, replacing the stored one.
    /// </summary>
    public class CDatenaktualisierung_MFDachStammdaten : CDatenaktualisierungBase
    {
        /// <summary>
        /// Dateiname is used twice: as the server command ("XamFile" + Dateiname) and as the local
        /// file name (Dateiname + ".xml"), so changing it changes both.
        /// </summary>
        public const string Dateiname = "MFDachStammdaten";

        public CDatenaktualisierung_MFDachStammdaten(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent)
        {
        }

        public override string GetBezeichnung()
        {
            return "Stammdaten";
        }

        protected override CDatenaktualisierungNetworkProperty GetNetwork()
        {
            return CDatenaktualisierungNetworkConfig.Current.m_MFDachStammdaten;
        }

        protected override CDatenstandInfo GetDatenstandInfo()
        {
            return CInfoUeberDatenstand.Current.m_PropMFDachStammdaten;
        }

        /// <summary>
        /// Static, so other code can reach the stored file without creating an update step.
        /// </summary>
        public static MFFSFile GetLokaleDatei()
        {
            return MFFSFileSystem.Current.AppData.CreateSubdirectory("StammdatenMFDach").CreateFile(Dateiname + ".xml");
        }

        protected override CSuccessResult DoAktualisierung()
        {
            MFFSFile Lokal = GetLokaleDatei();
            var DlTask = new CDownloadTaskWebServer_DateiContent { m_Command = "XamFile" + Dateiname, m_Dateinamen = new List<string> { Dateiname }, bResetAll = m_bResetAll };
            using (DlTask)
            {
                Task<bool> Download = DlTask.DoDownloadToTempFileAsync(CDownloadTaskWebServer.GetUrl(GetUrl()), GetUrlZertifikatFingerabdruck(), cancelTokenSource.Token, this);
                // Wait blocks this step until the download finishes; a false result returns the
                // task's own error message.
                Download.Wait();
                if (!Download.Result)
                    return CSuccessResult.Fehler(DlTask.m_Fehlermeldung);
                Task<CSuccessResult> Load = DlTask.LoadFromTempFileAsync();
                Load.Wait();
                // A load failure is passed on unchanged, and the temporary file is not moved.
                if (!CSuccessResult.Success(Load.Result))
                    return Load.Result;
                // This is reached only after a successful download and load, so the local file is
                // replaced only by data that loaded.
                DlTask.MoveTempFileTo(Lokal);
            }
            return CSuccessResult.OK();
        }
    }
}
