/*
 * Lists the PDF names stored in the document's m_XmlPDF and opens them. BuildList maps each name
 * to its local file name and looks it up in the app-data "PDFAndPictures" folder. A name with no
 * local file still gets a list entry with a null file. Opening an entry with a file shows it in
 * the PDF viewer. Opening one without a file offers a download page when the connection type is
 * web server and otherwise only shows a notice.
 */
using LibAuftrag.Base;
using LibAuftrag.DocView;
using SysaLin;
using PelbeRen.Prospekte.Pages;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using ObbeNex.Data;
using ObbeNex.DocView;
using ObbeNex.Pages;
using ObbeNex.PDF;
using ObbeNex.ValueConverter;
using ObbeNex.XMLHelper;
using PlattformSpecific;
using System.Collections.Generic;
using Xamarin.Forms;

namespace LibAuftrag.Pages
{
	class PagePDF : PageDateiListeBase
	{
		CMFAuftragDoc m_MFAuftrag;

		public PagePDF(CMFAuftragDoc _Doc)
		{
			m_MFAuftrag = _Doc;
		}

		protected override List<CListViewItemFile> BuildList()
		{
			List<CListViewItemFile> liste = new List<CListViewItemFile>();

			// CreateSubdirectory is used rather than a lookup, so the folder exists even before
			// any PDF has been downloaded.
			MFFSDirectory AppPictures = MFFSFileSystem.Current.AppData.CreateSubdirectory("PDFAndPictures");
			foreach (string PdfName in m_MFAuftrag.m_Data.m_XmlPDF.GetList())
			{
				List<MFFSFile> Files = new List<MFFSFile>();
				CFileHelper.GetAllFilesMitGleicherGrossKleinschreibung(AppPictures, LibAuftrag.Datenaktualisierung.CDatenaktualisierungAuftrag_DateiContent_Picture.ConvertLinkNameToLokalName(PdfName), Files);

				// With no local match, the entry is added with a null file so that PDFs not yet
				// downloaded are still listed and can be downloaded when tapped.
				if (Files.Count == 0)
					liste.Add(new CAuftragPDFFile(null, PdfName));
				else
				{
					// Every file found for the name gets its own entry, and all of these entries
					// carry the same PdfName.
					foreach (MFFSFile file in Files)
					{
						liste.Add(new CAuftragPDFFile(file, PdfName));
					}
				}

			}

			return liste;
		}

		protected override CDocument GetTemplate()
		{
			return new CTempDoc();
		}

		protected override void OpenDocumentFile(MFFSFile FileItem)
		{
			// This check covers entries whose file reference exists but whose file is missing on
			// disk; they get an alert instead of the viewer.
			if (FileItem.Exists)
				CPDFViewerHelper.ShowPDF(this, FileItem.FullName, CFileHelper.GetFilenameWithoutExtension(FileItem.FullName));
			else
				this.DisplayAlert("Achtung", CFileHelper.GetFilename(FileItem.FullName) + "\nwurde bisher noch nicht heruntergeladen.", "Ok");
		}
		protected override async void OpenDocumentFile(CListViewItemFile Item)
		{
			// A null m_IFile marks an entry that BuildList created without a local file.
			if (Item.m_IFile == null)
			{
				if (WebServerBase.Zugangsdaten.CZugangsdaten.IstVerbindungsTypWebServer)
				{
					if (await DisplayAlert("Information", "Die Datei jetzt herunterladen?", "Ja", "Nein"))
					{
						CAssistentMainPage_Aktualisierung_DownloadPDFFile _Print = new CAssistentMainPage_Aktualisierung_DownloadPDFFile(((CAuftragPDFFile)Item).m_PDFName);
						StartNewPage(_Print, true);
					}
				}
				else
					DisplayAlert("Information", "Der Datei wurde nicht heruntergeladen.", "OK");
			}
			else
				OpenDocumentFile(Item.m_IFile);
		}

		protected override void InitVerfuegbareListenActions()
		{
			m_VerfuegbareListenActions.Add(new CListViewListenModus_Open(this));
			m_VerfuegbareListenActions.Add(new CListViewListenModus_FileInfo(this));
			m_VerfuegbareListenActions.Add(new CListViewListenModus_Teilen(this));
			if (CPlattformSpecific.SupportOpenInExternalApp())
				m_VerfuegbareListenActions.Add(new CListViewListenModus_ExternOeffnen(this));
		}

		/// <summary>
		/// Minimal document returned by GetTemplate; its title is empty and it reads and writes
		/// nothing on load or save.
		/// </summary>
		class CTempDoc : CSimpleOnlyDataDocument
		{
			public CTempDoc()
				: base("bla", "bla", "bla")
			{
			}

			public override string GetProjektTitle()
			{
				return "";
			}
			protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
			{
			}
		}
	}
}
