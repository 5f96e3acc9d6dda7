/*
 * Lists the absence entries held by a detail filter, as a read-only page with a close shortcut and
 * no menu entries. The constructor fills a fresh CAbwesenheitenDoc with the filter's m_Daten.
 * BuildListData runs on a background task: it groups the same entries by date in a
 * CAbwesenheitenTagListe, then has the document build m_AbwesenheitenDataListe from those groups.
 * Both the page subtitle and the data come from the same filter object.
 */
using PelbeRen.Abwesenheiten.Base;
using PelbeRen.Abwesenheiten.DocView;
using PelbeRen.Abwesenheiten.XMLElement;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PelbeRen.Abwesenheiten.Pages
{
    internal class UeberblickAbwesenheitenDetailsPage : CAbwesenheitenView
    {
        CDetailFilter m_DetailFilter;

        public UeberblickAbwesenheitenDetailsPage(CDetailFilter _DetailFilter) : base(null)
        {
            m_DetailFilter = _DetailFilter;

            m_bHasShortcutPageSchliessen = true;
            m_ToolbarOben.m_bHasMenuOption = false;

            m_AbwesenheitenDoc = new CAbwesenheitenDoc();
            // The filter's entries must already be collected when the page is constructed, because
            // the document's list is filled from m_Daten only here.
            m_AbwesenheitenDoc.m_XmlData.GetList().AddRange(m_DetailFilter.m_Daten);

            m_AktualisierungDirect = null;
        }

        public override string GetPageSubTitle()
        {
            return m_DetailFilter.GetFilterAlsText(" ");
        }

        protected override void AddContent_MainGridCtrl(bool bIsHoriz, StackLayout Parent)
        {
            m_ListCtrl.AddTo(Parent);
        }

        protected override Task BuildListData()
        {
            return Task.Run(() =>
            {
                CAbwesenheitenTagListe Liste_DatumJePerson = new CAbwesenheitenTagListe();
                foreach (XmlElementAbwesenheit Aw in m_DetailFilter.m_Daten)
                {
                    // GetOrCreate yields one bucket per date, so entries sharing a date are
                    // inserted into the same bucket, whatever person they belong to.
                    Liste_DatumJePerson.GetOrCreate(Aw.m_XmlDatum.Value)
                        .Insert(Aw);
                }

                m_AbwesenheitenDoc.BuildAbwesenheitenDataListeFrom(m_AbwesenheitenDataListe, Liste_DatumJePerson, false);
            });
        }


        /// <summary>
        /// Both menu hooks are left empty, so the page shows no shortcut or menu entries beyond
        /// what the constructor enables.
        /// </summary>
        protected override void AddShortcutMenueEintraege()
        {
        }

        protected override void AddMenueEintraege()
        {
        }

    }
}
