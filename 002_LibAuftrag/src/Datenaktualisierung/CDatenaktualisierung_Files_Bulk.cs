using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using ObbeNex.Download;
using ObbeNex.XMLHelper;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;
using WebServerBase.DownloadTask;

namespace LibAuftrag.Datenaktualisierung
{
    /// <summary>
    /// One bulk request: the step's command with file (and zeitstempel of the local copy, empty
    /// when there is none) repeated per name; the answer is the binary "MFXB" stream (PROTOCOL 5.7).
    /// </summary>
    public class CDownloadTaskWebServer_Files_Bulk : CDownloadTaskWebServer
    {
        protected readonly CDatenaktualisierung_Files_Bulk m_Datenaktualisierung_Files_Bulk;
        internal List<string> m_Dateinamen = new List<string>();

        public CDownloadTaskWebServer_Files_Bulk(CDatenaktualisierung_Files_Bulk _Datenaktualisierung_Files_Bulk)
        {
            m_Datenaktualisierung_Files_Bulk = _Datenaktualisierung_Files_Bulk;
            bResetAll = _Datenaktualisierung_Files_Bulk.m_bResetAll;
        }

        protected override string GetCommand()
        {
            return m_Datenaktualisierung_Files_Bulk.GetCommand();
        }

        protected override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung))
                return false;
            foreach (string Name in m_Dateinamen)
            {
                MFFSFile Lokal = m_Datenaktualisierung_Files_Bulk.GetLokalFile(Name);
                HttpPostDataEntityArray.AddPostData("file", Name);
                HttpPostDataEntityArray.AddPostData("zeitstempel", Lokal.Exists && !bResetAll ? XmlElementDataValueZeitstempel.GetZeitstempelAsString(Lokal.GetLastWriteTimeUTC()) : "");
            }
            return true;
        }

        /// <summary>The local name of a server link: '\\', '/' and ':' become '_' (single and bulk downloads use it).</summary>
        public static string ConvertLinkNameToLokalName(string LinkName)
        {
            return (LinkName ?? "").Replace('\\', '_').Replace('/', '_').Replace(':', '_');
        }

        internal Stream OpenAntwort()
        {
            return m_TempFile.OpenRead();
        }
    }

    /// <summary>
    /// Downloads a list of files with the server's bulk command, m_nSendeGemeinsam per request.
    /// For each file the server reports "current", "mobile copy older or missing" (the content
    /// follows; OnMobilIsOlder writes it to GetSubDir/GetLocalFileName) or an error.
    /// </summary>
    public abstract class CDatenaktualisierung_Files_Bulk : CDatenaktualisierungBase
    {
        const int MFXB = 0x4D465842;
        protected readonly List<string> m_Dateinamen;
        public readonly int m_nSendeGemeinsam;

        protected CDatenaktualisierung_Files_Bulk(CAssistentSchritt_DatenaktualisierungBase _Parent, List<string> _Dateinamen, int _nSendeGemeinsam) : base(_Parent)
        {
            m_Dateinamen = _Dateinamen;
            m_nSendeGemeinsam = Math.Max(1, _nSendeGemeinsam);
        }

        public abstract string GetCommand();
        public abstract string GetSubDir(string DestFilename);
        public abstract string GetExtension(string DestFilename);
        public abstract string GetLocalFileName(string DestFilename, string Extension);

        internal MFFSFile GetLokalFile(string Dateiname)
        {
            return MFFSFileSystem.Current.AppData.CreateSubdirectory(GetSubDir(Dateiname)).CreateFile(GetLocalFileName(Dateiname, "." + GetExtension(Dateiname)));
        }

        protected virtual CDownloadTaskWebServer_Files_Bulk CreateDownloadTask()
        {
            return new CDownloadTaskWebServer_Files_Bulk(this);
        }

        /// <summary>
        /// The server has a newer copy: reads its time, length and content from Reader and writes
        /// the local file (through a temp file), with the server's time as the file time.
        /// </summary>
        protected virtual bool OnMobilIsOlder(BinaryReader Reader, string Dateiname, List<(string, CSuccessResult)> NichtSynchronisiert)
        {
            var Zeit = new DateTime(Reader.ReadInt64(), DateTimeKind.Utc);
            byte[] Inhalt = Reader.ReadBytes((int)Reader.ReadInt64());
            MFFSFile Ziel = GetLokalFile(Dateiname);
            string Tmp = Ziel.FullName + ".$$$";
            File.WriteAllBytes(Tmp, Inhalt);
            File.SetLastWriteTimeUtc(Tmp, Zeit);
            File.Move(Tmp, Ziel.FullName, true);
            return true;
        }

        protected override CSuccessResult DoAktualisierung()
        {
            var NichtSynchronisiert = new List<(string, CSuccessResult)>();
            for (int i = 0; i < m_Dateinamen.Count; i += m_nSendeGemeinsam)
            {
                if (cancelTokenSource.IsCancellationRequested)
                    return CSuccessResult.Fehler("abgebrochen");
                SetProgress(100 * i / m_Dateinamen.Count, string.Format("{0}/{1}", i + 1, m_Dateinamen.Count));
                using (CDownloadTaskWebServer_Files_Bulk Task = CreateDownloadTask())
                {
                    Task.m_Dateinamen = m_Dateinamen.Skip(i).Take(m_nSendeGemeinsam).ToList();
                    var Download = Task.DoDownloadToTempFileAsync(CDownloadTaskWebServer.GetUrl(GetUrl()), GetUrlZertifikatFingerabdruck(), cancelTokenSource.Token, this);
                    Download.Wait();
                    if (!Download.Result)
                        return CSuccessResult.Fehler(Task.m_Fehlermeldung);
                    using (var Reader = new BinaryReader(Task.OpenAntwort(), System.Text.Encoding.UTF8))
                    {
                        if (Reader.BaseStream.Length < 12 || Reader.ReadInt32() != MFXB || Reader.ReadInt32() != 1)
                            return CSuccessResult.Fehler("ungültige Antwort des Servers auf " + GetCommand());
                        int nCount = Reader.ReadInt32();
                        for (int n = 0; n < nCount; n++)
                        {
                            string Dateiname = Reader.ReadString();
                            switch (Reader.ReadByte())
                            {
                                case 1:
                                    if (!OnMobilIsOlder(Reader, Dateiname, NichtSynchronisiert))
                                        return CSuccessResult.Fehler(Dateiname + " nicht gespeichert");
                                    break;
                                case 2:
                                    NichtSynchronisiert.Add((Dateiname, CSuccessResult.Fehler(Reader.ReadString())));
                                    break;
                            }
                        }
                    }
                }
            }
            if (NichtSynchronisiert.Count > 0)
                return CSuccessResult.Fehler(string.Format("{0}/{1} nicht abgeglichen. Z.B. {2}\n{3}", NichtSynchronisiert.Count, m_Dateinamen.Count,
                    NichtSynchronisiert[0].Item1, CSuccessResult.GetFehlermeldung(NichtSynchronisiert[0].Item2)));
            return CSuccessResult.OK(m_Dateinamen.Count + " Datei(en) abgeglichen");
        }

        /// <summary>
        /// Queues bulk steps for Dateinamen in the running update (Create makes one step per part;
        /// its m_nSendeGemeinsam names go into each) and keeps the calling step Ursprung busy until
        /// they have ended, so the steps waiting for Ursprung (e.g. the inspection of the orders)
        /// only start once every part is on disk.
        /// </summary>
        public static void AddBulkDownloads(CAssistentSchritt_DatenaktualisierungBase Parent, CDatenaktualisierungBase Ursprung, List<string> Dateinamen,
            Func<CAssistentSchritt_DatenaktualisierungBase, List<string>, int, CDatenaktualisierung_Files_Bulk> Create)
        {
            var Neu = new List<CDatenaktualisierungBase>();
            for (int i = 0, nLfdNr = 1; i < Dateinamen.Count; nLfdNr++)
            {
                var Teil = new List<string>();
                CDatenaktualisierung_Files_Bulk Bulk = Create(Parent, Teil, nLfdNr);
                Teil.AddRange(Dateinamen.Skip(i).Take(Bulk.m_nSendeGemeinsam));
                i += Bulk.m_nSendeGemeinsam;
                Bulk.SetUrlData(Ursprung);
                Neu.Add(Bulk);
            }
            lock (Parent.m_Aktualisierungen)
                Parent.m_Aktualisierungen.AddRange(Neu);
            Parent.StarteTasks();
            Ursprung.SetProgress(0, "warte auf " + Neu.Count + " Teil-Download(s)");
            while (Neu.Any(a => a.IstRunningOderWartestellung()))
                Thread.Sleep(100);
        }
    }
}
