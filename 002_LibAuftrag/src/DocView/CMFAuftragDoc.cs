/*
 * Holds one order's data as an XML element tree and the single view created for it, and supplies
 * the project file extension and title to the document framework. Loading and saving go through
 * UpdateRootComponents, which attaches the order data to the shared root after the base
 * components. Other code can collect the diary documents that belong to this order from the mobile
 * projects folder, set up a time-sheet entry from the order's personnel, and look up addresses.
 * GetAdresse reads through the stored view, so CreateView must have run first.
 */
using System;
using System.Collections.Generic;

using ObbeNex.Base;
using ObbeNex.DocView;
using ObbeNex.XMLHelper;

using ObbeNex.AcrIOReplacement;
using PelbeRen.BstPlaner.XMLElement;

namespace LibAuftrag.DocView
{
    //  *************************************  CMFAuftragDoc  ***************************************

    public class CMFAuftragDoc : JobBasedPrgBase.CJobBasedDocBase
    {

        /// <summary>
        /// Returned by GetProjektFilesExtension.
        /// </summary>
        public const string         m_Extension = "xmfa";

        /// <summary>
        /// Filled and written back by UpdateRootComponents; also read by InitStdZettelEingabe and
        /// by the default branch of GetAdresse.
        /// </summary>
        internal LibAuftrag.XMLElement.XMLElementAuftrag  m_Data = new LibAuftrag.XMLElement.XMLElementAuftrag("");
        internal bool                                     m_bModifiedAfterLastRead;
        /// <summary>
        /// Set only by CreateView; GetAdresse dereferences it without a null check.
        /// </summary>
        internal CMFAuftragView                           m_MFAuftragView = null;

        /// <summary>
        /// Starts as null and is handed unchanged to the personnel setup in InitStdZettelEingabe.
        /// </summary>
        internal XmlElementBstPlaner                      m_ViaBstPlaner = null;

        //  ---------------------------------- constructor and method set - document --------------------------------------


        public             CMFAuftragDoc()
        {
            RootName = "MFAuftrag";
        }
        public override CView CreateView()
        {
            // The view is kept so that later calls such as GetAdresse can reach its data.
            m_MFAuftragView = CreateMFAuftragView();
            return m_MFAuftragView;
        }
        /// <summary>
        /// A derived document can override this to supply a derived view, which CreateView still
        /// stores.
        /// </summary>
        internal virtual CMFAuftragView CreateMFAuftragView()
        {
            return new CMFAuftragView(this);
        }

        public override string GetProjektFilesExtension()
        {
            return m_Extension;
        }
        public override string GetProjektTitle()
        {
            return "MF Auftrag mobil";
        }

        protected override ObbeNex.AssistentBase.CAssistentMainPage_NewDocument CreateNewDocumentAssistent()
        {
            return null;
        }

        //  ------------------------------------------  conversion methods -----------------------------------------------
        internal List<CBautagebuchDoc> GetAlleBautagebuecherNow(CBautagebuchView BtbView)
        {
            List<CBautagebuchDoc>     ListForReturn = new List<CBautagebuchDoc>();
            // Only the top level of this folder is scanned; subfolders are not searched.
            MFFSDirectory             CurrDir = CFileSystem.CreateSubdirectory(MFFSFileSystem.Current.AppData, "ProjekteMobil");
            foreach (MFFSFile File in CurrDir.Files)
            {
                // The extension is matched case-insensitively first, so the membership check only
                // runs on diary files.
                if (CCompare.CompareNoCase(CFileHelper.GetExtension(File.FullName), CBautagebuchDoc.m_FilesExtension) == 0)
                    if (LibAuftrag.Pages.PageBautagebuecher.GehoertBautagebuchZuAuftrag(this, File.FullName))
                    {
                        string      BtbFilename = CFileHelper.GetFilename(File.FullName);
                        // If the file is the diary already open in the given view, that in-memory
                        // instance is returned instead of a second copy loaded from disk. Only the
                        // file names are compared, case-insensitively.
                        if (BtbView != null    &&    CCompare.CompareNoCase(BtbFilename, BtbView.m_Bautagebuch.m_Filename) == 0)
                            ListForReturn.Add(BtbView.m_Bautagebuch);
                        else
                        {
                            CBautagebuchDoc     BtbDoc = new CBautagebuchDoc();
                            // The flag is set before opening, so the load already sees it.
                            BtbDoc.m_bIsMobilePath = true;
                            // A diary that fails to open is left out without an error, so the list
                            // can be empty.
                            if (CSuccessResult.Success(BtbDoc.OnOpenDocumentNow(BtbFilename)))
                                ListForReturn.Add(BtbDoc);
                        }
                    }
            }
            return ListForReturn;
        }

        //  --------------------------------------- overrides methods (load, save) -------------------------------------
        public override void UpdateRootComponents(XmlElementRoot Root, bool bSave, int Version)
        {
            // The base components are handled first; bSave and Version are not passed on, so the
            // same call on the order data serves both loading and saving.
            base.UpdateRootComponents(Root, bSave, Version);
            m_Data.UpdateComponentsForLoadOrSave(Root);
        }
        public override CSuccessResult OnOpenDocumentNow(string _Filename)
        {
            return base.OnOpenDocumentNow(_Filename);
        }

        //  -------------------------------------------overrides methods (edit) ------------------------------------------
        public virtual void InitStdZettelEingabe(PelbeRen.ZeitmgmtStdZettel.DocView.CStdZettelView_EditBase Eingabe)
        {
            m_Data.m_Personal.InitStdZettelEingabe(Eingabe, m_ViaBstPlaner);
        }
        internal virtual string GetBasisnameFuerBautagebuch(string Filename)
        {
            // For example, "Bau12.ext" gives "Bau12".
            return CFileHelper.GetFilenameWithoutExtension(Filename);
        }
        internal PelbeRen.ZeitmgmtBase.XMLElement.XmlElementBstAnschrift GetAdresse(LibAuftrag.MobilFormular.T_MobilFormular_AdresseTyp Typ)
        {
            // The site item is found by the site ID in the view's document, and the lookup runs
            // even for the default case. If no item matches, both contact cases return null.
            PelbeRen.ZeitmgmtBase.XMLElement.XmlElementBaustellenItem    Item = PelbeRen.ZeitmgmtBase.Base.CSeriennummernHelper.Current.GetBaustellenItemZuID(m_MFAuftragView.m_MFAuftrag.m_Data.m_BstID.Value);
            switch (Typ)
            {
                case LibAuftrag.MobilFormular.T_MobilFormular_AdresseTyp.Anschrift_AGeber:
                    if (Item == null)   return null;
                    return Item.m_XmlAnschrift_AufGeber;
                case LibAuftrag.MobilFormular.T_MobilFormular_AdresseTyp.Anschrift_Architekt:     
                    if (Item == null)   return null;
                    return Item.m_XmlAnschrift_Architekt;
                default:                                              
                    // Builds a new address element from this document's own site address text; it
                    // is not stored anywhere.
                    return new PelbeRen.ZeitmgmtBase.XMLElement.XmlElementBstAnschrift("") { m_XmlAdresse = { Value = m_Data.m_BstAdresse.GetAnschrift() } };
            }
        }
    }
}
