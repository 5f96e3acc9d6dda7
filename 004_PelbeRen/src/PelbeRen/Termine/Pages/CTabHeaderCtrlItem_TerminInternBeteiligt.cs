/*
 * Edit tab for an appointment's internal participants. InitFrom turns the appointment's user list
 * into the initial name selection. HasData checks the current selection against the signed-in
 * user's access rights before the data is taken over. OnUpdateData hands the appointment's user
 * list to the base class. The rights are read from CZugangsrecht.Current on every check.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

using ObbeNex;
using ObbeNex.Base;
using ObbeNex.Pages;
using ObbeNex.Controls;
using PelbeRen.Termine.DocView;
using PelbeRen.Termine.XMLElement;
using WebServerBase.Zugriffsrechte;
using PelbeRen.ZeitmgmtBase.Pages;
using PelbeRen.Nutzer.XMLElement;

namespace PelbeRen.Termine.Pages
{
    class CTabHeaderCtrlItem_TerminInternBeteiligt : CTabHeaderCtrlItem_MitAngBase, PelbeRen.Termine.Base.ITabEditTerminItem
    {
        public CTabHeaderCtrlItem_TerminInternBeteiligt(PageBaseWithProgress _Parent) : base(_Parent, "Interne")
        {
            m_bNeedData = true;
        }

        /// <summary>
        /// Compares each selected item's text with the current user's name using string.Equals,
        /// which is exact and case-sensitive. It stops at the first match, and an empty list gives
        /// false.
        /// </summary>
        bool BinIchSelektiert(List<CNutzerSelItem> Sel)
        {
            string sNutzer = CZugangsrecht.Current.ZugangsInformation_BearbeiterInfos.m_Nutzer;
            foreach (CNutzerSelItem it in Sel)
            {
                if (it.GetText().Equals(sNutzer))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Error text is filled only on failure. With "appointments without assignment" allowed, an
        /// empty selection passes at once and skips the own-participation check. Without that
        /// right, an empty selection fails. A non-empty selection must then contain the current
        /// user unless "other users' appointments" is allowed.
        /// </summary>
        public override bool HasData(out string Fehlermeldung)
        {
            List<CNutzerSelItem> Sel = GetSelectedItems();

            Fehlermeldung = "";
            if (CZugangsrecht.Current.ZugangsInformation_Termine.m_HabeTermineOhneZuordnung)
            {
                if (Sel.Count == 0) { return true; }
            }
            else
            {
                if (Sel.Count == 0)
                {
                    Fehlermeldung = "Zugangsrecht nur für Termine mit mindestens einem intern Beteiligten";
                    return false;
                }
            }
            if (!CZugangsrecht.Current.ZugangsInformation_Termine.m_HabeTermineAndererNutzer)
            {
                if (!BinIchSelektiert(Sel))
                {
                    Fehlermeldung = "Zugangsrecht nur für Termine wenn \"ich\" beteiligt";
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only the names are used for the initial selection, so two users with the same name give
        /// duplicate entries in lNamen.
        /// </summary>
        public void InitFrom(CTerminView_EditBase _Parent, XmlElementTermin InitalItem)
        {
            List<string> lNamen = new List<string>();
            foreach (XMLElementNutzer it in InitalItem.m_XmlNutzerArray.GetList())
            {
                lNamen.Add(it.GetName());
            }
            SetInitialeSelection(lNamen);
        }

        public CSuccessResult OnUpdateData(CTerminView_EditBase _Parent, XmlElementTermin Item)
        {
            // Always reports OK; the access-rights check lives in HasData and is not repeated
            // here.
            InitFromSel(Item.m_XmlNutzerArray.GetList());
            return CSuccessResult.OK();
        }
    }
}
