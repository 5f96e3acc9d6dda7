using System.Collections.Generic;
using System.IO;
using ObbeNex.AssistentBase;
using ObbeNex.Base;
using ObbeNex.DocView;
using ObbeNex.XMLHelper;
using PlattformSpecific;
using WebServerBase.Datenaktualisierung;
using Xamarin.Forms;

namespace PelbeRen.Prospekte.DocView
{
    /// <summary>
    /// A brochure: a PDF file in the folder "Prospekte" (with sub-folders as on the server).
    /// </summary>
    public class CProspektDoc : CDocument
    {
        public override CView CreateView() { return new CProspektView(this); }
        public override string GetProjektFilesBasePath() { return "Prospekte"; }
        public override string GetProjektFilesExtension() { return "pdf"; }
        public override string GetProjektTitle() { return "Prospekte"; }
        protected override CAssistentMainPage_NewDocument CreateNewDocumentAssistent() { return null; }
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version) { }

        public override bool HabeZugangsrecht()
        {
            return WebServerBase.Zugriffsrechte.CZugangsrecht.Current.ZugangsInformation_ProspektBrowser.m_MainZugang;
        }

        public static CDatenaktualisierungNetworkProperty GetNetwork() { return CDatenaktualisierungNetworkConfig.Current.m_Prospekte; }
    }

    /// <summary>Shows the pages of a brochure, one below the other.</summary>
    public class CProspektView : CView
    {
        readonly List<byte[]> m_Seiten = new List<byte[]>();

        public CProspektView(CProspektDoc _Doc) : base(_Doc)
        {
        }

        public override string GetPageSubTitle()
        {
            return Path.GetFileNameWithoutExtension(FileNameToOpen ?? "");
        }

        /// <summary>The PDF is rendered page by page (not read as XML like other documents).</summary>
        protected override void LadeDaten_CanBlock()
        {
            // Loaded again each time the view is shown: the pages are read anew, not added twice.
            m_Seiten.Clear();
            List<byte[]> Seiten = CPlattformSpecific.Current.m_PDF.GetSeitenAlsBilder(m_Doc.GetFile(FileNameToOpen).FullName);
            if (Seiten == null)
            {
                m_OpenSuccessResult = CSuccessResult.Fehler("Der Prospekt kann nicht geöffnet werden: " + FileNameToOpen);
                return;
            }
            m_Seiten.AddRange(Seiten);
        }

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            var Stk = new StackLayout();
            foreach (byte[] Seite in m_Seiten)
                Stk.Children.Add(new Image { Aspect = Aspect.AspectFit, Source = ImageSource.FromStream(() => new MemoryStream(Seite)) });
            Parent.Children.Add(new ScrollView { Content = Stk, VerticalOptions = LayoutOptions.FillAndExpand });
        }
    }
}
