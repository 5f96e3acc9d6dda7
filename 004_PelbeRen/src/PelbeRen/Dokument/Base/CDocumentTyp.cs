using System;
using System.Collections.Generic;
using System.Linq;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Pages;
using PelbeRen.Dokument.DocView;
using PelbeRen.Pages;
using WebServerBase.Zugriffsrechte;

namespace PelbeRen.Dokument.Base
{
    /// <summary>
    /// Whether a data update also rebuilds the index of the local documents. The app keeps no
    /// separate index (the document lists read their folders), so only Ja is used.
    /// </summary>
    public enum T_AktualisiereIndexDB
    {
        Ja
    }

    /// <summary>
    /// A kind of document from the office (offer, contact, ...): its short type (folder and file
    /// extension), its names, and the document class that reads it.
    /// </summary>
    public abstract class CDocumentTyp
    {
        public string m_Type;
        public string m_PluralName;
        public string m_SingularName;

        public CDocumentTyp(string _Type, string _PluralName, string _SingularName)
        {
            m_Type = _Type;
            m_PluralName = _PluralName;
            m_SingularName = _SingularName;
        }

        public abstract CDokumentBaseDoc CreateDoc();

        /// <summary>
        /// The documents of this type on the device, by name; with bMitFotoDokus also the photo
        /// documentations (*.AlmeNo) that came with them, as a file list shows them.
        /// </summary>
        public List<MFFSFile> GetDateien(bool bMitFotoDokus)
        {
            CDokumentBaseDoc Doc = CreateDoc();
            string Ext = "." + Doc.GetProjektFilesExtension();
            return Doc.GetDocumentFolder().Files
                .Where(f => f.Name.EndsWith(Ext, StringComparison.OrdinalIgnoreCase) || (bMitFotoDokus && f.Name.EndsWith(".AlmeNo", StringComparison.OrdinalIgnoreCase)))
                .OrderBy(f => f.Name).ToList();
        }

        /// <summary>
        /// Documents other than contacts need the right "Dokumente außer Kontakte".
        /// </summary>
        public virtual bool HabeZugangsrecht()
        {
            return CZugangsrecht.Current.ZugangsInformation_Dokument.m_HabeZugangAusserKontakte;
        }

        /// <summary>
        /// Adds a start button that opens the list of this type's documents, if the user may see
        /// them.
        /// </summary>
        public void AddFlatStartPageButton(PageWithStartButtons Page, string IconID)
        {
            if (!HabeZugangsrecht())
                return;
            Page.m_StartbuttonsHelper.AddFlatStartButton(m_PluralName, () => Page.StartNewPage(new CViewDokumentListe(this)), MainPage.GetMFMobilImage(IconID));
        }
    }

    public class CDocumentTyp_Knt : CDocumentTyp_TxtBase
    {
        public static readonly CDocumentTyp_Knt This = new CDocumentTyp_Knt();
        CDocumentTyp_Knt() : base("KNT", "Kontakte", "Kontakt") { }

        /// <summary>
        /// Contacts are open to every user.
        /// </summary>
        public override bool HabeZugangsrecht()
        {
            return true;
        }
    }

    public class CDocumentTyp_PRJ : CDocumentTyp_TxtBase
    {
        public static readonly CDocumentTyp_PRJ This = new CDocumentTyp_PRJ();
        CDocumentTyp_PRJ() : base("PRJ", "Projekte", "Projekt") { }

        /// <summary>Direct access as in CDatenaktualisierung_FilenameList_PRJ (else only the name list).</summary>
        public override bool HabeZugangsrecht()
        {
            return base.HabeZugangsrecht() && CZugangsrecht.Current.ZugangsInformation_Projekte.m_MainZugang;
        }
    }

    public class CDocumentTyp_MFW : CDocumentTyp_TxtBase
    {
        public static readonly CDocumentTyp_MFW This = new CDocumentTyp_MFW();
        CDocumentTyp_MFW() : base("MFW", "Wartungen", "Wartung") { }

        /// <summary>Direct access as in CDatenaktualisierung_FilenameList_MFW (else only the name list).</summary>
        public override bool HabeZugangsrecht()
        {
            return base.HabeZugangsrecht() && CZugangsrecht.Current.ZugangsInformation_Wartungen.m_MainZugang;
        }
    }

    public class CDocumentTyp_MFO : CDocumentTyp_TxtBase
    {
        public static readonly CDocumentTyp_MFO This = new CDocumentTyp_MFO();
        CDocumentTyp_MFO() : base("MFO", "Objekte", "Objekt") { }
    }

    public class CDocumentTyp_REP : CDocumentTyp_TxtBase
    {
        public static readonly CDocumentTyp_REP This = new CDocumentTyp_REP();
        CDocumentTyp_REP() : base("REP", "Reparaturen", "Reparatur") { }

        public override bool HabeZugangsrecht()
        {
            return CZugangsrecht.Current.ZugangsInformation_Dokument.m_HabeZugangReparatur;
        }

        public CDokumentBaseDoc CreateRepDoc()
        {
            return CreateDoc();
        }
    }

    /// <summary>
    /// The document types in the order of the type choice.
    /// </summary>
    public class CDocumentTypListe : List<CDocumentTyp>
    {
        public CDocumentTyp DocumentTyp_ANG => Find(t => t.m_Type == "ANG");
    }

    public static class CDocumentTypArray
    {
        static readonly CDocumentTypListe m_Liste = new CDocumentTypListe
        {
            new CDocumentTyp_MitPos("ANG", "Angebote", "Angebot"),
            new CDocumentTyp_MitPos("AUF", "Aufträge", "Auftrag"),
            new CDocumentTyp_MitPos("RE", "Rechnungen", "Rechnung"),
            CDocumentTyp_PRJ.This,
            CDocumentTyp_MFW.This,
            CDocumentTyp_MFO.This,
            CDocumentTyp_REP.This,
            CDocumentTyp_Knt.This
        };

        public static CDocumentTypListe GetArrayCompleteOhneTrenner()
        {
            return m_Liste;
        }
    }
}
