/*
 * Registers two update steps for the absence planner. The list step fetches the month file names
 * with the XamFileListAbwesenheiten command. The content step is handed that list step and fetches
 * the files with XamFileAbwesenheiten. Both steps use the same network setting and data-state
 * entry. The content step parses each answer into CWebServerDataXml_Abwesenheiten, and
 * OnDataLoaded puts its absence list into a new month document that is saved in the Abwesenheiten
 * subdirectory with the XABW extension.
 */
using System.Collections.Generic;
using ObbeNex.Base;
using ObbeNex.Download;
using PelbeRen.Abwesenheiten.DocView;
using PelbeRen.Abwesenheiten.WebServerDataXml;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;
using WebServerBase.DownloadTask;
using WebServerBase.WebServerDataXml;

namespace PelbeRen.Abwesenheiten.Datenaktualisierung
{
    /// <summary>
    /// Direct update of the absence planner: the file list step, then the file content step.
    /// </summary>
    public class CAktualisierungDirect_Abwesenheiten : CAktualisierungDirect
    {
        /// <summary>
        /// The list step comes first, because the content step is built from that list.
        /// </summary>
        public static void AddTo(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
        {
            var Dateiliste = new CDatenaktualisierung_Dateiliste_Abwesenheiten(AssistentSchritt);
            Liste.Add(Dateiliste);
            // The content step receives the same Dateiliste instance that was just added, not a
            // new one.
            Liste.Add(new CDatenaktualisierung_DateiContent_Abwesenheiten(AssistentSchritt, Dateiliste));
        }

        /// <summary>
        /// AddTo is public and static, so the same pair of steps can be added to any step list;
        /// here it fills this direct update's own list.
        /// </summary>
        protected override void AddAktualisierungen(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
        {
            AddTo(AssistentSchritt, Liste);
        }
    }

    /// <summary>
    /// Step that fetches the list of absence month files.
    /// </summary>
    public class CDatenaktualisierung_Dateiliste_Abwesenheiten : CDatenaktualisierung_Dateiliste
    {
        public CDatenaktualisierung_Dateiliste_Abwesenheiten(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent)
        {
        }

        public override string GetBezeichnung()
        {
            return "Abwesenheiten";
        }

        public override string GetCommand()
        {
            return "XamFileListAbwesenheiten";
        }

        protected override CDatenaktualisierungNetworkProperty GetNetwork()
        {
            // The list step and the content step return the same property, so one network setting
            // governs both downloads.
            return CDatenaktualisierungNetworkConfig.Current.m_Abwesenheiten;
        }

        protected override CDatenstandInfo GetDatenstandInfo()
        {
            return CInfoUeberDatenstand.Current.m_PropAbwesenheiten;
        }
    }

    /// <summary>
    /// Downloads the absence month files and stores each one as a CAbwesenheitenMonatDoc.
    /// </summary>
    public class CDatenaktualisierung_DateiContent_Abwesenheiten : CDatenaktualisierung_StammdatenDateiContent_MFBase
    {
        public CDatenaktualisierung_DateiContent_Abwesenheiten(CAssistentSchritt_DatenaktualisierungBase _Parent, CDatenaktualisierung_Dateiliste _Dateiliste) : base(_Parent, _Dateiliste)
        {
        }

        public override string GetBezeichnung()
        {
            return "Abwesenheiten Datei";
        }

        public override string GetCommand()
        {
            return "XamFileAbwesenheiten";
        }

        protected override CDatenaktualisierungNetworkProperty GetNetwork()
        {
            return CDatenaktualisierungNetworkConfig.Current.m_Abwesenheiten;
        }

        protected override CDatenstandInfo GetDatenstandInfo()
        {
            return CInfoUeberDatenstand.Current.m_PropAbwesenheiten;
        }

        protected override string GetDefaultDateiname()
        {
            // The month files have no single default name, just as a CAbwesenheitenMonatDoc
            // without a month has no file name.
            return null;
        }

        protected override string GetSubDirName()
        {
            // The subdirectory and extension are the document's own constants. Saved files
            // therefore land where a CAbwesenheitenMonatDoc with a month looks for them.
            return CAbwesenheitenMonatDoc.BasePath;
        }

        protected override string GetExtension()
        {
            return CAbwesenheitenMonatDoc.Extension;
        }

        protected override CWebServerDataXml GetWebServerDataXml(CDownloadTask Task)
        {
            // OnDataLoaded relies on m_Data being of exactly this type.
            return new CWebServerDataXml_Abwesenheiten(Task);
        }

        /// <summary>
        /// Saves the downloaded month under FName with the document extension.
        /// </summary>
        protected override CSuccessResult OnDataLoaded(CDownloadTaskWebServer_DateiContent DownloadTask, string FName)
        {
            // If m_Data is null or of another type, the step reports an error and saves nothing.
            if (!(DownloadTask.m_Data is CWebServerDataXml_Abwesenheiten Daten))
                return CSuccessResult.Fehler("Interner Fehler: keine Daten im Typ CWebServerDataXml_Abwesenheiten");

            // Passing no month gives the document no file name of its own, so the full name is
            // passed to the save call below.
            var Doc = new CAbwesenheitenMonatDoc(null);
            // The parsed list object itself is assigned to the document, not copied.
            Doc.m_XmlData = Daten.m_XmlAbwesenheitenDoc;
            // For example, FName "Abwesenheiten_2024_03" is saved as "Abwesenheiten_2024_03.XABW".
            return Doc.OnSaveDocumentNow(FName + "." + Doc.GetProjektFilesExtension());
        }
    }
}
