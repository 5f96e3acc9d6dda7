using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObbeNex.AcrIOReplacement;
using ObbeNex.AssistentBase;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.DocView;
using ObbeNex.Pages;
using ObbeNex.XMLHelper;
using WebServerBase.Datenaktualisierung;
using Xamarin.Forms;

namespace PelbeRen.DocView
{
    /// <summary>
    /// One record of a master data file as the list shows it: its text, a search match and the
    /// details a tap shows.
    /// </summary>
    public class CStammdatenEintrag : CSimpleListEntry, IMatchSuchbegriff
    {
        public string m_Text;
        public string m_Suchtext;
        public string m_Details;

        protected override string GetText()
        {
            return m_Text;
        }

        public bool Match(string Suchbegriff)
        {
            return string.IsNullOrEmpty(Suchbegriff) || CCommon.Contains(m_Suchtext ?? m_Text, Suchbegriff);
        }
    }

    /// <summary>
    /// A master data document (customers, cost items, material): the files the update fetched
    /// ("XamFileList{Typ}"/"XamFile{Typ}") into the document folder. With one file that file
    /// is the default; with several the user picks one from the file list.
    /// </summary>
    public abstract class CStammdatenDocumentBase : CDocument
    {
        /// <summary>The name part of the server commands, e.g. "Kunden".</summary>
        public abstract string GetServerTyp();
        public abstract CDatenaktualisierungNetworkProperty GetNetwork();
        public abstract CDatenstandInfo GetDatenstandInfo();
        public abstract Page CreatePageDateiliste();
        public abstract List<CStammdatenEintrag> GetEintraege();

        public override CView CreateView()
        {
            return new CStammdatenView(this);
        }

        protected override CAssistentMainPage_NewDocument CreateNewDocumentAssistent()
        {
            return null;
        }

        public List<MFFSFile> GetDateien()
        {
            string Ext = "." + GetProjektFilesExtension();
            return GetDocumentFolder().Files.Where(f => f.Name.EndsWith(Ext, System.StringComparison.OrdinalIgnoreCase)).ToList();
        }

        /// <summary>The only file of the folder, or null when there is none or several.</summary>
        public MFFSFile GetDefaultFile()
        {
            List<MFFSFile> Dateien = GetDateien();
            return Dateien.Count == 1 ? Dateien[0] : null;
        }

        public Task<CSuccessResult> OpenDefaultFileNow()
        {
            return Task.Run(() =>
            {
                MFFSFile File = GetDefaultFile();
                if (File == null)
                    return CSuccessResult.Fehler(GetDateien().Count == 0 ? "Bisher noch keine " + GetProjektTitle() + "-Daten heruntergeladen." : "Mehrere " + GetProjektTitle() + "-Dateien vorhanden.");
                return OnOpenDocumentNow(File.Name);
            });
        }
    }

    /// <summary>
    /// The master data document with its data part.
    /// </summary>
    public abstract class CStammdatenDocument<TDaten> : CStammdatenDocumentBase where TDaten : XmlElementComplexData, new()
    {
        public TDaten m_Daten = new TDaten();

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_Daten);
        }
    }

    /// <summary>
    /// The records of one master data file, searchable; a tap shows a record's details
    /// (PageShowLangtext).
    /// </summary>
    public class CStammdatenView : CView_TabBase
    {
        readonly CStammdatenDocumentBase m_StammdatenDoc;
        public string m_strSuchbegriffOnStart;

        class CTabEintraege : CTabHeaderCtrlItem_ListViewMitSuche<CStammdatenEintrag>
        {
            readonly CStammdatenView m_View;
            List<CStammdatenEintrag> m_Eintraege;

            public CTabEintraege(CStammdatenView _View) : base(_View.m_StammdatenDoc.GetProjektTitle())
            {
                m_View = _View;
                if (!string.IsNullOrEmpty(_View.m_strSuchbegriffOnStart))
                    m_SuchenContainer.SetSuchbegriff(_View.m_strSuchbegriffOnStart);
                m_ListView.ItemTapped += (s, e) =>
                {
                    if (e.Item is CStammdatenEintrag Eintrag)
                        PelbeRen.Pages.PageShowLangtext.Show(m_View, Eintrag.m_Text, new XmlElementDataValueString("", Eintrag.m_Details));
                };
            }

            protected override DataTemplate CreateDataTemplate() { return CSimpleListEntry.CreateDataTemplate(); }

            protected override CSuccessResult HabeDatenGeladen() { return m_View.m_OpenSuccessResult; }

            protected override IList<CStammdatenEintrag> GetBaseDataArray()
            {
                return m_Eintraege = m_Eintraege ?? m_View.m_StammdatenDoc.GetEintraege();
            }
        }

        public CStammdatenView(CStammdatenDocumentBase _Doc) : base(_Doc)
        {
            m_StammdatenDoc = _Doc;
        }

        protected override CTabHeaderCtrlItem AddTabs(List<CTabHeaderCtrlItem> Array)
        {
            var Tab = new CTabEintraege(this);
            Array.Add(Tab);
            return Tab;
        }

        protected override CDatenstandInfo GetDatenstandInfo()
        {
            return m_StammdatenDoc.GetDatenstandInfo();
        }
    }
}
