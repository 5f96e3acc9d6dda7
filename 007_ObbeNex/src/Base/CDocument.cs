using System;
using System.IO;
using System.Threading.Tasks;
using ObbeNex.AcrIOReplacement;
using ObbeNex.AssistentBase;
using ObbeNex.Base;
using ObbeNex.Pages;
using ObbeNex.XMLHelper;

namespace ObbeNex.DocView
{
    /// <summary>
    /// Base of all documents: the data (registered in UpdateRootComponents and, for the document's
    /// own pieces, UpdateComponentsForLoadOrSave) is one XML file whose root element is RootName.
    /// Files live in GetDocumentFolder(), the sub-folder GetProjektFilesBasePath() of AppData;
    /// m_Filename is the name of the current file in that folder.
    /// </summary>
    public abstract class CDocument : XmlElementComplexData
    {
        const int m_Version = 1;
        public string RootName = "data";
        public string m_Filename = "";
        public bool m_bModified;

        public CDocument() : base("")
        {
        }

        public abstract CView CreateView();
        public abstract string GetProjektFilesBasePath();
        public abstract string GetProjektFilesExtension();
        public abstract string GetProjektTitle();
        protected abstract CAssistentMainPage_NewDocument CreateNewDocumentAssistent();

        /// <summary>By default the root holds the document's own pieces.</summary>
        public virtual void UpdateRootComponents(XmlElementRoot Root, bool bSave, int Version)
        {
            Root.AddXmlElement(this);
        }

        /// <summary>Whether the document's file may be sent by e-mail.</summary>
        public virtual bool SupportEmailProjektData()
        {
            return false;
        }

        /// <summary>A document type without its own access check is open to every user.</summary>
        public virtual bool HabeZugangsrecht()
        {
            return true;
        }

        public virtual void SetModified(bool _bModified = true)
        {
            m_bModified = _bModified;
        }

        public MFFSDirectory GetDocumentFolder()
        {
            string Sub = GetProjektFilesBasePath();
            MFFSDirectory AppData = MFFSFileSystem.Current.AppData;
            return string.IsNullOrEmpty(Sub) ? AppData : AppData.CreateSubdirectory(Sub);
        }

        /// <summary>The file of that name in the document folder (a full path is taken as is).</summary>
        public virtual MFFSFile GetFile(string Filename)
        {
            return GetDocumentFolder().CreateFile(Filename);
        }

        public virtual bool FileExists(string Filename)
        {
            return GetFile(Filename).Exists;
        }

        /// <summary>When the document's file was last written (MinValue: there is none).</summary>
        public DateTime GetDateiStand()
        {
            MFFSFile File = GetFile(m_Filename);
            return File.Exists ? File.LastWriteTime : DateTime.MinValue;
        }

        XmlElementRoot CreateRoot(bool bSave)
        {
            XmlElementRoot Root = new XmlElementRoot(RootName, m_Version);
            UpdateRootComponents(Root, bSave, m_Version);
            return Root;
        }

        /// <summary>Reads the file into the document; on success it becomes the current, unmodified file.</summary>
        public virtual CSuccessResult OnOpenDocumentNow(string _Filename)
        {
            MFFSFile File = GetFile(_Filename);
            if (File == null || !File.Exists)
                return CSuccessResult.Fehler("Datei nicht gefunden: " + _Filename);
            CSuccessResult Res;
            try
            {
                using (Stream s = File.OpenRead())
                    Res = CreateRoot(false).ReadFrom(s);
            }
            catch (Exception ex)
            {
                return CSuccessResult.Fehler("Datei konnte nicht gelesen werden: " + _Filename, ex);
            }
            if (CSuccessResult.Success(Res))
            {
                m_Filename = CFileHelper.GetFilename(_Filename);
                m_bModified = false;
            }
            return Res;
        }

        public CSuccessResult OnOpenDocumentNow()
        {
            return OnOpenDocumentNow(m_Filename);
        }

        public Task<CSuccessResult> OnOpenDocument()
        {
            return Task.Run(() => OnOpenDocumentNow(m_Filename));
        }

        /// <summary>Writes the whole document as XML into the stream.</summary>
        public CSuccessResult OnSaveDocumentNow(Stream Stream)
        {
            return CreateRoot(true).WriteTo(Stream);
        }

        /// <summary>
        /// Writes to "name.$$$" beside the file first and only then replaces the file
        /// (DoneSaveTo), so a failed save leaves the old file intact.
        /// </summary>
        public virtual CSuccessResult OnSaveDocumentNow(string _Filename)
        {
            if (string.IsNullOrEmpty(_Filename))
                return CSuccessResult.Fehler("Kein Dateiname zum Speichern");
            MFFSFile File = GetFile(_Filename);
            MFFSFile TmpFile = File.Directory.CreateFile(File.Name + ".$$$");
            CSuccessResult Res;
            try
            {
                using (Stream s = TmpFile.OpenWrite())
                    Res = OnSaveDocumentNow(s);
            }
            catch (Exception ex)
            {
                Res = CSuccessResult.Fehler("Datei konnte nicht gespeichert werden: " + _Filename, ex);
            }
            if (!CSuccessResult.Success(Res))
            {
                TmpFile.DeleteIfExists();
                return Res;
            }
            DoneSaveTo(File.Name, TmpFile);
            return Res;
        }

        public CSuccessResult OnSaveDocumentNow()
        {
            return OnSaveDocumentNow(m_Filename);
        }

        public Task<CSuccessResult> OnSaveDocument()
        {
            return OnSaveDocument(m_Filename);
        }

        /// <summary>Saves in the background; a lock keeps two saves of one document apart.</summary>
        public Task<CSuccessResult> OnSaveDocument(string _Filename)
        {
            return Task.Run(() =>
            {
                lock (this)
                    return OnSaveDocumentNow(_Filename);
            });
        }

        /// <summary>Moves the written temp file onto the real name; the document is then unmodified.</summary>
        protected virtual void DoneSaveTo(string _Filename, MFFSFile TmpFile)
        {
            TmpFile.MoveTo(TmpFile.Directory.CreateFile(_Filename).FullName);
            m_Filename = _Filename;
            SetModified(false);
        }

        /// <summary>
        /// Shows the document's view, which loads the given file of the document folder; a
        /// document without a view just loads the file.
        /// </summary>
        public virtual async Task OpenDocument(PageBaseWithProgress Parent, MFFSFile File)
        {
            CView View = CreateView();
            if (View == null)
            {
                CSuccessResult Res = OnOpenDocumentNow(File.Name);
                if (!CSuccessResult.Success(Res))
                    await CSuccessResult.ShowFehlermeldung(Res, Parent);
                return;
            }
            View.FileNameToOpen = File.Name;
            await Parent.StartNewPage(View, true);
        }

        public async void StarteNewDocumentAssistent(PageBaseWithProgress Parent)
        {
            CAssistentMainPage_NewDocument Assistent = CreateNewDocumentAssistent();
            if (Assistent != null)
                await Parent.StartNewPage(Assistent, true);
        }
    }

    /// <summary>
    /// A document that only holds data in one fixed file, AppData/SubDir/Name.Extension; it has no
    /// view and no new-document assistant unless a subclass adds them.
    /// </summary>
    public abstract class CSimpleOnlyDataDocument : CDocument
    {
        readonly string m_Extension;
        readonly string m_SubDir;

        public CSimpleOnlyDataDocument(string _Extension, string _SubDir, string _Name)
        {
            m_Extension = _Extension;
            m_SubDir = _SubDir;
            m_Filename = _Name + "." + _Extension;
        }

        public override string GetProjektFilesBasePath()
        {
            return m_SubDir;
        }

        public override string GetProjektFilesExtension()
        {
            return m_Extension;
        }

        public override CView CreateView()
        {
            return null;
        }

        protected override CAssistentMainPage_NewDocument CreateNewDocumentAssistent()
        {
            return null;
        }

        public MFFSFile GetFile()
        {
            return GetFile(m_Filename);
        }

        /// <summary>Opens the file in the view if it exists, else shows the (empty) view.</summary>
        public virtual async void LoadDocumentAndOpenView(PageBaseWithProgress Parent)
        {
            MFFSFile File = GetFile();
            if (File.Exists)
            {
                await OpenDocument(Parent, File);
                return;
            }
            CView View = CreateView();
            if (View != null)
                await Parent.StartNewPage(View, true);
        }
    }

    /// <summary>A document without data, for views that need a document but store nothing.</summary>
    public class CEmptyDocument : CDocument
    {
        public override CView CreateView() { return null; }
        public override string GetProjektFilesBasePath() { return ""; }
        public override string GetProjektFilesExtension() { return ""; }
        public override string GetProjektTitle() { return ""; }
        protected override CAssistentMainPage_NewDocument CreateNewDocumentAssistent() { return null; }
        public override void UpdateRootComponents(XmlElementRoot Root, bool bSave, int Version) { }
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version) { }
    }
}
