/*
 * Browses the file tree reported by the server and downloads chosen files into the template
 * document's local folder. m_Dateiliste holds the root entries, and each directory entry carries
 * its children. BuildList walks down along the base class's m_CurSubDir, marks each file's
 * m_bFileExistsLocal by checking its expected local path, and wraps the entries for display.
 * Tapping a file asks for confirmation and starts a single download. "alle herunterladen"
 * recursively collects every file below the current level that is not yet local and hands them to
 * the batch download. Subclasses create the update objects for the list and the file contents.
 */
using System;
using System.Collections.Generic;
using ObbeNex.DocView;
using ObbeNex.Pages;
using ObbeNex.Base;
using ObbeNex.XMLHelper;
using WebServerBase.Datenaktualisierung;
using WebServerBase.XMLElement;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Text;
using ObbeNex.AcrIOReplacement;
using WebServerBase.Assistenten;
using PelbeRen.Datenaktualisierung;

namespace PelbeRen.Pages
{
    public abstract class PageStammdatenDateiDownload : PageDateiListeBase
    {
        /// <summary>
        /// Checked 500 ms after the page appears. When it is set, it is cleared and the user is
        /// asked whether to download another file.
        /// </summary>
        public bool m_bDownloadCompleted;
        /// <summary>
        /// Supplies the local document folder and the file extension used to build local paths.
        /// </summary>
        private CDocument DocTemplate;
        Label m_LblCurrentDir;

        public abstract CDatenaktualisierung_Dateiliste CreateDatenaktualisierung_Dateiliste(CAssistentSchritt_DatenaktualisierungBase _Parent);

        public abstract CDatenaktualisierung_StammdatenDateiContent CreateDatenaktualisierung_DateiContent(CAssistentSchritt_DatenaktualisierungBase _Parent, CDatenaktualisierung_Dateiliste _Dateiliste);

        /// <summary>
        /// Root of the server tree. Directory items hold their children in m_SubDirArray.
        /// </summary>
        internal List<XmlElement_Dateiliste_Item> m_Dateiliste = new List<XmlElement_Dateiliste_Item>();

        public PageStammdatenDateiDownload(CDocument _Doc)
        {
            DocTemplate = _Doc;
            m_bHasShortcutPageSchliessen = true;
            base.m_CurrentSortierSpalte = "Name";
            base.m_CurrentSortierRichtungAufsteigend = IstDefaultSortierRichtungAufsteigend("Name");
        }

        protected override void InitItemLabel(Label lbl)
        {
            lbl.SetBinding(Label.TextColorProperty, nameof(CListViewItemFileFromServer.m_DisplayName_Color));
            lbl.SetBinding(Label.FontAttributesProperty, nameof(CListViewItemFileFromServer.m_DisplayName_FontAttribute));
        }

        /// <summary>
        /// Finds the directory entry whose name matches SubDir, ignoring case, and returns its
        /// children. It returns null when no directory of that name exists.
        /// </summary>
        static List<XmlElement_Dateiliste_Item> GetCurrentList(List<XmlElement_Dateiliste_Item> Parent, String SubDir)
        {
            foreach (XmlElement_Dateiliste_Item Item in Parent)
            {
                if (Item.m_XmlIsDirectory.Value &&
                    (CCompare.CompareNoCase(Item.m_XmlFName.Value, SubDir) == 0))
                {
                    return Item.m_SubDirArray.GetList();
                }
            }

            return null;
        }

        /// <summary>
        /// Descends one level per name in m_CurSubDir. Example: ["A","B"] gives the children of B
        /// inside A, and an empty m_CurSubDir gives the root list.
        /// </summary>
        List<XmlElement_Dateiliste_Item> GetCurrentList()
        {
            List<XmlElement_Dateiliste_Item> Parent = m_Dateiliste;

            foreach (String SubDir in m_CurSubDir)
            {
                Parent = GetCurrentList(Parent, SubDir);
            }

            return Parent;
        }

        protected override List<CListViewItemFile> BuildList()
        {
            List<XmlElement_Dateiliste_Item> CurList = GetCurrentList();

            List<CListViewItemFile>	ListArray = new List<CListViewItemFile>();

            // A null list from the walk produces an empty result instead of failing.
            if (CurList != null)
            {
                StringBuilder SubDir = new StringBuilder();
                List<String> SubDirArray = new List<string>();

                // The relative path uses the start subdirectories plus the current ones, with
                // CPathHelper.AnhaengenDirEnde called only between segments, not before the first.
                GetCompleteSubDir(SubDirArray);

                foreach (String S in SubDirArray)
                {
                    if (SubDir.Length > 0)
                    {
                        CPathHelper.AnhaengenDirEnde(SubDir);
                    }

                    SubDir.Append(S);
                }
                MFFSDirectory ProjektFilesDir = DocTemplate.GetDocumentFolder();

                foreach (XmlElement_Dateiliste_Item Item in CurList)
                {
                    // The expected local path is document folder, separator, relative path,
                    // separator, then the entry name.
                    StringBuilder FileName = new StringBuilder();
                    FileName.Append(ProjektFilesDir.FullName);

                    CPathHelper.AnhaengenDirEnde(FileName);
                    FileName.Append(SubDir);
                    CPathHelper.AnhaengenDirEnde(FileName);

                    FileName.Append(Item.m_XmlFName.Value);

                    MFFSFile FileItem = null;

                    // Only files are checked against the file system; a file's local name gets "."
                    // plus the project files extension. Directory entries keep whatever flag they
                    // already had.
                    if (!Item.m_XmlIsDirectory.Value)
                    {
                        FileName.Append(".");
                        FileName.Append(DocTemplate.GetProjektFilesExtension());

                        FileItem = MFFSFileSystem.GetFile(FileName.ToString());

                        // The flag is stored on the shared XML item. The list item's colour and
                        // weight and AddFilesForDownload both read it from there.
                        Item.m_bFileExistsLocal = (FileItem != null) && FileItem.Exists;
                    }

                    ListArray.Add(new CListViewItemFileFromServer(Item));
                }
            }


            return ListArray;
        }

        /// <summary>
        /// Last list built for display. AddMenueEintraege and OnDownloadAll work from this cached
        /// list.
        /// </summary>
        List<CListViewItemFile> m_CurrentArray = new List<CListViewItemFile>();

        protected override IListViewItemSource<CListViewItemFile> BuildList_CanBlock()
        {
            // The assignment caches the freshly built list before it is wrapped as the item
            // source.
            return CreateListViewItemSource(m_CurrentArray = BuildList());
        }

        /// <summary>
        /// Builds the relative path from m_CurSubDir only, without m_StartSubDir, with a separator
        /// call after every segment.
        /// </summary>
        String GetCurSubDir()
        {
            StringBuilder SubDir = new StringBuilder();

            foreach (String S in m_CurSubDir)
            {
                SubDir.Append(S);
                CPathHelper.AnhaengenDirEnde(SubDir);
            }

            return SubDir.ToString();
        }

        String GetLocalDir()
        {
            StringBuilder Dir = new StringBuilder(DocTemplate.GetDocumentFolder().FullName);

            CPathHelper.AnhaengenDirEnde(Dir);
            Dir.Append(GetCurSubDir());
            CPathHelper.AnhaengenDirEnde(Dir);

            return Dir.ToString();
        }

        /// <summary>
        /// Warns when the file is already local, then downloads into the start subdirectories
        /// followed by the current ones.
        /// </summary>
        protected override async void OpenDocumentFile(CListViewItemFile Item)
        {
            CListViewItemFileFromServer ItemFromServer = Item as CListViewItemFileFromServer;

            string Meldung = ItemFromServer.m_Name;

            if (ItemFromServer.m_Item.m_bFileExistsLocal)
                Meldung += "\nexistiert bereits. Erneut Herunterladen?";

            if (await DisplayAlert("Herunterladen", Meldung, "Ja", "Nein"))
            {
                var SubDirArray = new List<String>();
                SubDirArray.AddRange(m_StartSubDir);
                SubDirArray.AddRange(m_CurSubDir);

                // Awaited, so the method returns only after the single download run has been
                // started and finished.
                await new CAktualisierungDirect_Download_DateiContent(this, SubDirArray, ItemFromServer.m_Item).Starten(this, false, false);
            }
        }

        protected override void OpenDocumentFile(MFFSFile FileItem)
        {
        }

        protected override CDocument GetTemplate()
        {
            return null;
        }


        /// <summary>
        /// Start subdirectories are placed first, so every path and label built from this list
        /// begins at m_StartSubDir.
        /// </summary>
        protected override void GetCompleteSubDir(List<string> SubDir)
        {
            SubDir.AddRange(m_StartSubDir);

            base.GetCompleteSubDir(SubDir);
        }

        /// <summary>
        /// Same check as the timer in OnAppearing: it clears the flag and asks about further
        /// downloads. It returns false in every case.
        /// </summary>
        private Boolean PruefeDownloadAbgeschlossen()
        {
            if (m_bDownloadCompleted)
            {
                m_bDownloadCompleted = false;

                AbfrageWeiterHerunterladen();
            }

            return false;
        }

        /// <summary>
        /// Refreshes the directory label as a side effect whenever the subtitle is requested.
        /// </summary>
        public override String GetPageSubTitle()
        {
            UpdateLblCurrentDir();

            return "Dateien am Server";
        }

        public List<String> m_StartSubDir = new List<String>();

        protected override void InitVerfuegbareListenActions()
        {
            m_VerfuegbareListenActions.Add(new CListViewListenModus_Open(this));
        }

        protected override void AddMenueEintrag_Sortieren()
        {
        }

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            // The label is created before the base content. UpdateLblCurrentDir skips the update
            // while it is still null.
            m_LblCurrentDir = CCommon.CreateTextLabel("");
            Parent.Children.Add(m_LblCurrentDir);

            Parent.Children.Add(new BoxView { Color = CColors.m_MFBlau, HeightRequest = 2 });


            base.AddContent(bIsHoriz, Parent);

            UpdateLblCurrentDir();
        }

        /// <summary>
        /// Example: complete subdirectories ["A","B"] give "Server Unterordner: /A/B/", and an
        /// empty list gives "Server Hauptordner".
        /// </summary>
        public void	UpdateLblCurrentDir()
        {
            StringBuilder Text = new StringBuilder("Server ");

            List<String> CurSubDirArray = new List<String>();

            GetCompleteSubDir(CurSubDirArray);

            if (CurSubDirArray.Count > 0)
            {
                Text.Append("Unterordner: /");

                for (int i = 0; i < CurSubDirArray.Count; i++)
                {
                    Text.Append(CurSubDirArray[i]);
                    Text.Append("/");
                }
            }
            else
            {
                Text.Append("Hauptordner");
            }
            if (m_LblCurrentDir != null)
            {
                m_LblCurrentDir.Text = Text.ToString();
            }
        }

        async Task AbfrageWeiterHerunterladen()
        {
            // The search entry is removed while the question is shown. "Ja" restores it and
            // restarts the search if needed; "Nein" closes the page.
            this.m_ListViewCtrl.m_SuchenContainer.RemoveTemporaryEntry();

            if (await this.DisplayAlert("Information", "Weitere Datei herunterladen?", "Ja", "Nein"))
            {
                this.m_ListViewCtrl.m_SuchenContainer.ReAddTemporaryRemovedEntry();
                this.m_ListViewCtrl.m_SuchenContainer.StarteSucheBeiBedarf();
            }
            else
            {
                CloseNow();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs once, 500 ms after the page appears, because the callback returns false.
            Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
            {
                if (m_bDownloadCompleted)
                {
                    m_bDownloadCompleted = false;
                    // Not awaited; the timer callback returns at once while the question is still
                    // open.
                    AbfrageWeiterHerunterladen();
                }

                return false;
            });
         }

        protected override void AddMenueEintraege()
        {
            // The button is offered when there is more than one entry, or when the only entry is a
            // directory. A single file can be downloaded by tapping it instead.
            if (((m_CurrentArray.Count > 1)) ||
                ((m_CurrentArray.Count == 1) && m_CurrentArray[0].m_IsDirectory))
                AddMenuButton("alle herunterladen", OnDownloadAll, false);
        }

        /// <summary>
        /// Starts the batch when anything is missing. Otherwise it says either that there are no
        /// files at all or that all of them exist. Example: 3 local files and none missing give "Es
        /// wurden bereits alle 3 Dateien heruntergeladen."
        /// </summary>
        internal void OnDownloadAll()
        {
            var DownloadArray = new List<XmlElement_Dateiliste_Item>();
            var SubDirArray = new List<List<string>>();

            int CountExist = 0;

            AddFilesForDownload(DownloadArray, SubDirArray, ref CountExist);

            var DownloadAll = new CAktualisierungDirect_Download_DateiContent_DownloadAll(this, DownloadArray, SubDirArray, CountExist);

            if (DownloadArray.Count > 0)
            {
                DownloadAll.Starten(this, false, false);
                return;
            }

            if (CountExist == 0)
            {
                DisplayAlert("Information", "Es gibt keine Dateien zum herunterladen.", "OK");
                return;
            }

            DisplayAlert("Information", String.Format("Es wurden bereits alle {0} Dateien heruntergeladen.", CountExist), "OK");
        }

        void AddFilesForDownload(List<XmlElement_Dateiliste_Item> DownloadArray, List<List<String>> SubDirArray, ref int CountExist)
        {
            AddFilesForDownload(m_CurrentArray, DownloadArray, SubDirArray, ref CountExist);
        }

        void AddFilesForDownload(List<CListViewItemFile> CurrentArray, List<XmlElement_Dateiliste_Item> DownloadArray, List<List<String>> SubDirArray, ref int CountExist)
        {
            // Each item is cast to CListViewItemFileFromServer, the only type BuildList creates.
            foreach (CListViewItemFileFromServer Item in CurrentArray)
            {
                if (Item.m_IsDirectory)
                {
                    // The directory name is pushed onto m_CurSubDir so BuildList produces that
                    // directory's list and sets its local flags. It is removed afterwards, which
                    // restores the current position.
                    this.m_CurSubDir.Add(Item.m_Name);

                    AddFilesForDownload(BuildList(), DownloadArray, SubDirArray, ref CountExist);

                    this.m_CurSubDir.RemoveAt(this.m_CurSubDir.Count - 1);
                }
                else if (!Item.m_Item.m_bFileExistsLocal)
                {
                    // A copy of m_CurSubDir is needed because the list keeps changing during
                    // recursion. It keeps SubDirArray[i] paired with DownloadArray[i].
                    var SubDir = new List<String>();
                    SubDir.AddRange(this.m_CurSubDir);
                    SubDirArray.Add(SubDir);
                    DownloadArray.Add(Item.m_Item);
                }
                else
                    CountExist++;
            }
        }
    }
}
