/*
 * Shows the pictures of an order as preview tiles. For each picture element in the order data, the
 * local files in the "PDFAndPictures" app-data folder that match the converted link name are
 * collected. Each match becomes a CFrameContent_Bild tile with the picture's note. Tapping a tile
 * opens the file in PageGrafikFromFile.
 */
using System;
using System.Collections.Generic;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using LibAuftrag.XMLElement;
using ObbeNex.XMLHelper;
using LibAuftrag.DocView;
using ObbeNex.DocView;
using ObbeNex.Base;
using LibAuftrag.Datenaktualisierung;
using ObbeNex.Pages;
using PelbeRen.FotoDoku;
using PelbeRen.FotoDoku.Base;
using ObbeNex.AcrIOReplacement;

namespace LibAuftrag.Pages
{
	class XmlElementPreviewBild
	{
		internal String m_FullName;
		internal String m_Name;
		internal String m_Notiz;
		internal XmlElementPreviewBild(String _FullName, String _Name, String _Notiz)
		{
			m_FullName = _FullName;
			m_Name = _Name;
			m_Notiz = _Notiz;
		}
	}

	class CFrameContent_Bild : CFrameContent
	{
        /// <summary>
        /// Used for both the requested width and the requested height, so previews are 128 by 128
        /// square.
        /// </summary>
        static int ImageSize = 128;

		XmlElementPreviewBild m_Pict;
        public CFrameContent_Bild( PageBaseWithProgress _Parent, XmlElementPreviewBild _Pict) : base(_Parent, "")
        {
            m_Pict = _Pict;
        }

        protected override View CreateContent()
        {
			StackLayout MainLayout = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing=0 };
			ImageWithFingerPaintButton Img = new ImageWithFingerPaintButton(m_Parent);
			Img.WidthRequest = ImageSize;
			Img.HeightRequest = ImageSize;
			Img.ActivatePreviewMode();
			Img.ImageFilename = m_Pict.m_FullName;
#pragma warning disable 612
			// The command reads Img.ImageFilename when tapped, so the page opens whatever file the
			// image holds at that moment.
			Img.Command = new Xamarin.Forms.Command(
				(object Item) =>
				{
					m_Parent.StartNewPage(new PageGrafikFromFile(Img.ImageFilename),true);
				});
#pragma warning restore 612

			MainLayout.Children.Add(Img);
			// A note label is only added when the picture has a non-empty note.
			if (!String.IsNullOrEmpty(m_Pict.m_Notiz))
			{
				MainLayout.Children.Add(CCommon.CreateTextLabel(m_Pict.m_Notiz));
			}
            return (MainLayout);
        }
    }

    class PageBilder : CView
    {
        CMFAuftragDoc m_MFAuftrag;

		public PageBilder(CMFAuftragDoc _Doc) : base(_Doc)
		{
			m_MFAuftrag = _Doc;
		}

		protected override void GetFrameContentList(List<CFrameContent> content)
        {
			MFFSDirectory PDFDir = MFFSFileSystem.Current.AppData.CreateSubdirectory("PDFAndPictures");
            foreach (XmlElementBild Pict in m_MFAuftrag.m_Data.m_PictArray.GetList())
            {
				List<MFFSFile> PictFileList = new List<MFFSFile>();
				// One picture element can yield no tile or several tiles, one for each file
				// collected into PictFileList.
				CFileHelper.GetAllFilesMitGleicherGrossKleinschreibung(PDFDir, CDatenaktualisierungAuftrag_DateiContent_Picture.ConvertLinkNameToLokalName(Pict.m_XmlLink.Value), PictFileList);
				foreach (MFFSFile TestFile in PictFileList)
                {
                    XmlElementPreviewBild PictElem = new XmlElementPreviewBild(TestFile.FullName, CFileHelper.GetFilename(Pict.m_XmlLink.Value), Pict.m_XmlNotiz.Value);

					content.Add(new CFrameContent_Bild(this, PictElem));
				}
            }
        }
    }
}
