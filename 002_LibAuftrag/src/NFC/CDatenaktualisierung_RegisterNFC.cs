/*
 * Sends an NFC registration request to the web server as one data-update step.
 * CDatenaktualisierung_RegisterNFC creates a CDownloadTaskWebServer_RegisterNFC that holds a
 * back-reference to it. The task follows four m_Parent links up from that reference to read the
 * login, the password and the serial-number label text, and it posts the label text as "nfc". The
 * reply goes through the base XML handling unchanged, and OnDataLoaded reports success without
 * inspecting it.
 */
using ObbeNex.Base;
using ObbeNex.Download;
using ObbeNex.Pages;
using ObbeNex.XMLHelper;
using PlattformSpecific.Download;
using System;
using WebServerBase.Assistenten;
using WebServerBase.DownloadTask;
using WebServerBase.Datenaktualisierung;
using WebServerBase.WebServerDataXml;

namespace LibAuftrag.NFC
{
	public class CWebServerDataXml_RegisterNFC : CWebServerDataXml
	{
		public CWebServerDataXml_RegisterNFC(CDownloadTask _DownloadTask)
			: base(_DownloadTask)
		{
		}
		public override void UpdateRootComponents(XmlElementRoot Root, bool bSave, int Version)
		{
			base.UpdateRootComponents(Root, bSave, Version);
		}
	}

	class CDownloadTaskWebServer_RegisterNFC : CDownloadTaskWebServer_XmlDoc
	{
		internal CWebServerDataXml_RegisterNFC m_XmlRegisterNFC;
        internal CDatenaktualisierung_RegisterNFC m_Parent;

        public CDownloadTaskWebServer_RegisterNFC()
		{
		}
		internal CDownloadTaskWebServer_RegisterNFC(CDatenaktualisierung_RegisterNFC _Parent)
		{
            m_Parent = _Parent;
		}
		protected override string GetCommand()
		{
			return "XamRegisterNFC"; 
		}

		/// <summary>
		/// The data object is created on first use and the same instance is returned on every later
		/// call.
		/// </summary>
		protected override CWebServerDataXml GetData()
		{
			if (m_XmlRegisterNFC == null)
				m_XmlRegisterNFC = new CWebServerDataXml_RegisterNFC(this);

			return m_XmlRegisterNFC;
		}

		protected override string GetLogin()
		{
            // A task built with the parameterless constructor has no parent, so the placeholder
            // "???" is sent as the login.
            if (m_Parent == null)
                return "???";

            return m_Parent.m_Parent.m_Parent.m_Parent.m_Login.m_Value;
		}
		protected override string GetPassword()
		{
			if (m_Parent == null)
				return "???";

			return m_Parent.m_Parent.m_Parent.m_Parent.m_Password.m_Value;
		}

        protected override bool InitHttpPostData(CHttpPostDataEntityArray HttpPostDataEntityArray, ref string Fehlermeldung)
		{
			// Base post fields are added first; if that fails, false and the base's Fehlermeldung
			// are passed straight back and no "nfc" field is added.
			if (!base.InitHttpPostData(HttpPostDataEntityArray, ref Fehlermeldung))
				return false;

            ((CHttpPostDataEntityArray_PlattformSpecific)HttpPostDataEntityArray).AddPostData("nfc", m_Parent.m_Parent.m_Parent.m_Parent.m_LabelSerialNumber.Text);

            return true;
		}
	}

	class CDatenaktualisierung_RegisterNFC : CDatenaktualisierung<CDownloadTaskWebServer_RegisterNFC>
	{
        internal CAssistentSchritt_Datenaktualisierung_RegisterNFC m_Parent;

        /// <summary>
        /// The parent is kept in a field typed as the wizard step so the download task can walk
        /// further up from it.
        /// </summary>
        public CDatenaktualisierung_RegisterNFC(CAssistentSchritt_Datenaktualisierung_RegisterNFC _Parent)
			: base(_Parent)
		{
            m_Parent = _Parent;
		}
		public override string GetBezeichnung()
		{
			return "registriere NFC";
		}

		protected override CSuccessResult OnDataLoaded(CDownloadTaskWebServer_RegisterNFC DownloadTask)
		{
			return CSuccessResult.OK();
		}

		protected override CDownloadTaskWebServer_RegisterNFC CreateDownloadTask()
		{
			return new CDownloadTaskWebServer_RegisterNFC(this);
		}

		protected override CDatenaktualisierungNetworkProperty GetNetwork()
		{
			return CDatenaktualisierungNetworkProperty.Always;
		}

		/// <summary>
		/// The access check passes unconditionally, so this step is never skipped for lack of
		/// rights.
		/// </summary>
		protected override bool HabeZugangsrecht()
		{
			return true;
		}
	}

}
