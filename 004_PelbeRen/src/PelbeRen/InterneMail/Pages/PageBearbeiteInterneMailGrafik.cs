/*
 * Lets the user turn one photo of a new mail and take the result over. LadeDaten_CanBlock decodes
 * the photo into an SKBitmap, from Base64 content when present and otherwise from the stored file.
 * AddContent shows it with two buttons. Drehen swaps the bitmap for a turned copy and redraws it.
 * Übernehmen writes the current bitmap as JPEG Base64 into the item, refreshes the parent's list
 * and closes the page. m_Bild is the one bitmap these steps share and replace.
 */
using System;
using System.IO;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using ObbeNex.Pages;
using SkiaSharp;
using Xamarin.Forms;

namespace PelbeRen.InterneMail.Pages
{
    /// <summary>
    /// Edits a photo of a new iMail: it can be turned by quarter turns; "Übernehmen" puts the
    /// turned photo (JPEG, Base64) into the mail instead of the original.
    /// </summary>
    public class PageBearbeiteInterneMailGrafik : PageBaseWithProgress
    {
        readonly CTabHeaderCtrlItem_iMailFotos m_Parent;
        readonly CFotosTabItem m_Item;
        /// <summary>
        /// Null when decoding gave no bitmap; every method checks this before using it.
        /// </summary>
        SKBitmap m_Bild;
        readonly Image m_Anzeige = new Image { Aspect = Aspect.AspectFit, VerticalOptions = LayoutOptions.FillAndExpand };

        public PageBearbeiteInterneMailGrafik(CTabHeaderCtrlItem_iMailFotos _Parent, CFotosTabItem _Item)
        {
            m_Parent = _Parent;
            m_Item = _Item;
        }

        public override string GetPageSubTitle()
        {
            return "Foto bearbeiten";
        }

        protected override void LadeDaten_CanBlock()
        {
            // Base64 content takes precedence over the file name, so a photo already taken over is
            // read from its JPEG text.
            if (!string.IsNullOrEmpty(m_Item.m_ImageContentBase64))
                m_Bild = SKBitmap.Decode(Convert.FromBase64String(m_Item.m_ImageContentBase64));
            else
                using (Stream s = MFFSFileSystem.GetFile(m_Item.m_ImageFilename).OpenRead())
                    m_Bild = SKBitmap.Decode(s);
        }

        byte[] GetJpeg()
        {
            // Encodes at quality 90, both for the preview and for the text stored in the mail.
            using (SKImage Img = SKImage.FromBitmap(m_Bild))
            using (SKData Data = Img.Encode(SKEncodedImageFormat.Jpeg, 90))
                return Data.ToArray();
        }

        void ZeigeBild()
        {
            if (m_Bild == null)
                return;
            byte[] Jpeg = GetJpeg();
            // The factory returns a fresh stream over the same bytes on each call, so the source
            // can be read again.
            m_Anzeige.Source = ImageSource.FromStream(() => new MemoryStream(Jpeg));
        }

        /// <summary>A quarter turn clockwise.</summary>
        void OnDrehen()
        {
            if (m_Bild == null)
                return;
            // Width and height are swapped. A 400×300 photo becomes 300×400.
            var Gedreht = new SKBitmap(m_Bild.Height, m_Bild.Width);
            using (var Canvas = new SKCanvas(Gedreht))
            {
                // Rotation by 90 followed by the shift of the new width maps a point (x,y) to
                // (width−y, x). For 400×300 the old top-left (0,0) lands at (300,0), the new
                // top-right, and the old bottom-left (0,300) lands at (0,0). That gives a
                // clockwise quarter turn.
                Canvas.Translate(Gedreht.Width, 0);
                Canvas.RotateDegrees(90);
                Canvas.DrawBitmap(m_Bild, 0, 0);
            }
            // The old bitmap is released only after it has been drawn into the new one.
            m_Bild.Dispose();
            m_Bild = Gedreht;
            ZeigeBild();
        }

        async void OnUebernehmen()
        {
            if (m_Bild != null)
            {
                m_Item.m_ImageContentBase64 = Convert.ToBase64String(GetJpeg());
                m_Item.m_ImageExtension = "jpg";
                // The file name is cleared, so the item now refers only to the new JPEG content.
                m_Item.m_ImageFilename = null;
                m_Parent.UpdateListView();
            }
            // Closes the page even when there was no bitmap to take over.
            await CloseNow();
        }

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            // With no bitmap, only a message is shown and no buttons are offered.
            if (m_Bild == null)
            {
                Parent.Children.Add(CCommon.CreateTextLabel("Das Foto kann nicht gelesen werden."));
                return;
            }
            ZeigeBild();
            Parent.Children.Add(m_Anzeige);
            Parent.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { CCommon.CreateButton("Drehen", OnDrehen), CCommon.CreateButton("Übernehmen", OnUebernehmen) }
            });
        }
    }
}
