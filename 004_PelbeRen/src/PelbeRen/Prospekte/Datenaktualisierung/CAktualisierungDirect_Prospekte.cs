/*
 * Builds the brochure update from a file-list step and a content step that reads from that list.
 * The list step fetches recursively and takes its access right and network setting from
 * CProspektDoc. The content step takes its folder and extension from CProspektDoc and, as built
 * here, only renews files already on the device. AddTo adds both steps in that order, and
 * CAktualisierungDirect_Prospekte runs that pair as a standalone update.
 */
using System.Collections.Generic;
using ObbeNex.Base;
using PelbeRen.Prospekte.DocView;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;

namespace PelbeRen.Prospekte.Datenaktualisierung
{
    /// <summary>The brochure list of the server with its sub-folders ("XamFileListProspekte").</summary>
    public class CDatenaktualisierung_Dateiliste_Prospekte : CDatenaktualisierung_Dateiliste
    {
        public CDatenaktualisierung_Dateiliste_Prospekte(CAssistentSchritt_DatenaktualisierungBase _Parent) : base(_Parent) { }

        public override string GetBezeichnung() { return "Prospekte-Dateiliste"; }
        public override string GetCommand() { return "XamFileListProspekte"; }
        /// <summary>
        /// Recursive, so the list also covers the sub-folders.
        /// </summary>
        protected override bool GetHttpEntityRecursive() { return true; }
        protected override CDatenaktualisierungNetworkProperty GetNetwork() { return CProspektDoc.GetNetwork(); }
        /// <summary>
        /// Each call uses a new CProspektDoc, which reads the brochure browser entry of the current
        /// access rights.
        /// </summary>
        protected override bool HabeZugangsrecht() { return new CProspektDoc().HabeZugangsrecht(); }
    }

    /// <summary>
    /// Brochure files ("XamFileProspekte"). Brochures are fetched when the user picks them in the
    /// server's list; the regular update only renews the brochures already held.
    /// </summary>
    public class CDatenaktualisierung_DateiContent_Prospekte : CDatenaktualisierung_StammdatenDateiContent
    {
        public CDatenaktualisierung_DateiContent_Prospekte(CAssistentSchritt_DatenaktualisierungBase _Parent, CDatenaktualisierung_Dateiliste _Dateiliste) : base(_Parent, _Dateiliste)
        {
            // The download page sets this back to false on its own content step, so only that path
            // fetches brochures not yet on the device.
            m_bUpdateOnlyExistentFiles = true;
        }

        public override string GetBezeichnung() { return "Prospekte"; }
        public override string GetCommand() { return "XamFileProspekte"; }
        /// <summary>
        /// Folder and extension come from CProspektDoc, so the downloaded files match the folder
        /// and extension the document uses.
        /// </summary>
        protected override string GetSubDirName() { return new CProspektDoc().GetProjektFilesBasePath(); }
        protected override string GetExtension() { return new CProspektDoc().GetProjektFilesExtension(); }
        protected override CDatenaktualisierungNetworkProperty GetNetwork() { return CProspektDoc.GetNetwork(); }
        protected override CDatenstandInfo GetDatenstandInfo() { return CInfoUeberDatenstand.Current.m_PropProspekte; }
        protected override bool HabeZugangsrecht() { return new CProspektDoc().HabeZugangsrecht(); }
    }

    public class CAktualisierungDirect_Prospekte : CAktualisierungDirect
    {
        public static void AddTo(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
        {
            var Dateiliste = new CDatenaktualisierung_Dateiliste_Prospekte(AssistentSchritt);
            // The list goes in before the content step, which is built on it.
            Liste.Add(Dateiliste);
            Liste.Add(new CDatenaktualisierung_DateiContent_Prospekte(AssistentSchritt, Dateiliste));
        }

        protected override void AddAktualisierungen(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste)
        {
            AddTo(AssistentSchritt, Liste);
        }
    }
}
