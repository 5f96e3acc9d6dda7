/*
 * Helpers that show files and addresses outside a list. ShowPDF pushes a page that asks the
 * platform's PDF renderer for the file's pages as image bytes in LadeDaten_CanBlock, then stacks
 * them in a scroll view in AddContent, or shows an error text when the renderer returns null.
 * PageGrafikFromFile shows one picture over the page, and the e-mail row opens a mailto link. The
 * file list modes hand a tapped file to CPlattformSpecific.DateiUebergeben with their kind,
 * sharing or opening externally, and show an alert when that fails.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ObbeNex.Base;
using ObbeNex.Pages;
using PlattformSpecific;
using Xamarin.Forms;

namespace ObbeNex.PDF
{
    /// <summary>Opens a PDF file on a page that shows its pages as images (the platform's PDF renderer, CPlattformSpecific.m_PDF).</summary>
    public static class CPDFViewerHelper
    {
        public static Task ShowPDF(PageBaseWithProgress Parent, string FullFilename, string Title)
        {
            return Parent.StartNewPage(new PagePDFSeiten(FullFilename, Title), true);
        }

        class PagePDFSeiten : PageBaseWithProgress
        {
            readonly string m_Filename, m_Titel;
            /// <summary>
            /// Filled by LadeDaten_CanBlock; it stays empty when the renderer fails, so AddContent
            /// then shows only m_Fehler.
            /// </summary>
            readonly List<byte[]> m_Seiten = new List<byte[]>();
            string m_Fehler;

            public PagePDFSeiten(string _Filename, string _Titel)
            {
                m_Filename = _Filename;
                m_Titel = _Titel;
            }

            public override string GetPageTitle()
            {
                return m_Titel;
            }

            protected override void LadeDaten_CanBlock()
            {
                List<byte[]> Seiten = CPlattformSpecific.Current.m_PDF.GetSeitenAlsBilder(m_Filename);
                // A null from the renderer means the file could not be read. The message names
                // only the file, e.g. "/x/y/plan.pdf" gives "plan.pdf".
                if (Seiten == null)
                {
                    m_Fehler = "Die Datei kann nicht geöffnet werden: " + Path.GetFileName(m_Filename);
                    return;
                }
                m_Seiten.AddRange(Seiten);
            }

            protected override void AddContent(bool bIsHoriz, StackLayout Parent)
            {
                var Stk = new StackLayout();
                if (m_Fehler != null)
                    Stk.Children.Add(CCommon.CreateTextLabel(m_Fehler));
                foreach (byte[] Seite in m_Seiten)
                    Stk.Children.Add(new Image { Aspect = Aspect.AspectFit, Source = ImageSource.FromStream(() => new MemoryStream(Seite)) });
                // FillAndExpand gives the scroll view the page's remaining height, so long
                // documents scroll inside it.
                Parent.Children.Add(new ScrollView { Content = Stk, VerticalOptions = LayoutOptions.FillAndExpand });
            }
        }
    }
}

namespace ObbeNex.Pages
{
    /// <summary>Shows a picture file over the whole page.</summary>
    public class PageGrafikFromFile : PageBaseWithProgress
    {
        readonly string m_Filename;

        public PageGrafikFromFile(string _Filename)
        {
            Title = "Grafik";
            m_Filename = _Filename;
        }

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            Parent.Children.Add(new Image { Source = ImageSource.FromFile(m_Filename), Aspect = Aspect.AspectFit, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand });
        }
    }
}

namespace ObbeNex.DocView
{
    /// <summary>A row showing an e-mail address; a tap opens a new mail to it in the device's mail app.</summary>
    public class CFrameContent_ActionListItem_EMail : CFrameContent_ActionListItem
    {
        /// <summary>
        /// A null address becomes empty, and blanks around it are trimmed before "mailto:" is put
        /// in front.
        /// </summary>
        public CFrameContent_ActionListItem_EMail(string _Title, string _Adresse)
            : base(_Title, _Adresse, () => Device.OpenUri(new System.Uri("mailto:" + (_Adresse ?? "").Trim())))
        {
        }
    }
}

namespace ObbeNex.Base
{
    /// <summary>A tap hands the file to another app (CPlattformSpecific.DateiUebergeben); a failure is shown.</summary>
    public abstract class CListViewListenModus_DateiUebergabe : CListViewListenModus
    {
        readonly PageDateiListeBase m_Page;
        readonly T_DateiUebergabe m_Art;

        protected CListViewListenModus_DateiUebergabe(PageDateiListeBase _Page, string _Name, T_DateiUebergabe _Art) : base(_Name)
        {
            m_Page = _Page;
            m_Art = _Art;
        }

        public override async void Execute(CListViewItemFile Item)
        {
            // A row without a file, or whose file no longer exists, is ignored without a message;
            // only a failed handover is reported.
            if (Item.m_IFile == null || !Item.m_IFile.Exists)
                return;
            // The alert's title is the mode's name, e.g. "Teilen", and its text is the error the
            // platform gives back.
            if (!CPlattformSpecific.DateiUebergeben(m_Art, Item.m_IFile.FullName, out string Fehler))
                await m_Page.DisplayAlert(m_Name, Fehler, "OK");
        }
    }

    /// <summary>A tap shares the file: the device offers the apps that take it.</summary>
    public class CListViewListenModus_Teilen : CListViewListenModus_DateiUebergabe
    {
        public CListViewListenModus_Teilen(PageDateiListeBase _Page) : base(_Page, "Teilen", T_DateiUebergabe.Teilen)
        {
        }
    }

    /// <summary>A tap opens the file with the app the device has for its type.</summary>
    public class CListViewListenModus_ExternOeffnen : CListViewListenModus_DateiUebergabe
    {
        public CListViewListenModus_ExternOeffnen(PageDateiListeBase _Page) : base(_Page, "Extern öffnen", T_DateiUebergabe.ExternOeffnen)
        {
        }
    }
}
