/*
 * Builds the update steps for the documents: each document type in the type list gets a step that
 * fetches its file list and a step that downloads its files, and the second step is handed the
 * first. Both steps ask the type whether the user has access and use the network setting for
 * documents. The download step puts files in the type's folder with the type as extension, and
 * keeps ".AlmeNo" names as they are. All types share one data-status entry.
 */
using System.Collections.Generic;
using PelbeRen.Dokument.Base;
using WebServerBase.Assistenten;
using WebServerBase.Datenaktualisierung;

namespace PelbeRen.Dokument.Datenaktualisierung
{
    /// <summary>
    /// The update of the documents: for every document type the user may see, its file list
    /// (XamFileListDok&lt;type&gt;) and the download of new or changed documents (XamFileDok&lt;type&gt;).
    /// </summary>
    public static class CAktualisierungDirect_AlleDocumente
    {
        public static void AddTo(CAssistentSchritt_DatenaktualisierungBase AssistentSchritt, List<CDatenaktualisierungBase> Liste, T_AktualisiereIndexDB AktualisiereIndexDB)
        {
            // Every type in the list is visited, including ones the user may not see; access is
            // checked later by each step's HabeZugangsrecht.
            foreach (CDocumentTyp Typ in CDocumentTypArray.GetArrayCompleteOhneTrenner())
            {
                // The list step is added before its content step, and the content step gets this
                // same instance, so each type's pair stays together in the step list.
                var Dateiliste = new CDatenaktualisierung_Dateiliste_Dokument(AssistentSchritt, Typ);
                Liste.Add(Dateiliste);
                Liste.Add(new CDatenaktualisierung_DateiContent_Dokument(AssistentSchritt, Dateiliste, Typ));
            }
        }
    }

    public class CDatenaktualisierung_Dateiliste_Dokument : CDatenaktualisierung_Dateiliste
    {
        readonly CDocumentTyp m_Typ;

        public CDatenaktualisierung_Dateiliste_Dokument(CAssistentSchritt_DatenaktualisierungBase _Parent, CDocumentTyp _Typ) : base(_Parent)
        {
            m_Typ = _Typ;
        }

        public override string GetBezeichnung() { return m_Typ.m_PluralName; }
        /// <summary>
        /// For offers the command is "XamFileListDokANG".
        /// </summary>
        public override string GetCommand() { return "XamFileListDok" + m_Typ.m_Type; }
        protected override bool HabeZugangsrecht() { return m_Typ.HabeZugangsrecht(); }
        protected override CDatenaktualisierungNetworkProperty GetNetwork() { return CDatenaktualisierungNetworkConfig.Current.m_Dokumente; }
    }

    public class CDatenaktualisierung_DateiContent_Dokument : CDatenaktualisierung_StammdatenDateiContent
    {
        readonly CDocumentTyp m_Typ;

        public CDatenaktualisierung_DateiContent_Dokument(CAssistentSchritt_DatenaktualisierungBase _Parent, CDatenaktualisierung_Dateiliste _Dateiliste, CDocumentTyp _Typ) : base(_Parent, _Dateiliste)
        {
            m_Typ = _Typ;
        }

        public override string GetBezeichnung() { return m_Typ.m_PluralName + " Dateien"; }
        /// <summary>
        /// For offers the command is "XamFileDokANG", which pairs with the list command of the same
        /// type.
        /// </summary>
        public override string GetCommand() { return "XamFileDok" + m_Typ.m_Type; }
        protected override bool HabeZugangsrecht() { return m_Typ.HabeZugangsrecht(); }
        protected override CDatenaktualisierungNetworkProperty GetNetwork() { return CDatenaktualisierungNetworkConfig.Current.m_Dokumente; }
        /// <summary>
        /// The data status is shared by all document types, not kept per type.
        /// </summary>
        protected override ObbeNex.Base.CDatenstandInfo GetDatenstandInfo() { return PelbeRen.CInfoUeberDatenstand.Current.m_PropDokumente; }
        /// <summary>
        /// A new document is created on each call only to read the type's folder; for ANG this is
        /// "ANG".
        /// </summary>
        protected override string GetSubDirName() { return m_Typ.CreateDoc().GetProjektFilesBasePath(); }
        protected override string GetExtension() { return m_Typ.CreateDoc().GetProjektFilesExtension(); }

        /// <summary>A photo documentation among the type's files (listed with its extension *.AlmeNo) keeps it.</summary>
        protected override string GetLokalerDateiname(string Name)
        {
            // A name such as "Foto.AlmeNo" is kept unchanged; any other name goes through the base
            // naming.
            return Name.EndsWith(".AlmeNo", System.StringComparison.OrdinalIgnoreCase) ? Name : base.GetLokalerDateiname(Name);
        }
    }
}
