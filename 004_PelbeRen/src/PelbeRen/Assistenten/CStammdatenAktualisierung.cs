using System.Collections.Generic;
using ObbeNex.Base;
using PelbeRen.DocView;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;

namespace PelbeRen.Assistenten
{
    /// <summary>
    /// The file list of a master data document: "XamFileList{Typ}", with the document's
    /// network setting and access right.
    /// </summary>
    public class CDatenaktualisierung_Dateiliste_Stammdaten : CDatenaktualisierung_Dateiliste
    {
        readonly CStammdatenDocumentBase m_Doc;

        public CDatenaktualisierung_Dateiliste_Stammdaten(CAssistentSchritt_DatenaktualisierungBase _Parent, CStammdatenDocumentBase _Doc) : base(_Parent)
        {
            m_Doc = _Doc;
        }

        public override string GetBezeichnung() { return m_Doc.GetProjektTitle() + "-Dateiliste"; }
        public override string GetCommand() { return "XamFileList" + m_Doc.GetServerTyp(); }
        protected override CDatenaktualisierungNetworkProperty GetNetwork() { return m_Doc.GetNetwork(); }
        protected override bool HabeZugangsrecht() { return m_Doc.HabeZugangsrecht(); }
    }

    /// <summary>
    /// The files of a master data document that are new or changed on the server
    /// ("XamFile{Typ}"), stored in the document's folder with its extension.
    /// </summary>
    public class CDatenaktualisierung_DateiContent_Stammdaten : CDatenaktualisierung_StammdatenDateiContent
    {
        readonly CStammdatenDocumentBase m_Doc;

        public CDatenaktualisierung_DateiContent_Stammdaten(CAssistentSchritt_DatenaktualisierungBase _Parent, CDatenaktualisierung_Dateiliste _Dateiliste, CStammdatenDocumentBase _Doc) : base(_Parent, _Dateiliste)
        {
            m_Doc = _Doc;
        }

        public override string GetBezeichnung() { return m_Doc.GetProjektTitle(); }
        public override string GetCommand() { return "XamFile" + m_Doc.GetServerTyp(); }
        protected override string GetSubDirName() { return m_Doc.GetProjektFilesBasePath(); }
        protected override string GetExtension() { return m_Doc.GetProjektFilesExtension(); }
        protected override CDatenaktualisierungNetworkProperty GetNetwork() { return m_Doc.GetNetwork(); }
        protected override CDatenstandInfo GetDatenstandInfo() { return m_Doc.GetDatenstandInfo(); }
        protected override bool HabeZugangsrecht() { return m_Doc.HabeZugangsrecht(); }
    }

    public static class CStammdatenAktualisierung
    {
        /// <summary>
        /// The list step first, then the content step, which waits for the list.
        /// </summary>
        public static void AddTo(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste, CStammdatenDocumentBase Doc)
        {
            var Dateiliste = new CDatenaktualisierung_Dateiliste_Stammdaten(AssistentSchritt, Doc);
            Liste.Add(Dateiliste);
            Liste.Add(new CDatenaktualisierung_DateiContent_Stammdaten(AssistentSchritt, Dateiliste, Doc));
        }
    }
}
