/*
 * Tests for internal mail. Marking a received mail as read queues its GUID until the server
 * confirms it. The server answer sets read flags and adds new mail. The photo tab lists photos
 * when no search term is typed. The person filter compares sender and recipient regardless of
 * case.
 */
using System;
using System.Xml.Linq;
using ObbeNex.Base;
using PelbeRen.InterneMail.Base;
using PelbeRen.InterneMail.DocView;
using PelbeRen.InterneMail.Pages;
using PelbeRen.InterneMail.WebServerDataXml;
using PelbeRen.InterneMail.XMLElement;
using WebServerBase.Zugriffsrechte;
using Xunit;

namespace EnterpriseApplications.Tests.PelbeRen
{
    [Collection("ObbeNexAppData")]
    public class InterneMailTests
    {
        static XmlElementInterneMailItem Mail(string Guid, string Sender, string Empfaenger)
        {
            var Mail = new XmlElementInterneMailItem();
            Mail.m_XmlGuid.Value = Guid;
            Mail.m_XmlSender.Value = Sender;
            Mail.m_XmlEmpfaenger.Value = Empfaenger;
            Mail.m_XmlTimestamp.Value = new DateTime(2031, 3, 4, 10, 0, 0, DateTimeKind.Utc);
            return Mail;
        }

        [Fact]
        public void ReadMailGoesOnTheReadListUntilTheServerConfirmsIt()
        {
            // Sets "Meier Anna (M)" as the current user. The finally block clears the rights so
            // other tests start without them.
            new XmlElementZugangsrecht(CZugangsrecht.Current).ReadFrom(1, XElement.Parse("<ZR><HD>1</HD><BearbeiterInfos><Nutzer>Meier Anna (M)</Nutzer><HabeNutzer>1</HabeNutzer></BearbeiterInfos></ZR>"));
            try
            {
                var Doc = new CInterneMailDoc();
                // g1 is addressed to the current user. g2 is sent by "Meier Anna" without the
                // suffix, so only g1 is treated as a received mail.
                XmlElementInterneMailItem Empfangen = Mail("g1", "Huber Max (M)", "Meier Anna (M)");
                XmlElementInterneMailItem Gesendet = Mail("g2", "Meier Anna", "Huber Max");
                Doc.m_XmlMails.GetList().AddRange(new[] { Empfangen, Gesendet });

                // The first call marks g1 and returns true. A second call on the already read mail
                // returns false, and so does the call on the sent mail; neither adds anything to
                // the queue.
                Assert.True(Doc.MarkiereGelesen(Empfangen));
                Assert.False(Doc.MarkiereGelesen(Empfangen));
                Assert.False(Doc.MarkiereGelesen(Gesendet));
                Assert.Equal(new[] { "g1" }, Doc.m_XmlGelesenNochNichtGemeldet.GetList());
                Assert.True(CSuccessResult.Success(Doc.OnSaveDocumentNow()));

                var Geladen = new CInterneMailDoc();
                // Saving and loading keep the queued GUID.
                Assert.True(CSuccessResult.Success(Geladen.Laden()));
                Assert.Equal(new[] { "g1" }, Geladen.m_XmlGelesenNochNichtGemeldet.GetList());

                // The server confirms g1 and reports that g2 (sent) was read.
                var Antwort = new CWebServerDataXml_InterneMail(null);
                Antwort.m_XmlGuidEmpfangenUndGelesen.GetList().Add("g1");
                Antwort.m_XmlGuidGesendetUndGelesen.GetList().Add("g2");
                Antwort.m_InterneMails.GetList().Add(Mail("g3", "Huber Max (M)", "Meier Anna (M)"));
                // Applying the answer removes the confirmed g1 from the queue, sets g2 as read,
                // and adds g3 as an unread mail that shows the unread icon.
                Geladen.UebernehmeServerDaten(Antwort);
                Assert.Empty(Geladen.m_XmlGelesenNochNichtGemeldet.GetList());
                Assert.True(Geladen.m_XmlMails.GetList().Find(m => m.m_XmlGuid.Value == "g2").m_XmlGelesen.Value);
                Assert.True(Geladen.m_XmlMails.GetList().Find(m => m.m_XmlGuid.Value == "g3").m_IsIconUngelesenVisible);
            }
            finally
            {
                CZugangsrecht.Current.Clear();
            }
        }

        /// <summary>
        /// Builds the photo tab on a bare page. Zeilen counts the rows in its list view.
        /// </summary>
        class CFotosTab : CTabHeaderCtrlItem_iMailFotos
        {
            public CFotosTab() : base(new global::ObbeNex.Pages.PageBaseWithProgress()) { }
            public int Zeilen => ((System.Collections.IList)m_ListView.ItemsSource).Count;
        }

        [Fact]
        public void PhotoAddedWithoutSearchTermIsListed()
        {
            // Photos never match a search term (CFotosTabItem.Match); with no term typed every photo shows.
            var Tab = new CFotosTab();
            Tab.OnShow();
            var Foto = new CRelPath("P", "T");
            // The file does not need to exist, because the test only checks that the photo is
            // listed.
            Foto.InitFromFullGlobalPath("/tmp/foto.jpg");
            Tab.AddFromFotoGallery(Foto);
            Assert.Equal(1, Tab.Zeilen);
        }

        [Fact]
        public void PersonFilterMatchesSenderOrRecipientIgnoringCase()
        {
            var Doc = new CInterneMailDoc();
            var View = new CInterneMailView(Doc);
            // With no values set, the filter accepts every mail.
            var Filter = new CFilterItemView_Person(View);
            XmlElementInterneMailItem Item = Mail("g", "Huber", "Meier");
            Assert.True(Filter.Enthaelt(Item));
            // Index 0 is "Alles". Index 1, "meier", matches the recipient "Meier" regardless of
            // case. Index 2, "Schulz", matches neither sender nor recipient.
            Filter.m_Values.AddRange(new[] { "Alles", "meier", "Schulz" });
            Filter.m_SelectedIndex = 1;
            Assert.True(Filter.Enthaelt(Item));
            Filter.m_SelectedIndex = 2;
            Assert.False(Filter.Enthaelt(Item));
        }
    }
}
