using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using ObbeNex.Download;
using ObbeNex.XMLHelper;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;
using WebServerBase.DownloadTask;
using WebServerBase.XMLElement;

namespace WebServerBase.DownloadTask
{
    /// <summary>
    /// Fetches one listed file as it is (the answer is the file's bytes): the step's command with
    /// file = name without extension and, when the device has a copy, its UTC time as zeitstempel.
    /// </summary>
    public class CDownloadTaskWebServer_DirektFile : CDownloadTaskWebServer
    {
        public CDatenaktualisierung_DateiContent_DirektFile m_DateiContent;
        public string m_Dateiname;

        protected override string GetCommand()
        {
            return m_DateiContent.GetCommand();
        }

        protected override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung))
                return false;
            HttpPostDataEntityArray.AddPostData("file", m_Dateiname);
            MFFSFile Lokal = m_DateiContent.GetLokalFile(m_Dateiname);
            if (!bResetAll && Lokal.Exists)
                HttpPostDataEntityArray.AddPostData("zeitstempel", XmlElementDataValueZeitstempel.GetZeitstempelAsString(Lokal.GetLastWriteTimeUTC()));
            return m_DateiContent.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung);
        }

        /// <summary>Puts the received file in place of Ziel.</summary>
        public void MoveTo(MFFSFile Ziel)
        {
            m_TempFile.MoveTo(Ziel.FullName);
            m_TempFile = null;
        }
    }
}

namespace WebServerBase.Datenaktualisierung
{
    /// <summary>
    /// Downloads the files of a file list step (m_Dateiliste) that the device lacks or holds in an
    /// older version into the app data folder GetSubDirName() as name.GetExtension(), one request
    /// per file; each file gets the server's time. Files that fail are reported together.
    /// </summary>
    public abstract class CDatenaktualisierung_DateiContent_DirektFile : CDatenaktualisierungBase
    {
        protected CDatenaktualisierung_Dateiliste m_Dateiliste;

        protected CDatenaktualisierung_DateiContent_DirektFile(CAssistentSchritt_DatenaktualisierungBase _Parent, CDatenaktualisierung_Dateiliste _Dateiliste) : base(_Parent)
        {
            m_Dateiliste = _Dateiliste;
        }

        public abstract string GetCommand();
        protected abstract string GetSubDirName();
        protected abstract string GetExtension();

        /// <summary>Fields of the step sent with every file request (the task adds file and zeitstempel).</summary>
        public virtual bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            return true;
        }

        public MFFSFile GetLokalFile(string Dateiname)
        {
            return MFFSFileSystem.Current.AppData.CreateSubdirectory(GetSubDirName()).CreateFile(Dateiname + "." + GetExtension());
        }

        XmlElement_Dateiliste_Item FindItem(string Dateiname)
        {
            return m_Dateiliste.m_Dateiliste.FirstOrDefault(i => CCompare.CompareNoCase(i.m_XmlFName.Value, Dateiname) == 0);
        }

        /// <summary>
        /// The listed files to fetch: those missing on the device or older there than on the
        /// server (by more than 2 s, the tolerance of file times); a full reset fetches all.
        /// </summary>
        protected virtual void BuildDownloadDateiliste(List<string> DownloadDateiliste)
        {
            foreach (XmlElement_Dateiliste_Item Item in m_Dateiliste.m_Dateiliste)
            {
                if (Item.m_XmlIsDirectory.Value)
                    continue;
                MFFSFile Lokal = GetLokalFile(Item.m_XmlFName.Value);
                if (m_bResetAll || !Lokal.Exists || Lokal.GetLastWriteTimeUTC() < Item.m_XmlZeitstempel.Value.AddSeconds(-2))
                    DownloadDateiliste.Add(Item.m_XmlFName.Value);
            }
        }

        /// <summary>Fetches the files one by one; every failed one goes to NichtSynchronisiert.</summary>
        protected virtual void DoAktualisierung(List<string> DownloadDateiliste, List<(string Dateiname, CSuccessResult Meldung)> NichtSynchronisiert)
        {
            for (int i = 0; i < DownloadDateiliste.Count; i++)
            {
                string Dateiname = DownloadDateiliste[i];
                if (cancelTokenSource.IsCancellationRequested)
                {
                    NichtSynchronisiert.Add((Dateiname, CSuccessResult.Fehler("abgebrochen")));
                    continue;
                }
                SetProgress(100 * i / DownloadDateiliste.Count, string.Format("{0} von {1}: {2}", i + 1, DownloadDateiliste.Count, Dateiname));
                CSuccessResult Res = LadeDatei(Dateiname);
                if (!CSuccessResult.Success(Res))
                    NichtSynchronisiert.Add((Dateiname, Res));
            }
        }

        CSuccessResult LadeDatei(string Dateiname)
        {
            using (var Task = new CDownloadTaskWebServer_DirektFile { m_DateiContent = this, m_Dateiname = Dateiname, bResetAll = m_bResetAll })
            {
                if (!Task.DoDownloadToTempFileAsync(CDownloadTaskWebServer.GetUrl(GetUrl()), GetUrlZertifikatFingerabdruck(), cancelTokenSource.Token, null).Result)
                    return CSuccessResult.Fehler(Task.m_Fehlermeldung);
                MFFSFile Lokal = GetLokalFile(Dateiname);
                Task.MoveTo(Lokal);
                XmlElement_Dateiliste_Item Item = FindItem(Dateiname);
                if (Item != null && Item.m_XmlZeitstempel.Value != DateTime.MinValue)
                    File.SetLastWriteTimeUtc(Lokal.FullName, Item.m_XmlZeitstempel.Value);
                return CSuccessResult.OK();
            }
        }

        protected override CSuccessResult DoAktualisierung()
        {
            var DownloadDateiliste = new List<string>();
            BuildDownloadDateiliste(DownloadDateiliste);
            var NichtSynchronisiert = new List<(string Dateiname, CSuccessResult Meldung)>();
            DoAktualisierung(DownloadDateiliste, NichtSynchronisiert);
            if (NichtSynchronisiert.Count > 0)
                return CSuccessResult.Fehler(string.Join("\n", NichtSynchronisiert.Select(n => n.Dateiname + ": " + CSuccessResult.GetFehlermeldung(n.Meldung))));
            return CSuccessResult.OK(DownloadDateiliste.Count == 0 ? "keine neuen Dateien" : DownloadDateiliste.Count + " Datei(en) geladen");
        }
    }
}
