/*
 * Keeps form files (PDF, JPEG page bundles and form XML) in the app's data folder in step with the
 * web server. For each listed name, a download task posts the file name and the local file's UTC
 * write time when a copy exists. The server answers with a Result element holding SrcIsOlder and
 * URL. When SrcIsOlder is true, OnDataLoaded downloads from URL into a temporary file and then
 * moves it over the local file. The abstract updater builds a de-duplicated name list from the
 * subclass and processes the names one by one, setting m_CurFilename before each run. It records
 * the overall outcome in the shared form data-status entry and will not start while the
 * order-inspection updater is running or waiting.
 */
using LibAuftrag.Datenaktualisierung;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.Download;
using ObbeNex.XMLHelper;
using PlattformSpecific.Download;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using WebServerBase.WebServerDataXml;

namespace LibAuftrag.MobilFormular
{
    /// <summary>
    /// Result element of the server reply; both children are read on load and written on save.
    /// </summary>
    class XMLElement_FileDownloadLink_FormularFileResult : XmlElementComplexData
    {
        private const string XMLName_Result = "Result";
        private const string XMLName_URL = "URL";
        private const string XMLName_SrcIsOlder = "SrcIsOlder";
        public XmlElementDataValueString m_XmlURL = new XmlElementDataValueString(XMLName_URL);
        /// <summary>
        /// Defaults to false, so a reply without this child counts as "local copy is current" and
        /// nothing is downloaded.
        /// </summary>
        public XmlElementDataValueBoolean m_XmlSrcIsOlder = new XmlElementDataValueBoolean(XMLName_SrcIsOlder, false);

        public XMLElement_FileDownloadLink_FormularFileResult()
            : base(XMLName_Result)
        {
        }
        //---------------------------------------------------------------------------------------
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            // Registers both children whatever the save direction or version, so load and save use
            // the same layout.
            AddXmlElement(m_XmlURL);
            AddXmlElement(m_XmlSrcIsOlder);
        }
    }

    /// <summary>
    /// Reply document for the form-file command: the base root components followed by the Result
    /// element.
    /// </summary>
    class CWebServerDataXml_FileDownloadLink_FormularFile : CWebServerDataXml
    {
        public XMLElement_FileDownloadLink_FormularFileResult m_XmlResult = new XMLElement_FileDownloadLink_FormularFileResult();
        public CWebServerDataXml_FileDownloadLink_FormularFile(CDownloadTask _DownloadTask)
            : base(_DownloadTask)
        {
        }

        public override void UpdateRootComponents(XmlElementRoot Root, bool bSave, int Version)
        {
            // The base components are added first, so Result follows them under the root.
            base.UpdateRootComponents(Root, bSave, Version);
            Root.AddXmlElement(m_XmlResult);
        }
    }

    /// <summary>
    /// One request for a single form file; m_Data stays null until GetData first runs.
    /// </summary>
    class CDownloadTaskWebServer_FormularFile : WebServerBase.DownloadTask.CDownloadTaskWebServer_XmlDoc
    {
        public string m_Filename;
        public CWebServerDataXml_FileDownloadLink_FormularFile m_Data;
        public string m_SubDir;
        public string m_Cmd;

        /// <summary>
        /// The empty strings leave subdirectory, command and file name blank until set through the
        /// fields.
        /// </summary>
        public CDownloadTaskWebServer_FormularFile()
            : this("", "", "")
        {
        }

        public CDownloadTaskWebServer_FormularFile(string _SubDir, string _Cmd, string _Filename)
        {
            m_SubDir = _SubDir;
            m_Cmd = _Cmd;
            m_Filename = _Filename;
            m_Data = null;
        }

        protected override CWebServerDataXml GetData()
        {
            // Lazily created once per task and kept in m_Data, where OnDataLoaded reads the
            // server's answer.
            if (m_Data == null)
                m_Data = new CWebServerDataXml_FileDownloadLink_FormularFile(this);
            return m_Data;
        }

        protected override string GetCommand()
        {
            return m_Cmd;
        }

        /// <summary>
        /// The base post data is added first; if the base fails, its error message is passed up and
        /// nothing is added here.
        /// </summary>
        protected override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
        {
            if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung))
                return false;

            ((CHttpPostDataEntityArray_PlattformSpecific)HttpPostDataEntityArray).AddPostData("file", m_Filename);

            // Wenn die Datei bereits vorhanden ist, so wird das Änderungsdatum der lokalen Datei verglichen mit dem am Server.
            // Wenn die lokale Datei stimmt, so wird nichts heruntergeladen. Es wird nur ein Else zurückgegeben.
            MFFSFile FileAnDerNeueDateiSeinSoll = MFFSFileSystem.Current.AppData.CreateSubdirectory(m_SubDir).CreateFile(m_Filename);
            // Without a local copy no "zeitstempel" is sent, so the server has nothing to compare
            // against.
            if (FileAnDerNeueDateiSeinSoll.Exists)
            {
                ((CHttpPostDataEntityArray_PlattformSpecific)HttpPostDataEntityArray).AddPostData("zeitstempel", XmlElementDataValueZeitstempel.GetZeitstempelAsString(FileAnDerNeueDateiSeinSoll.GetLastWriteTimeUTC()));
            }
            return true;
        }
    }

    /// <summary>
    /// Basisklasse für die automatische Aktualisierung von Formulardateien
    /// </summary>
    abstract class CDatenaktualisierungAuftrag_DateiContent_FormularFile : WebServerBase.Datenaktualisierung.CDatenaktualisierung<CDownloadTaskWebServer_FormularFile>
    {
        /// <summary>
        /// Used by CanStartTaskNow to hold back this updater while order inspection is active, and
        /// by subclasses as the source of the name lists.
        /// </summary>
        internal CDatenaktualisierungAuftrag_InspectAuftraege m_InspectAuftraege;
        /// <summary>
        /// Name of the file now being handled, including its extension; read by CreateDownloadTask,
        /// OnDataLoaded and SetProgress.
        /// </summary>
        string m_CurFilename;
        /// <summary>
        /// Position text such as "3/10", shown before the file name in SetProgress.
        /// </summary>
        protected string m_ZusatzProgressText;
        string m_SubDir;
        string m_Ext;
        string m_Cmd;
        string m_Bezeichnung;

        public CDatenaktualisierungAuftrag_DateiContent_FormularFile(string _SubDir, string _Ext, string _Cmd, string _Bezeichnung, CDatenaktualisierungAuftrag_InspectAuftraege _InspectAuftraege, WebServerBase.Assistenten.CAssistentSchritt_DatenaktualisierungBase _Parent)
            : base(_Parent)
        {
            m_InspectAuftraege = _InspectAuftraege;
            m_SubDir = _SubDir;
            m_Cmd = _Cmd;
            m_Ext = _Ext;
            m_Bezeichnung = _Bezeichnung;
        }

        /// <summary>
        /// Each call builds a fresh task for m_CurFilename, which must already be set by
        /// DoAktualisierung(string).
        /// </summary>
        protected override CDownloadTaskWebServer_FormularFile CreateDownloadTask()
        {
            return new CDownloadTaskWebServer_FormularFile(m_SubDir, m_Cmd, m_CurFilename) { bResetAll = m_bResetAll };
        }

        /// <summary>
        /// Liste der herunterzuladenden Dateinamen (ohne Endung)
        /// </summary>
        protected abstract List<string> GetEnsureDownloadFilenameList();

        /// <summary>
        /// All form-file variants share the network settings for pictures, PDFs and forms.
        /// </summary>
        protected override WebServerBase.Datenaktualisierung.CDatenaktualisierungNetworkProperty GetNetwork()
        {
            return CDatenaktualisierungMFAuftragNetworkConfig.Current.m_Pictures_PDF_Formulare;
        }

        /// <summary>
        /// der Zugriff auf die Daten wird mittels Registrierung im WebServer geregelt
        /// </summary>
        protected override bool HabeZugangsrecht()
        {
            return true;
        }

        public override string GetBezeichnung()
        {
            return m_Bezeichnung;
        }

        protected override CSuccessResult OnDataLoaded(CDownloadTaskWebServer_FormularFile DownloadTask)
        {
            // A task that never built its reply data yields an internal-error result instead of a
            // null access.
            if (DownloadTask.m_Data == null)
                return CSuccessResult.Fehler("Interner Fehler: keine Daten im Typ CDownloadTaskWebServer_FormularFile");
            // An up-to-date local file ends here with success, and no download happens.
            if (!DownloadTask.m_Data.m_XmlResult.m_XmlSrcIsOlder.Value)
                return CSuccessResult.OK();

            string SubDirName = m_SubDir;
            MFFSFile TempFile;
            MFFSDirectory TempDir;
            string TempFilename;
            // The temporary file lies in the same subdirectory, so the later move stays within one
            // directory.
            CTempFileHelper.CreateTempFile(SubDirName, "tmp", out TempDir, out TempFilename, out TempFile);
            // The server returns a relative URL that is appended to the base address with a slash.
            string Source = GetUrl() + "/" + DownloadTask.m_Data.m_XmlResult.m_XmlURL.Value;

            var t = DownloadTask.DoDownloadAsync(Source, GetUrlZertifikatFingerabdruck(), SubDirName, TempFilename, cancelTokenSource.Token, this);
            // Blocks this updater until the download finishes; the result reflects success of the
            // whole transfer.
            t.Wait();
            if (!t.Result)
            {
                // A failed download leaves no temporary file behind, and the old local file is
                // left untouched.
                TempFile.DeleteIfExists();
                return CSuccessResult.Fehler("Download fehlgeschlagen");
            }

            var DestFilename = TempFile.Directory.CreateFile(m_CurFilename).FullName;
            // Any existing copy is deleted first so that MoveTo can take its name.
            MFFSFileSystem.GetFile(DestFilename).DeleteIfExists();
            TempFile.MoveTo(DestFilename);

            return CSuccessResult.OK();
        }

        public CSuccessResult DoAktualisierung(string Filename)
        {
            // Must be set before the base run, since CreateDownloadTask and OnDataLoaded take the
            // file name from this field.
            m_CurFilename = Filename;
            return base.DoAktualisierung();
        }

        /// <summary>
        /// Compares names without regard to case, so "A.x" and "a.X" count as one entry; the first
        /// spelling is kept.
        /// </summary>
        static void AddIfNotExist(List<string> DownloadDateiliste, string Filename)
        {
            foreach (var s in DownloadDateiliste)
            {
                if (CCompare.CompareNoCase(s, Filename) == 0)
                    return;
            }
            DownloadDateiliste.Add(Filename);
        }

        /// <summary>
        /// Appends "." plus m_Ext to each name from the subclass; for example, "F1" becomes
        /// "F1.mfaform.pdf" in the PDF variant.
        /// </summary>
        protected void BuildDownloadDateiliste(List<string> DownloadDateiliste)
        {
            var Liste = GetEnsureDownloadFilenameList();
            foreach (var l in Liste)
            {
                AddIfNotExist(DownloadDateiliste, l + "." + m_Ext);
            }
        }

        /// <summary>
        /// Handles every listed file in turn and keeps going after failures, so one bad file does
        /// not block the rest.
        /// </summary>
        protected override CSuccessResult DoAktualisierung()
        {
            var DownloadDateiliste = new List<string>();

            BuildDownloadDateiliste(DownloadDateiliste);

            var ListeDerFailedBightmaps = new List<string>();
            var ListeDerFailedBightmapsMitInfo = new List<CSuccessResult>();
            for (int i = 0; i < DownloadDateiliste.Count; i++)
            {
                // Shows a one-based position; the second of five files shows "2/5".
                m_ZusatzProgressText = string.Format("{0}/{1}", i + 1, DownloadDateiliste.Count);
                var Result = DoAktualisierung(DownloadDateiliste[i]);
                if (!CSuccessResult.Success(Result))
                {
                    ListeDerFailedBightmaps.Add(DownloadDateiliste[i]);
                    ListeDerFailedBightmapsMitInfo.Add(Result);
                }
            }
            // The first failure's name and message stand for all of them; for example, 2 failures
            // out of 7 produce "2/7 nicht abgeglichen. Z.B. <first name>" plus its message. An
            // empty list yields OK.
            var ResultGesamt = ListeDerFailedBightmaps.Count == 0 ? CSuccessResult.OK() : CSuccessResult.Fehler(string.Format("{0}/{1} nicht abgeglichen. Z.B. {2}\n{3}", ListeDerFailedBightmaps.Count, DownloadDateiliste.Count, ListeDerFailedBightmaps[0], CSuccessResult.GetFehlermeldung(ListeDerFailedBightmapsMitInfo[0])));
            // The status is stamped after every run, including one with an empty list.
            CInfoUeberDatenstandBase.SetNow(GetDatenstandInfo(), ResultGesamt, this);
            return ResultGesamt;
        }

        /// <summary>
        /// für die Anzeige in der Checklife
        /// </summary>
        public override void SetProgress(int Prozent, string HinweisText)
        {
            StringBuilder Sb = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(m_ZusatzProgressText))
            {
                Sb.Append(m_ZusatzProgressText);
                Sb.Append(" ");
            }
            Sb.Append(m_CurFilename);
            Sb.Append(": ");
            Sb.Append(HinweisText);
            base.SetProgress(Prozent, Sb.ToString());
        }

        protected CDatenstandInfo GetDatenstandInfo()
        {
            return LibAuftrag.Datenaktualisierung.CInfoUeberMFAuftragDatenstand.Current.m_PropFormulare;
        }

        /// <summary>
        /// wird der Task im Status Beendet, aber ohne Erfolg beendet, 
        /// so ist der abschließende Zeitstempel des Inhaltes ungültig zu machen.
        /// </summary>
        protected override void OnStatusChanged()
        {
            // Only an unsuccessful end rewrites the status here; successful runs are stamped by
            // DoAktualisierung.
            if (IstStatusFuerBeendetOhneErfolg())
                CInfoUeberDatenstandBase.SetNow(GetDatenstandInfo(), CSuccessResult.Fehler(GetStatus()), this);
            base.OnStatusChanged();
        }

        protected override bool CanStartTaskNow()
        {
            if (!base.CanStartTaskNow())
                return false;
            // Waits while the order inspection runs or is queued, presumably because that
            // inspection fills the name lists.
            if (m_InspectAuftraege.IstRunningOderWartestellung())
                return false;
            return true;
        }
    }

    /// <summary>
    /// PDF variant: files in "FormPDF" ending in "mfaform.pdf", fetched with command
    /// "XamAuftrFormPDF".
    /// </summary>
    class CDatenaktualisierungAuftrag_DateiContent_FormularFile_PDF : CDatenaktualisierungAuftrag_DateiContent_FormularFile
    {
        public CDatenaktualisierungAuftrag_DateiContent_FormularFile_PDF(CDatenaktualisierungAuftrag_InspectAuftraege _InspectAuftraege, WebServerBase.Assistenten.CAssistentSchritt_DatenaktualisierungBase _Parent)
            : base("FormPDF", "mfaform.pdf", "XamAuftrFormPDF", "Formulare als PDF", _InspectAuftraege, _Parent)
        {
        }

        protected override List<string> GetEnsureDownloadFilenameList()
        {
            return m_InspectAuftraege.m_EnsureDownload_Formulare_PDF;
        }
    }

    /// <summary>
    /// JPEG-page variant: files in "FormPDFJpeg" ending in "mfaform.iOS", fetched with command
    /// "XamAuftrFormPDFJpeg".
    /// </summary>
    class CDatenaktualisierungAuftrag_DateiContent_FormularFile_PDFJPeg : CDatenaktualisierungAuftrag_DateiContent_FormularFile
    {
        public CDatenaktualisierungAuftrag_DateiContent_FormularFile_PDFJPeg(CDatenaktualisierungAuftrag_InspectAuftraege _InspectAuftraege, WebServerBase.Assistenten.CAssistentSchritt_DatenaktualisierungBase _Parent)
            : base("FormPDFJpeg", "mfaform.iOS", "XamAuftrFormPDFJpeg", "Formulare als JPEG", _InspectAuftraege, _Parent)
        {
        }

        protected override List<string> GetEnsureDownloadFilenameList()
        {
            return m_InspectAuftraege.m_EnsureDownload_Formulare_PDFJPeg;
        }
    }

    /// <summary>
    /// Form-element variant: files in "FormXml" ending in "mfaform.xml", fetched with command
    /// "XamAuftrFormXml".
    /// </summary>
    class CDatenaktualisierungAuftrag_DateiContent_FormularFile_FormXml : CDatenaktualisierungAuftrag_DateiContent_FormularFile
    {
        public CDatenaktualisierungAuftrag_DateiContent_FormularFile_FormXml(CDatenaktualisierungAuftrag_InspectAuftraege _InspectAuftraege, WebServerBase.Assistenten.CAssistentSchritt_DatenaktualisierungBase _Parent)
            : base("FormXml", "mfaform.xml", "XamAuftrFormXml", "Formularelemente als Xml", _InspectAuftraege, _Parent)
        {
        }

        protected override List<string> GetEnsureDownloadFilenameList()
        {
            return m_InspectAuftraege.m_EnsureDownload_Formulare_FormXml;
        }
    }
}
