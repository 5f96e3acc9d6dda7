using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.DocView;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace ObbeNex.Base
{
    /// <summary>The items a file list shows.</summary>
    public interface IListViewItemSource<T>
    {
        IList<T> GetGesamtArray();
    }

    public class CListViewItemSource<T> : IListViewItemSource<T>
    {
        readonly IList<T> m_List;

        public CListViewItemSource(IList<T> _List)
        {
            m_List = _List ?? new List<T>();
        }

        public IList<T> GetGesamtArray()
        {
            return m_List;
        }
    }

    /// <summary>
    /// A file or folder of a file list: its name, and for files the size and date (m_FileInfoText).
    /// Subclasses for items without a local file override the Get* methods.
    /// </summary>
    public class CListViewItemFile
    {
        public MFFSFile m_IFile;
        public MFFSDirectory m_IDirectory;

        public CListViewItemFile(MFFSFile _File, MFFSDirectory _Directory = null)
        {
            m_IFile = _File;
            m_IDirectory = _Directory;
        }

        /// <summary>An entry that gets its file later (or has none, e.g. an order only known from the planner).</summary>
        public CListViewItemFile()
        {
        }

        /// <summary>The file of the entry (the same as m_IFile).</summary>
        public MFFSFile m_File { get => m_IFile; set => m_IFile = value; }

        public virtual string GetName() { return GetFileName(); }
        /// <summary>The text a row shows for the entry.</summary>
        public virtual string GetDisplayName() { return GetName(); }
        public string m_DisplayName => GetDisplayName();
        /// <summary>True when the info text is only a short note (rows may show it smaller).</summary>
        public virtual bool IsShortInfoText() { return false; }
        /// <summary>Whether the entry fits the search text; by default its name contains it.</summary>
        public virtual bool Match(string Suchbegriff) { return string.IsNullOrEmpty(Suchbegriff) || CCommon.Contains(GetName(), Suchbegriff); }
        /// <summary>The time the entry was last written; null when there is no local file.</summary>
        protected virtual DateTime? GetLastWriteTime() { return m_IDirectory != null ? m_IDirectory.LastWriteTime : m_IFile?.LastWriteTime; }
        public virtual string GetLastWriteTimeToDisplayString() { return GetLastWriteTime()?.ToString("dd.MM.yyyy HH:mm") ?? ""; }
        /// <summary>The folder or file symbol of the row.</summary>
        public ImageSource m_DirFileImage => ImageSource.FromFile(IsDirectory() ? "folder.png" : "file.png");

        protected virtual bool IsDirectory() { return m_IDirectory != null; }
        protected virtual long GetFileLength() { return m_IFile != null && m_IFile.Exists ? m_IFile.Length : 0; }
        protected virtual string GetFileName() { return m_IDirectory != null ? m_IDirectory.Name : m_IFile?.Name ?? ""; }
        protected virtual bool GetIsVisibleFileDate() { return true; }
        protected virtual DateTime GetFileLastWriteTime() { return m_IDirectory != null ? m_IDirectory.LastWriteTime : m_IFile?.LastWriteTime ?? DateTime.MinValue; }

        public bool m_IsDirectory => IsDirectory();
        public string m_Name => GetFileName();
        public long m_Length => GetFileLength();
        public DateTime m_LastWriteTime => GetFileLastWriteTime();

        public virtual string GetFileInfoAsText()
        {
            if (IsDirectory())
                return "Ordner";
            string Text = CFileHelper.GetFileSizeText(GetFileLength());
            if (GetIsVisibleFileDate())
                Text += "   " + GetLastWriteTimeToDisplayString();
            return Text;
        }

        public string m_FileInfoText => GetFileInfoAsText();

        /// <summary>Renames the file in its folder (the extension stays as given in NewName).</summary>
        public virtual void Rename(string NewName)
        {
            if (m_IFile == null)
                return;
            MFFSFile Neu = m_IFile.Directory.CreateFile(NewName);
            m_IFile.MoveTo(Neu.FullName);
            m_IFile = Neu;
        }

        /// <summary>Deletes the file (or the folder with its content) without asking.</summary>
        public virtual void DeleteOhneAbfrage()
        {
            if (m_IDirectory != null)
                System.IO.Directory.Delete(m_IDirectory.FullName, true);
            else
                m_IFile?.DeleteIfExists();
        }
    }

    /// <summary>What a tap on a list entry does (open, delete, ...).</summary>
    public abstract class CListViewListenModus
    {
        public string m_Name;

        protected CListViewListenModus(string _Name)
        {
            m_Name = _Name;
        }

        public abstract void Execute(CListViewItemFile Item);
    }

    /// <summary>A tap opens the entry: a folder is entered, a file opened.</summary>
    public class CListViewListenModus_Open : CListViewListenModus
    {
        readonly PageDateiListeBase m_Page;

        public CListViewListenModus_Open(PageDateiListeBase _Page) : base("Öffnen")
        {
            m_Page = _Page;
        }

        public override void Execute(CListViewItemFile Item)
        {
            m_Page.OpenItem(Item);
        }
    }
}

namespace ObbeNex.Pages
{
    /// <summary>The list control of a file list page: search field, info line and the entries.</summary>
    public class CListViewCtrlDateiListe
    {
        public CSuchenContainer m_SuchenContainer;
        public ListView m_ListView;
        public Label m_LblInfo = CCommon.CreateTextLabel("");

        public System.Collections.IEnumerable ItemsSource => m_ListView?.ItemsSource;

        public void ScrollTo(object Item, ScrollToPosition Position, bool bAnimated)
        {
            m_ListView?.ScrollTo(Item, Position, bAnimated);
        }
    }

    /// <summary>
    /// A page listing files and folders (BuildList), searchable by name and sortable by name or
    /// date. A tap on a folder enters it (back leaves it again), a tap on a file runs the current
    /// list mode (by default: open it with OpenDocumentFile).
    /// </summary>
    public abstract class PageDateiListeBase : PageBaseWithProgress
    {
        protected List<string> m_CurSubDir = new List<string>();
        protected string m_CurrentSortierSpalte = "Name";
        protected bool m_CurrentSortierRichtungAufsteigend = true;
        protected CListViewCtrlDateiListe m_ListViewCtrl;
        protected List<CListViewListenModus> m_VerfuegbareListenActions = new List<CListViewListenModus>();
        protected CListViewListenModus m_CurListenAction;
        List<CListViewItemFile> m_Items = new List<CListViewItemFile>();

        protected abstract void OpenDocumentFile(MFFSFile FileItem);
        protected abstract CDocument GetTemplate();

        /// <summary>The entries: the sub-folders and the files of the template's type in the folder shown.</summary>
        protected virtual List<CListViewItemFile> BuildList()
        {
            MFFSDirectory Dir = GetTemplate().GetDocumentFolder();
            foreach (string Sub in m_CurSubDir)
                Dir = Dir.CreateSubdirectory(Sub);
            string Ext = "." + GetTemplate().GetProjektFilesExtension();
            var Liste = new List<CListViewItemFile>();
            foreach (MFFSDirectory Sub in Dir.GetDirectories(null))
                Liste.Add(new CListViewItemFile(null, Sub));
            foreach (MFFSFile File in Dir.Files)
                if (File.Name.EndsWith(Ext, StringComparison.OrdinalIgnoreCase))
                    Liste.Add(CreateFileItem(File));
            return Liste;
        }

        /// <summary>The list entry for a file.</summary>
        protected virtual CListViewItemFile CreateFileItem(MFFSFile file)
        {
            return new CListViewItemFile(file);
        }

        /// <summary>The list control with its search box; null shows the search box always.</summary>
        protected virtual PageBaseWithListView_MFListViewMitSucheCtrl<CListViewItemFile> CreateListView()
        {
            return null;
        }

        /// <summary>The text shown for an entry's name (through CreateListItemNameValueConverter).</summary>
        protected virtual string GetSimpleItemText(string Text)
        {
            return Text;
        }

        /// <summary>Converts the bound name to the row text; null binds the name as it is.</summary>
        protected virtual IValueConverter CreateListItemNameValueConverter()
        {
            return new CNameConverter(this);
        }

        class CNameConverter : IValueConverter
        {
            readonly PageDateiListeBase m_Page;
            public CNameConverter(PageDateiListeBase _Page) { m_Page = _Page; }
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) { return m_Page.GetSimpleItemText(value as string ?? ""); }
            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) { return value; }
        }

        /// <summary>Sorts the entries by the current column and direction, folders first.</summary>
        public virtual void AnwendenSortierung(List<CListViewItemFile> Array, System.Threading.CancellationToken cancelToken)
        {
            Func<CListViewItemFile, IComparable> Key = m_CurrentSortierSpalte == "Datum" ? (i => i.m_LastWriteTime) : (Func<CListViewItemFile, IComparable>)(i => i.m_Name.ToLowerInvariant());
            IEnumerable<CListViewItemFile> Sortiert = m_CurrentSortierRichtungAufsteigend ? Array.OrderBy(Key) : Array.OrderByDescending(Key);
            List<CListViewItemFile> Ergebnis = Sortiert.OrderBy(i => i.m_IsDirectory ? 0 : 1).ToList();
            Array.Clear();
            Array.AddRange(Ergebnis);
        }

        /// <summary>A row label bound to the entry's property BindingPath.</summary>
        protected Label CreateMainItemLabel(string BindingPath)
        {
            Label lbl = MFViewCell.CreateTransparentLabel("");
            lbl.SetBinding(Label.TextProperty, BindingPath);
            return lbl;
        }

        /// <summary>The folder/file symbol of a row, bound to the entry's m_DirFileImage.</summary>
        public static Image CreateDirFileImageMitBindings()
        {
            var Img = new Image { WidthRequest = 32, HeightRequest = 32, VerticalOptions = LayoutOptions.Center };
            Img.SetBinding(Image.SourceProperty, nameof(CListViewItemFile.m_DirFileImage));
            return Img;
        }

        /// <summary>The row of an entry: its name and its info text.</summary>
        protected virtual View CreateMainItemView()
        {
            Label Name = MFViewCell.CreateTransparentLabel("");
            IValueConverter Conv = CreateListItemNameValueConverter();
            Name.SetBinding(Label.TextProperty, new Binding(nameof(CListViewItemFile.m_Name), converter: Conv));
            InitItemLabel(Name);
            Label Info = MFViewCell.CreateTransparentLabel("");
            Info.FontSize = CCommon.DefaultCtrlFontSize * 0.7;
            Info.SetBinding(Label.TextProperty, nameof(CListViewItemFile.m_FileInfoText));
            return new StackLayout { Spacing = 0, Padding = new Thickness(4, 2), Children = { Name, Info } };
        }

        /// <summary>Pages that keep their list control (and do not build it again) get the newly loaded entries shown.</summary>
        protected override void AfterLoadData_UITask()
        {
            base.AfterLoadData_UITask();
            StarteSuche();
        }

        /// <summary>Shows the list controls anew after the data was loaded on the calling thread.</summary>
        protected void ShowCtrls()
        {
            UpdateUI();
            UpdateShortcutMenu();
        }

        /// <summary>Reads the list anew and shows it (e.g. after a file was renamed or deleted).</summary>
        public Task ReloadList()
        {
            return Reload();
        }

        protected virtual bool IstDefaultSortierRichtungAufsteigend(string Spalte)
        {
            return Spalte != "Datum";
        }

        protected virtual IListViewItemSource<CListViewItemFile> BuildList_CanBlock()
        {
            return CreateListViewItemSource(BuildList());
        }

        protected IListViewItemSource<CListViewItemFile> CreateListViewItemSource(List<CListViewItemFile> List)
        {
            return new CListViewItemSource<CListViewItemFile>(List);
        }

        protected virtual void InitVerfuegbareListenActions()
        {
            m_VerfuegbareListenActions.Add(new CListViewListenModus_Open(this));
        }

        protected virtual string GetTextEmptyList()
        {
            return "Keine Dateien vorhanden.";
        }

        /// <summary>Binds extra label properties of the entry type (colour, font).</summary>
        protected virtual void InitItemLabel(Label lbl)
        {
        }

        /// <summary>The folder path below the list's base folder.</summary>
        protected virtual void GetCompleteSubDir(List<string> SubDir)
        {
            SubDir.AddRange(m_CurSubDir);
        }

        public string GetPageSubTitleWithDirectory(string Title)
        {
            var SubDir = new List<string>();
            GetCompleteSubDir(SubDir);
            return SubDir.Count == 0 ? Title : Title + " /" + string.Join("/", SubDir);
        }

        protected virtual void OpenDocumentFile(CListViewItemFile Item)
        {
            // A photo documentation that comes back among a target's files (*.AlmeNo) opens in its own view.
            if (Item.m_IFile != null && Item.m_IFile.Name.EndsWith(".AlmeNo", StringComparison.OrdinalIgnoreCase))
                _ = new ObbeNex.AlmeNo.CMFDokuDoc().OpenDocument(this, Item.m_IFile);
            else
                OpenDocumentFile(Item.m_IFile);
        }

        /// <summary>A folder is entered; a file is opened.</summary>
        public void OpenItem(CListViewItemFile Item)
        {
            if (Item.m_IsDirectory)
            {
                m_CurSubDir.Add(Item.m_Name);
                _ = Reload();
                return;
            }
            OpenDocumentFile(Item);
        }

        protected override void LadeDaten_CanBlock()
        {
            base.LadeDaten_CanBlock();
            if (m_VerfuegbareListenActions.Count == 0)
                InitVerfuegbareListenActions();
            m_CurListenAction = m_CurListenAction ?? m_VerfuegbareListenActions.FirstOrDefault();
            m_Items = new List<CListViewItemFile>(BuildList_CanBlock().GetGesamtArray());
        }

        List<CListViewItemFile> GetSortierteGefilterteListe()
        {
            // A hidden search box (e.g. in the calendar mode) filters nothing.
            string Suchbegriff = m_ListViewCtrl != null && m_ListViewCtrl.m_SuchenContainer.IsVisible ? m_ListViewCtrl.m_SuchenContainer.GetSuchbegriff() : "";
            List<CListViewItemFile> Liste = m_Items.Where(i => string.IsNullOrEmpty(Suchbegriff) || i.Match(Suchbegriff)).ToList();
            AnwendenSortierung(Liste, System.Threading.CancellationToken.None);
            return Liste;
        }

        void StarteSuche()
        {
            if (m_ListViewCtrl == null)
                return;
            // A list control may ask for the search box only from a number of entries on (or not at
            // all, e.g. in a mode switched to meanwhile): decided anew for the entries loaded.
            var Ctrl = CreateListView();
            if (Ctrl != null)
                m_ListViewCtrl.m_SuchenContainer.IsVisible = Ctrl.m_bBenoetigeSuchenContainer && m_Items.Count >= Ctrl.m_MinAnzahlElementeFuerSuche;
            List<CListViewItemFile> Liste = GetSortierteGefilterteListe();
            m_ListViewCtrl.m_ListView.ItemsSource = Liste;
            m_ListViewCtrl.m_LblInfo.Text = GetTextEmptyList();
            m_ListViewCtrl.m_LblInfo.IsVisible = Liste.Count == 0;
        }

        DataTemplate CreateDataTemplate()
        {
            return new DataTemplate(() => new MFViewCell(CreateMainItemView()));
        }

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            m_ListViewCtrl = new CListViewCtrlDateiListe();
            m_ListViewCtrl.m_SuchenContainer = new CSuchenContainer(StarteSuche);
            m_ListViewCtrl.m_ListView = new ListView { HasUnevenRows = true, VerticalOptions = LayoutOptions.FillAndExpand, ItemTemplate = CreateDataTemplate() };
            m_ListViewCtrl.m_ListView.ItemTapped += (s, e) =>
            {
                m_ListViewCtrl.m_ListView.SelectedItem = null;
                if (e.Item is CListViewItemFile Item)
                {
                    if (Item.m_IsDirectory)
                        OpenItem(Item);
                    else
                        m_CurListenAction?.Execute(Item);
                }
            };
            Parent.Children.Add(m_ListViewCtrl.m_SuchenContainer.GetMainView());
            Parent.Children.Add(m_ListViewCtrl.m_LblInfo);
            Parent.Children.Add(m_ListViewCtrl.m_ListView);
            StarteSuche();
        }

        /// <summary>Sorting by name or date; choosing the current column again turns the order.</summary>
        protected virtual void AddMenueEintrag_Sortieren()
        {
            foreach (string Spalte in new[] { "Name", "Datum" })
            {
                AddMenuButtonCheck("Sortieren nach " + Spalte, () =>
                {
                    m_CurrentSortierRichtungAufsteigend = m_CurrentSortierSpalte == Spalte ? !m_CurrentSortierRichtungAufsteigend : IstDefaultSortierRichtungAufsteigend(Spalte);
                    m_CurrentSortierSpalte = Spalte;
                    StarteSuche();
                }, m_CurrentSortierSpalte == Spalte);
            }
        }

        protected override void AddMenueEintraege()
        {
            base.AddMenueEintraege();
            AddMenueEintrag_Sortieren();
            if (m_VerfuegbareListenActions.Count > 1)
                foreach (CListViewListenModus Modus in m_VerfuegbareListenActions)
                    AddMenuButtonCheck(Modus.m_Name, () => m_CurListenAction = Modus, Modus == m_CurListenAction);
        }

        /// <summary>Inside a folder, back goes up one folder instead of closing the page.</summary>
        protected override bool OnBackButtonPressed()
        {
            if (m_CurSubDir.Count > 0)
            {
                m_CurSubDir.RemoveAt(m_CurSubDir.Count - 1);
                _ = Reload();
                return true;
            }
            return base.OnBackButtonPressed();
        }
    }

    /// <summary>
    /// The files of a document type in its document folder (with sub-folders): a tap opens the
    /// file in the document's view.
    /// </summary>
    public abstract class PageProjektDateiListe<T_DocClass> : PageDateiListeBase where T_DocClass : CDocument, new()
    {
        readonly T_DocClass m_Template = new T_DocClass();

        protected override CDocument GetTemplate()
        {
            return m_Template;
        }

        protected virtual T_DocClass CreateDocument()
        {
            return new T_DocClass();
        }

        /// <summary>The folder currently shown.</summary>
        protected virtual MFFSDirectory GetFolder()
        {
            MFFSDirectory Dir = GetTemplate().GetDocumentFolder();
            foreach (string Sub in m_CurSubDir)
                Dir = Dir.CreateSubdirectory(Sub);
            return Dir;
        }

        protected override List<CListViewItemFile> BuildList()
        {
            MFFSDirectory Dir = GetFolder();
            string Ext = "." + GetTemplate().GetProjektFilesExtension();
            var Liste = new List<CListViewItemFile>();
            foreach (MFFSDirectory Sub in Dir.GetDirectories(null))
                Liste.Add(new CListViewItemFile(null, Sub));
            foreach (MFFSFile File in Dir.Files)
                if (File.Name.EndsWith(Ext, StringComparison.OrdinalIgnoreCase) || File.Name.EndsWith(".AlmeNo", StringComparison.OrdinalIgnoreCase))
                    Liste.Add(CreateFileItem(File));
            return Liste;
        }

        protected override async void OpenDocumentFile(MFFSFile FileItem)
        {
            T_DocClass Doc = new T_DocClass();
            var SubDir = new List<string>();
            GetCompleteSubDir(SubDir);
            if (SubDir.Count == 0)
            {
                await Doc.OpenDocument(this, FileItem);
                return;
            }
            // A file in a sub-folder is opened by its path below the document folder.
            CView View = Doc.CreateView();
            if (View == null)
                return;
            View.FileNameToOpen = FileItem.FullName;
            await StartNewPage(View, true);
        }
    }
}

namespace ObbeNex.Pages
{
    /// <summary>
    /// The settings of a file list's list control: whether it has a search box at all and from how
    /// many entries on it is shown.
    /// </summary>
    public class PageBaseWithListView_MFListViewMitSucheCtrl<T>
    {
        public readonly PageBaseWithProgress m_Parent;
        public bool m_bBenoetigeSuchenContainer = true;
        public int m_MinAnzahlElementeFuerSuche;

        public PageBaseWithListView_MFListViewMitSucheCtrl(PageBaseWithProgress _Parent)
        {
            m_Parent = _Parent;
        }
    }
}
