using System;
using System.Collections.Generic;
using System.Linq;
using ObbeNex.Base;
using ObbeNex.DocView;
using ObbeNex.XMLHelper;
using PelbeRen.InterneMail.WebServerDataXml;
using PelbeRen.InterneMail.XMLElement;
using WebServerBase.Zugriffsrechte;

namespace PelbeRen.InterneMail.DocView
{
    /// <summary>
    /// The iMails of this device (InterneMail/InterneMail.iml): the mails received and sent, the
    /// outbox of new mails not yet at the server, the read list (GUIDs of received mails read
    /// here and not yet reported, "EuG") and the time of the newest mail fetched.
    /// </summary>
    public class CInterneMailDoc : CSimpleOnlyDataDocument
    {
        public XmlElementInterneMailItemArray m_XmlMails = new XmlElementInterneMailItemArray();
        public XmlElementValueList_ComplexData<XmlElementInterneMailItem> m_XmlAusgang = new XmlElementValueList_ComplexData<XmlElementInterneMailItem>("OUT", "IT");
        public XmlElementValueList_String m_XmlGelesenNochNichtGemeldet = new XmlElementValueList_String("EuG", "Guid");
        public XmlElementDataValueZeitstempel m_XmlLetzterZeitstempel = new XmlElementDataValueZeitstempel("ZA");

        public CInterneMailDoc() : base("iml", "InterneMail", "InterneMail")
        {
        }

        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
            AddXmlElement(m_XmlMails);
            AddXmlElement(m_XmlAusgang);
            AddXmlElement(m_XmlGelesenNochNichtGemeldet);
            AddXmlElement(m_XmlLetzterZeitstempel);
        }

        public override string GetProjektTitle()
        {
            return "iMails";
        }

        /// <summary>Mails need an identity: the login must be assigned to a person.</summary>
        public override bool HabeZugangsrecht()
        {
            return CZugangsrecht.Current.ZugangsInformation_BearbeiterInfos.m_bHabeNutzer;
        }

        public override CView CreateView()
        {
            return new CInterneMailView(this);
        }

        /// <summary>Reads the stored file when there is one; without one the document stays empty.</summary>
        public CSuccessResult Laden()
        {
            return GetFile().Exists ? OnOpenDocumentNow() : CSuccessResult.OK();
        }

        /// <summary>Mails fetched and mails still in the outbox.</summary>
        public List<XmlElementInterneMailItem> GetAlleMails()
        {
            return m_XmlMails.GetList().Concat(m_XmlAusgang.GetList()).ToList();
        }

        /// <summary>
        /// Marks a received, unread mail as read and puts its GUID on the read list that the next
        /// update reports; false when there was nothing to mark.
        /// </summary>
        public bool MarkiereGelesen(XmlElementInterneMailItem Item)
        {
            if (!Item.IstEmpfangeneIMail() || Item.m_XmlGelesen.Value)
                return false;
            Item.m_XmlGelesen.Value = true;
            Item.m_XmlGelesenZeitstempel.Value = DateTime.UtcNow;
            if (!m_XmlGelesenNochNichtGemeldet.GetList().Contains(Item.m_XmlGuid.Value))
                m_XmlGelesenNochNichtGemeldet.GetList().Add(Item.m_XmlGuid.Value);
            SetModified(true);
            return true;
        }

        /// <summary>A new mail goes into the outbox until the server has taken it.</summary>
        public void NeueMail(XmlElementInterneMailItem Item)
        {
            m_XmlAusgang.GetList().Add(Item);
            SetModified(true);
        }

        /// <summary>The server took the mail: it leaves the outbox and counts as sent.</summary>
        public void MailGesendet(XmlElementInterneMailItem Item)
        {
            m_XmlAusgang.GetList().Remove(Item);
            m_XmlMails.GetList().RemoveAll(m => m.m_XmlGuid.Value == Item.m_XmlGuid.Value);
            m_XmlMails.GetList().Add(Item);
            SetModified(true);
        }

        public int GetCountNotSync()
        {
            return m_XmlAusgang.GetList().Count + m_XmlGelesenNochNichtGemeldet.GetList().Count;
        }

        /// <summary>
        /// Takes over an answer of the server: new or changed mails replace those with the same
        /// GUID (keeping "read" for mails read here meanwhile), the reported read GUIDs leave the
        /// read list, and sent mails the recipient has read are marked read (with the time, when
        /// the server sent one). The newest mail time is kept for the next request.
        /// </summary>
        public void UebernehmeServerDaten(CWebServerDataXml_InterneMail Data)
        {
            List<XmlElementInterneMailItem> Mails = m_XmlMails.GetList();
            List<string> Gemeldet = m_XmlGelesenNochNichtGemeldet.GetList();
            foreach (XmlElementInterneMailItem Neu in Data.m_InterneMails.GetList())
            {
                int p = Mails.FindIndex(m => m.m_XmlGuid.Value == Neu.m_XmlGuid.Value);
                if (p >= 0)
                {
                    if (Mails[p].m_XmlGelesen.Value && Mails[p].IstEmpfangeneIMail())
                        Neu.m_XmlGelesen.Value = true;
                    Mails[p] = Neu;
                }
                else
                    Mails.Add(Neu);
                if (Neu.m_XmlTimestamp.Value > m_XmlLetzterZeitstempel.Value)
                    m_XmlLetzterZeitstempel.Value = Neu.m_XmlTimestamp.Value;
            }
            foreach (string Guid in Data.m_XmlGuidEmpfangenUndGelesen.GetList())
                Gemeldet.Remove(Guid);
            List<string> GuG = Data.m_XmlGuidGesendetUndGelesen.GetList();
            List<DateTime> Zeiten = Data.m_XmlGesendetUndGelesenZeitstempel.GetList();
            for (int i = 0; i < GuG.Count; i++)
            {
                XmlElementInterneMailItem Mail = Mails.Find(m => m.m_XmlGuid.Value == GuG[i]);
                if (Mail == null)
                    continue;
                Mail.m_XmlGelesen.Value = true;
                if (i < Zeiten.Count)
                    Mail.m_XmlGelesenZeitstempel.Value = Zeiten[i];
            }
            SetModified(true);
        }
    }
}
