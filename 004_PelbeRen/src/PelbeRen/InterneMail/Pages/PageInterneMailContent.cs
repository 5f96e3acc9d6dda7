/*
 * Shows one iMail as tabs: the content, plus an attachments tab when the mail has any documents,
 * files or photos. Loading the page marks the mail as read in the mail document and saves at once
 * if that changed anything. For a received mail the menu offers an answer. The answer starts a new
 * mail to the sender that carries the same documents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.Pages;
using PelbeRen.InterneMail.Base;
using PelbeRen.InterneMail.DocView;
using PelbeRen.InterneMail.XMLElement;
using Xamarin.Forms;

namespace PelbeRen.InterneMail.Pages
{
    /// <summary>
    /// The attachments of a mail: documents by name, files with their size and the photos.
    /// </summary>
    class CTabHeaderCtrlItem_iMailAnhaenge : CTabHeaderCtrlItem
    {
        readonly XmlElementInterneMailItem m_Item;

        public CTabHeaderCtrlItem_iMailAnhaenge(XmlElementInterneMailItem _Item) : base("Anhänge", null)
        {
            m_Item = _Item;
        }

        public override void OnFirstEnterPage()
        {
            var Stk = new StackLayout();
            foreach (string Dokument in m_Item.m_XmlDokumente.GetList())
                Stk.Children.Add(CCommon.CreateTextLabel("Dokument: " + Dokument));
            foreach (XmlElementInterneMailDatei Datei in m_Item.m_XmlDateien.GetList())
                Stk.Children.Add(CCommon.CreateTextLabel(Datei.m_XmlName.Value + "  " + CFileHelper.GetFileSizeText(Datei.m_XmlBase64.Value.Length * 3 / 4)));
            foreach (XmlElementInterneMailDatei Foto in m_Item.m_XmlFotos.GetList())
            {
                // The text is held in a local variable so each image's factory decodes its own
                // photo whenever it needs the stream.
                string Base64 = Foto.m_XmlBase64.Value;
                Stk.Children.Add(new Image { HeightRequest = 200, Aspect = Aspect.AspectFit, Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(Base64))) });
            }
            m_Content = new ScrollView { Content = Stk, VerticalOptions = LayoutOptions.FillAndExpand };
        }
    }

    /// <summary>
    /// One iMail. Opening a received, unread mail marks it read (reported with the next update);
    /// a received mail can be answered.
    /// </summary>
    public class PageInterneMailContent : PageBaseWithProgress
    {
        readonly CInterneMailView m_View;
        readonly XmlElementInterneMailItem m_Item;

        public PageInterneMailContent(CInterneMailView _View, XmlElementInterneMailItem _Item)
        {
            m_View = _View;
            m_Item = _Item;
        }

        public override string GetPageSubTitle()
        {
            return m_Item.m_Zeile1Text;
        }

        protected override void LadeDaten_CanBlock()
        {
            CInterneMailDoc Doc = m_View.m_InterneMailDoc;
            // The document is saved only when marking actually changed the mail, so reopening a
            // read mail writes nothing.
            if (Doc.MarkiereGelesen(m_Item))
                Doc.OnSaveDocumentNow();
        }

        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            var Tabs = new List<CTabHeaderCtrlItem> { new CTabHeaderCtrlItem_Content_InterneMail(this, m_Item) };
            // The attachments tab is added only if at least one of the three lists has an entry.
            if (m_Item.m_XmlDokumente.GetList().Count + m_Item.m_XmlDateien.GetList().Count + m_Item.m_XmlFotos.GetList().Count > 0)
                Tabs.Add(new CTabHeaderCtrlItem_iMailAnhaenge(m_Item));
            // The content tab is always first and is the one selected at the start.
            Parent.Children.Add(new CTabHeaderCtrl(Tabs, Tabs[0], this).GetMainView());
        }

        protected override void AddMenueEintraege()
        {
            base.AddMenueEintraege();
            // Mails counted as sent get no answer button.
            if (!m_Item.IstEmpfangeneIMail())
                return;
            AddMenuButton("Antworten", () =>
            {
                var Daten = new CReceivedDataForNewInterneMail();
                // The answer keeps the documents of the original mail, and the original sender
                // becomes the new recipient.
                Daten.m_Dokumente.AddRange(m_Item.m_XmlDokumente.GetList());
                StartNewPage(new CInterneMailView_Neu(m_View.m_InterneMailDoc, Daten, m_Item.m_XmlSender.Value));
            });
        }
    }
}
