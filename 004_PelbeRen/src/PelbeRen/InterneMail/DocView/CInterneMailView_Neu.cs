/*
 * Builds the five tabs of a new iMail from prefilled data and, on saving, turns them into one mail
 * per selected recipient. ErstelleMail reads the tab contents into a mail, giving each mail its
 * own GUID, sender and UTC time. OnSpeichern builds all mails before switching to a background
 * task, then adds each one both to a freshly loaded document, which is saved, and to the document
 * the list shows.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObbeNex.Base;
using ObbeNex.Pages;
using PelbeRen.InterneMail.Base;
using PelbeRen.InterneMail.Pages;
using PelbeRen.InterneMail.XMLElement;

namespace PelbeRen.InterneMail.DocView
{
    /// <summary>
    /// Writing a new iMail: recipients, external parties, text, photos and files, prefilled from
    /// shared or reminder data. Saving puts one mail per recipient into the outbox; the next iMail
    /// update sends them.
    /// </summary>
    public class CInterneMailView_Neu : CTabbedDialogBaseView
    {
        readonly CInterneMailDoc m_InterneMailDoc;
        readonly CReceivedDataForNewInterneMail m_Daten;
        readonly string m_Empfaenger;
        CTabHeaderCtrlItem_Empfaenger m_TabEmpfaenger;
        CTabHeaderCtrlItem_ExtBeteiligte m_TabExtern;
        CTabHeaderCtrlItem_Text m_TabText;
        CTabHeaderCtrlItem_iMailFotos m_TabFotos;
        CTabHeaderCtrlItem_iMailSonstigeDateien m_TabDateien;

        /// <summary>
        /// A null _Daten becomes an empty set, so the tab setup can loop over its lists without
        /// checks.
        /// </summary>
        public CInterneMailView_Neu(CInterneMailDoc _Doc, CReceivedDataForNewInterneMail _Daten, string _Empfaenger = null) : base(_Doc)
        {
            m_InterneMailDoc = _Doc;
            m_Daten = _Daten ?? new CReceivedDataForNewInterneMail();
            m_Empfaenger = _Empfaenger;
            // Sending needs the OK icon, which only a modified page shows.
            m_OkCancelHelper.SetModified(true);
        }

        public override string GetPageSubTitle()
        {
            return "Neue iMail";
        }

        protected override ITabbedDialogBaseTab AddTabs(IList<ITabbedDialogBaseTab> Array)
        {
            m_TabEmpfaenger = new CTabHeaderCtrlItem_Empfaenger(this);
            // A given recipient is preselected; otherwise the recipient tab starts without a
            // selection.
            if (!string.IsNullOrEmpty(m_Empfaenger))
                m_TabEmpfaenger.SetInitialeSelection(new[] { m_Empfaenger });
            m_TabExtern = new CTabHeaderCtrlItem_ExtBeteiligte(this);
            var Kunden = new List<string>();
            foreach (var Kunde in m_Daten.m_Kunden)
                Kunden.Add(Kunde.m_XmlName.Value);
            // Customers from the shared data are preselected as external parties only when there
            // is at least one.
            if (Kunden.Count > 0)
                m_TabExtern.SetInitialeSelection(Kunden);
            m_TabText = new CTabHeaderCtrlItem_Text(this, true, m_Daten.m_Text);
            m_TabFotos = new CTabHeaderCtrlItem_iMailFotos(this);
            // Shared graphics arrive as Base64 with their extension, so these photos need no file.
            foreach (CReceivedGrafikData Grafik in m_Daten.m_Grafiken)
                m_TabFotos.m_Data.Add(new CFotosTabItem { m_ImageContentBase64 = Grafik.m_Base64Data, m_ImageExtension = Grafik.m_DataExtension });
            m_TabDateien = new CTabHeaderCtrlItem_iMailSonstigeDateien(this);
            foreach (CReceivedFileData Datei in m_Daten.m_Dateien)
                m_TabDateien.m_Data.Add(new CIMailSonstigeDatei(Datei.m_Base64Data, Datei.m_FileName));
            // Documents are added by name; ErstelleMail later puts those that carry the
            // placeholder content into the mail's document list.
            foreach (string Dokument in m_Daten.m_Dokumente)
                m_TabDateien.AddDocument(Dokument);
            Array.Add(m_TabEmpfaenger);
            Array.Add(m_TabExtern);
            Array.Add(m_TabText);
            Array.Add(m_TabFotos);
            Array.Add(m_TabDateien);
            return m_TabEmpfaenger;
        }

        /// <summary>
        /// The mail's content without recipient: text, parties, photos (as Base64) and the chosen
        /// files; documents referred to by name go into the document list.
        /// </summary>
        XmlElementInterneMailItem ErstelleMail(string Empfaenger)
        {
            var Mail = new XmlElementInterneMailItem();
            // Every recipient's mail gets its own GUID, so the copies for different recipients
            // stay separate mails.
            Mail.m_XmlGuid.Value = Guid.NewGuid().ToString();
            Mail.m_XmlSender.Value = WebServerBase.Zugriffsrechte.CZugangsrecht.Current.ZugangsInformation_BearbeiterInfos.m_Nutzer;
            Mail.m_XmlEmpfaenger.Value = Empfaenger;
            // UTC time, which the list sorts by, newest first.
            Mail.m_XmlTimestamp.Value = DateTime.UtcNow;
            Mail.m_XmlNachricht.Value = m_TabText.GetText();
            foreach (CExtBeteiligter Extern in m_TabExtern.GetSelectedItems())
                Mail.m_XmlExtBeteiligte.GetList().Add(Extern.GetText());
            foreach (CFotosTabItem Foto in m_TabFotos.m_Data)
            {
                string Base64 = Foto.m_ImageContentBase64, Ext = Foto.m_ImageExtension;
                // Photos already holding Base64 are used as they are; the rest are read from their
                // files, and a photo whose file cannot be read is skipped.
                if (string.IsNullOrEmpty(Base64) && !CFileHelper.GetFileContentAsBase64(Foto.m_ImageFilename, out Base64, out Ext))
                    continue;
                var Datei = new XmlElementInterneMailDatei();
                // Names count the photos already added, so skipped photos leave no gap: the second
                // photo with extension ".png" becomes "Foto2.png", and a null extension gives
                // "Foto2.jpg".
                Datei.m_XmlName.Value = "Foto" + (Mail.m_XmlFotos.GetList().Count + 1) + "." + (Ext ?? "jpg").TrimStart('.');
                Datei.m_XmlBase64.Value = Base64;
                Mail.m_XmlFotos.GetList().Add(Datei);
            }
            foreach (CIMailSonstigeDatei Datei in m_TabDateien.m_Data)
            {
                // Files left unselected in the tab are not sent.
                if (!Datei.m_bDateiAusgewaehlt)
                    continue;
                // A document placeholder carries no content, so only its name goes into the mail's
                // document list.
                if (Datei.m_Base64Data == CIMailSonstigeDatei.m_strBase64PlatzhalterDokument)
                {
                    Mail.m_XmlDokumente.GetList().Add(Datei.m_FileName);
                    continue;
                }
                var XmlDatei = new XmlElementInterneMailDatei();
                XmlDatei.m_XmlName.Value = Datei.m_FileName;
                XmlDatei.m_XmlBase64.Value = Datei.m_Base64Data;
                Mail.m_XmlDateien.GetList().Add(XmlDatei);
            }
            return Mail;
        }

        /// <summary>
        /// The mails go into the stored file's outbox (read first, so nothing stored is lost) and
        /// into the document the list shows.
        /// </summary>
        protected override Task<CSuccessResult> OnSpeichern()
        {
            var Mails = new List<XmlElementInterneMailItem>();
            // All mails are built before Task.Run, so the tabs are read on the calling thread;
            // with no recipient selected no mail is created, but the document is still loaded and
            // saved.
            foreach (var Empfaenger in m_TabEmpfaenger.GetSelectedItems())
                Mails.Add(ErstelleMail(Empfaenger.GetText()));
            return Task.Run(() =>
            {
                // The stored file is loaded afresh so its outbox gains the new mails without
                // losing what it already holds; m_InterneMailDoc only receives the same mail
                // objects in memory and is not saved here.
                var Doc = new CInterneMailDoc();
                CSuccessResult Res = Doc.Laden();
                if (!CSuccessResult.Success(Res))
                    return Res;
                foreach (XmlElementInterneMailItem Mail in Mails)
                {
                    Doc.NeueMail(Mail);
                    m_InterneMailDoc.NeueMail(Mail);
                }
                return Doc.OnSaveDocumentNow();
            });
        }
    }
}
