/*
 * Lists the older work diaries of one order and opens a chosen one. BuildList takes the base file
 * list, keeps only files named after the order's diary base name plus '_' and 18 digits, then
 * switches every item to names with the time if any two display names clash. CreateFileItem reads
 * the ".sync" and ".mail" side-file times into each item; these drive its colour and icon. Opening
 * a file hands it to CBautagebuchDoc and then removes this page from navigation.
 */
using System;
using System.Collections.Generic;
using ObbeNex.Base;
using ObbeNex.DocView;
using ObbeNex.Pages;
using LibAuftrag.DocView;
using ObbeNex.AcrIOReplacement;

using Xamarin.Forms;
namespace LibAuftrag.Pages
{
    class PageBautagebuecher : PageDateiListeBase
    {
        CMFAuftragDoc m_MFAuftrag;
        CBautagebuchDoc DocTemplate;

        public PageBautagebuecher(CMFAuftragDoc _Doc) 
        {
            m_MFAuftrag = _Doc;
            DocTemplate = new LibAuftrag.DocView.CBautagebuchDoc(_Doc); 
        }

        public override string GetPageSubTitle()
        {
            return "alte Arbeitsdokumentationen";
        }


		protected override CDocument GetTemplate()
		{
			return DocTemplate;
		}

        /// <summary>
        /// Missing or deleted files are ignored; the page only closes itself after a diary was
        /// opened.
        /// </summary>
        protected override void OpenDocumentFile( MFFSFile FileItem )
        {
            if ((FileItem != null) && ( FileItem.Exists ))
            {
                CBautagebuchDoc.OpenBautagebuch( this, m_MFAuftrag, FileItem);
                Navigation.RemovePage(this);
            }
        }

        /// <summary>
        /// Checks that the name, without extension, is the order's base name (ignoring case)
        /// followed by exactly '_' and 18 digits. For base name "Haus", "Haus_" plus 18 digits
        /// passes; "Haus2_" plus 18 digits fails on length, and any letter in the tail fails the
        /// digit test. The digits are not parsed as a date here.
        /// </summary>
        internal static Boolean GehoertBautagebuchZuAuftrag(CMFAuftragDoc MFAuftrag, String BautagebuchFilename)
        {
            String Name = MFAuftrag.GetBasisnameFuerBautagebuch(MFAuftrag.m_Filename);

            String Filename = CFileHelper.GetFilenameWithoutExtension(BautagebuchFilename);

            // Der Dateiname muss mindestens so lang sein wie der Name des Auftrags
            // Der Dateiname muss mit dem Name des Auftrags beginnen
            if (Filename.Length < Name.Length)
                return false;

            if (CCompare.CompareNoCase(Filename.Left(Name.Length), Name) != 0)
                return false;

            // Der Anhang 
            // %EINSATZ%_%DATUM%
            // %DATUM% ist die UTC-Zeit des Tages im Format CBautagebuchListViewItemFile.fmtUhrzeit
            Filename = Filename.Remove(0, Name.Length);
            // The rest must be exactly one separator plus the 18 timestamp characters.
            if (Filename.Length != (CBautagebuchListViewItemFile.fmtUhrzeit.Length + 1))
                return false;

            if (Filename[0] != '_')
                return false;

            Filename = Filename.Remove(0, 1);

            // Nun muss der Rest der Name aus Ziffern bestehen
            foreach (char c in Filename)
            {
                if (c < '0')
                    return false;
                if (c > '9')
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Items of any other list item type never count as part of the order.
        /// </summary>
        Boolean GehoertZuAuftrag(CListViewItemFile _Item)
        {
            CBautagebuchListViewItemFile Item = _Item as CBautagebuchListViewItemFile;
            if (Item == null)
                return false;

            return PageBautagebuecher.GehoertBautagebuchZuAuftrag(m_MFAuftrag, Item.m_FileName);
        }

        /// <summary>
        /// The side files with the same base name and the extensions ".sync" and ".mail" supply the
        /// UTC times that CBautagebuchListViewItemFile uses for its colour and refresh icon.
        /// </summary>
        protected override CListViewItemFile CreateFileItem(MFFSFile file)
        {
            return new CBautagebuchListViewItemFile(file)
            {
                m_SyncTimeUTC = JobBasedPrgBase.Pages.PageJobDateiListe<CBautagebuchDoc>.GetDateTimeOtherTempFileUTC(file, ".sync"),
                m_SentToEmailUTC = JobBasedPrgBase.Pages.PageJobDateiListe<CBautagebuchDoc>.GetDateTimeOtherTempFileUTC(file, ".mail")
            };
        }

        /// <summary>
        /// Uses an as-cast, so it relies on BuildList having already removed every item that is not
        /// a diary item.
        /// </summary>
        void SetNeedUhrzeitInName(List<CListViewItemFile> lst)
        {
            for (int i = 0; i < lst.Count; i++)
            {
                (lst[i] as CBautagebuchListViewItemFile).m_bNeedUhrzeitInName = true;
            }
        }

        /// <summary>
        /// Compares each pair of display names, ignoring case. On the first clash, such as two
        /// diaries from the same day showing the same date text, it turns on the time for every
        /// item and stops. The assertion expects that pair to differ once the time is part of the
        /// names.
        /// </summary>
        void UpdateNeedUhrzeitInName(List<CListViewItemFile> lst)
        {
            for (int i = 0; i < lst.Count; i++)
            {
                CBautagebuchListViewItemFile Item = (lst[i] as CBautagebuchListViewItemFile);
                for (int j = i + 1; j < lst.Count; j++)
                {
                    CBautagebuchListViewItemFile Item2 = (lst[j] as CBautagebuchListViewItemFile);
                    if (CCompare.CompareNoCase(Item.m_DisplayName, Item2.m_DisplayName) == 0)
                    {
                        SetNeedUhrzeitInName(lst);
                        ObbeNex.CObject.ASSERT(CCompare.CompareNoCase(Item.m_DisplayName, Item2.m_DisplayName) != 0);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Appends the filtered, time-adjusted items to lst without clearing it first.
        /// </summary>
        public void AddList( List<CBautagebuchListViewItemFile> lst )
        {
            List<CListViewItemFile> templist = BuildList();
            foreach (CListViewItemFile ich in templist)
            {
                CBautagebuchListViewItemFile item = ich as CBautagebuchListViewItemFile;
                if (item != null)
                    lst.Add(item);
            }
        }

        /// <summary>
        /// Filtering comes first, so files from other orders can never force the time into this
        /// list's names.
        /// </summary>
        protected override List<CListViewItemFile> BuildList()
        {
            List<CListViewItemFile> lstItems = base.BuildList();
            lstItems.RemoveAll((CListViewItemFile item) => { return (!GehoertZuAuftrag(item)); });

            // Jetzt Datum zu eindeutigen DisplayNamen hinzufügen
            UpdateNeedUhrzeitInName(lstItems);

            return lstItems;
        }

        protected override string GetSimpleItemText(string Text)
        {
            return Text;
        }

        /// <summary>
        /// Only the open and file-info actions are offered for this list.
        /// </summary>
        protected override void InitVerfuegbareListenActions()
        {
            m_VerfuegbareListenActions.Add(new CListViewListenModus_Open(this));
            m_VerfuegbareListenActions.Add(new CListViewListenModus_FileInfo(this));
        }

        /// <summary>
        /// Each row is the status image followed by the name label. The image is bound to
        /// m_HasJobFileImage and m_JobFileImage, and the label to m_DisplayName.
        /// </summary>
        protected override Xamarin.Forms.View CreateMainItemView()
        {
            Xamarin.Forms.Label lblFile = CreateMainItemLabel("m_DisplayName");
            InitItemLabel(lblFile);
            Xamarin.Forms.Image Img = CreateDirFileImageMitBindings();
            Img.SetBinding( Xamarin.Forms.Image.IsVisibleProperty, "m_HasJobFileImage");
            Img.SetBinding(Xamarin.Forms.Image.SourceProperty, "m_JobFileImage");
            Xamarin.Forms.StackLayout MainItemView = new Xamarin.Forms.StackLayout { Orientation = Xamarin.Forms.StackOrientation.Horizontal };
            MainItemView.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
            MainItemView.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
            MainItemView.Children.Add(Img);
            MainItemView.Children.Add(lblFile);
            return MainItemView;
        }

    }
}
