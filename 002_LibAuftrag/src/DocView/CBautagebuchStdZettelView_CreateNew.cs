/*
 * Lets the user enter a new time in a Bautagebuch. Each new item is an XmlElementBtbStdZettelItem,
 * optionally tied to one Leistung, and overlaps are checked against the diary's full time list;
 * staff selection is handed to the order's personnel data. Before the base data load, it reads
 * every Bautagebuch file in the app's ProjekteMobil folder to find the latest end time entered
 * today, which InitStartzeit uses as the start when the base leaves it empty. Which tabs appear
 * depends on Regiemodus, an access right and whether a Leistung is fixed.
 */
using LibAuftrag.Tab;
using LibAuftrag.XMLElement;
using PelbeRen.ZeitmgmtBase.Base;
using PelbeRen.ZeitmgmtStdZettel.DocView;
using PelbeRen.ZeitmgmtStdZettel.Pages;
using PelbeRen.ZeitmgmtStdZettel.XMLElement;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Base;
using ObbeNex.Pages;
using System.Collections.Generic;
using WebServerBase.Zugriffsrechte;
using Xamarin.Forms;

namespace LibAuftrag.DocView
{
    class CBautagebuchStdZettelView_CreateNew : CStdZettelView_CreateNew
    {
        CBautagebuchStdZettelDoc_CreateNew m_BTBParentDoc;
        XmlElementSingleLeistung m_BucheAufLeistung;
        /// <summary>
        /// Latest end time among today's entries across all Bautagebuch files found in the
        /// ProjekteMobil folder; stays null when there is none.
        /// </summary>
        T_Zeit m_LetzteEndezeitHeuteAllerBautagebuecher;
        public CBautagebuchStdZettelView_CreateNew(CBautagebuchStdZettelDoc_CreateNew _Doc, XmlElementSingleLeistung _BucheAufLeistung = null)
            : base(_Doc)
        {
            m_BTBParentDoc = _Doc;
            m_BucheAufLeistung = _BucheAufLeistung;

            // The order's setup runs at the end of the constructor, after the base constructor and
            // after both fields are set.
            m_BTBParentDoc.m_Bautagebuch.m_MFAuftrag.InitStdZettelEingabe(this);
        }
        /// <summary>
        /// The overlap check uses the Bautagebuch's m_StdZettelGesamt list, not only the entries of
        /// this document.
        /// </summary>
        protected override bool UeberschneidetMit(XmlElementStdZettelItem NewItem, out string ItemText)
        {
            var LL = m_BTBParentDoc.m_Bautagebuch.m_StdZettelGesamt;
            return base.UeberschneidetMit(NewItem, LL, out ItemText);
        }
        protected override CTabHeaderCtrlItem_Zeiten CreateTabZeiten()
        {
            return new LibAuftrag.Tab.CTabHeaderCtrlItem_BautagebuchZeiten(m_BTBParentDoc.m_Bautagebuch, this, m_BTBParentDoc.m_Bautagebuch.m_MFAuftrag.m_Data.m_Personal);
        }

        protected override CTabHeaderCtrlItem_Mitarbeiter CreateTabMitarbeiter()
        {
            return new CTabHeaderCtrlItem_BautagebuchMitarbeiter(this);

        }

        /// <summary>
        /// The personnel data gets the first chance to fill the staff IDs from a fixed preset; only
        /// when it returns false does the base version run.
        /// </summary>
        protected override void InitMitAngIDArrayVonFesterVorgabe(XmlElementStdZettelItem NewItem)
        {
            if (!m_BTBParentDoc.m_Bautagebuch.m_MFAuftrag.m_Data.m_Personal.InitMitAngIDArrayVonFesterVorgabe(this, NewItem))
            {
                base.InitMitAngIDArrayVonFesterVorgabe(NewItem);
            }
        }

        protected override bool InitMitAngIDArrayFuerBeliebigeMitarbeiter(XmlElementStdZettelItem NewItem)
        {
            return m_BTBParentDoc.m_Bautagebuch.m_MFAuftrag.m_Data.m_Personal.InitMitAngIDArrayFuerBeliebigeMitarbeiter(this, NewItem);
        }



        public override bool HabeMitAngAuswahlAlsStandardFestlegen()
        {
            return m_BTBParentDoc.m_Bautagebuch.m_MFAuftrag.m_Data.m_Personal.HabeMitAngAuswahlAlsStandardFestlegen(this);
        }
        public override bool ShowMitAngInAuswahl(string Name)
        {
            return m_BTBParentDoc.m_Bautagebuch.m_MFAuftrag.m_Data.m_Personal.ShowMitAngInAuswahl(this, Name);
        }

        /// <summary>
        /// The hours-type tab needs both conditions: Regiemodus off and the access right for all
        /// hour types set. If either fails, no tab is added.
        /// </summary>
        protected override void AddTabStundenart(IList<ITabbedDialogBaseTab> Array)
        {
            if (!m_BTBParentDoc.m_Bautagebuch.m_bRegiemodus)
            {
                if (Base.CZugangsrechtAuftrag.Current.ZugangsInformation_MobileAuftraege.m_bAlleStundenArten.m_Value)
                {
                    base.AddTabStundenart(Array);
                }
            }
        }

        /// <summary>
        /// Does not call the base, so nothing is added to the tab list.
        /// </summary>
        protected override void AddTabBaustelle(IList<ITabbedDialogBaseTab> Array)
        {

        }

        /// <summary>
        /// When the view was opened for a Leistung with a non-empty guid, the Leistung tab is
        /// skipped, since CreateNewStdZettelItem already copies that guid. A null Leistung or an
        /// empty guid keeps the base tab.
        /// </summary>
        protected override void AddTabLeistung(IList<ITabbedDialogBaseTab> Array)
        {
            if (m_BucheAufLeistung != null && !string.IsNullOrEmpty( m_BucheAufLeistung.m_XmlLeistungGuid.Value))
            {
                return;
            }
            base.AddTabLeistung(Array);
        }

        /// <summary>
        /// A given Leistung's guid is copied even when it is empty. Without a Leistung, the new
        /// item keeps its default guid value.
        /// </summary>
        protected override XmlElementStdZettelItem CreateNewStdZettelItem()
        {
            XmlElementBtbStdZettelItem Item = new XmlElementBtbStdZettelItem();
            if (m_BucheAufLeistung!=null)
            {
                Item.m_XmlLeistungGuid.Value = m_BucheAufLeistung.m_XmlLeistungGuid.Value;
            }
            return Item;
        }

        /// <summary>
        /// Runs the file scan before the base load. Only files whose extension matches
        /// CBautagebuchDoc.m_FilesExtension, ignoring case, are opened, and files that fail to open
        /// are skipped.
        /// </summary>
        protected override void LadeDaten_CanBlock()
        {

            var Today = T_Datum.Now;
            foreach (var x in CFileSystem.CreateSubdirectory(MFFSFileSystem.Current.AppData, "ProjekteMobil").Files)
            {
                new T_Datum().InitFrom(x.GetLastWriteTimeUTC());
                if (CCompare.CompareNoCase(CFileHelper.GetExtension(x.FullName), CBautagebuchDoc.m_FilesExtension) == 0)
                {
                    CBautagebuchDoc BTB = new CBautagebuchDoc();
                    if (CSuccessResult.Success(BTB.OnOpenDocumentNow(x.FullName)))
                    {
                        foreach (var z in BTB.m_StdZettel.GetList())
                        {
                            // Only entries dated today count. Example: today's entries ending
                            // 10:30 in one diary and 14:15 in another leave 14:15 as the stored
                            // end time.
                            if (z.GetDatum().Compare(Today) == 0)
                            {
                                T_Zeit Ende = z.GetEndeZeit();
                                // The null check comes first, so the first match is taken as is;
                                // later matches replace it only when they are strictly later.
                                if (m_LetzteEndezeitHeuteAllerBautagebuecher == null
                                    ||  m_LetzteEndezeitHeuteAllerBautagebuecher.Compare(Ende)<0)
                                {
                                    m_LetzteEndezeitHeuteAllerBautagebuecher = Ende;
                                }
                            }
                        }
                    }

                }
            }
            base.LadeDaten_CanBlock();
        }

        /// <summary>
        /// The base proposal wins. The diary-wide end time is only a fallback and can itself be
        /// null when no entry from today was found.
        /// </summary>
        public override void InitStartzeit(ref ObbeNex.Base.T_Zeit Start, XmlElementStdZettelItem BestItem)
        {
            base.InitStartzeit(ref Start, BestItem);
            if (Start == null)
            {
                Start = m_LetzteEndezeitHeuteAllerBautagebuecher;
            }
        }


        CHinweisRegiestundenHelper m_HinweisRegiestunden;
        /// <summary>
        /// Base content is added only through the callback given to the helper, with the cached
        /// helper passed by ref.
        /// </summary>
        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            CHinweisRegiestundenHelper.AddContent(ref m_HinweisRegiestunden,
                Parent,
                m_BTBParentDoc.m_Bautagebuch,
               () =>
               {
                   base.AddContent(bIsHoriz, Parent);
               });
        }
    }
}
