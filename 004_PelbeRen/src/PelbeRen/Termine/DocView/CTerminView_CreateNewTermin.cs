/*
 * Creation dialogs for appointments. When m_KundenDirekt has entries before the tabs are built,
 * the customer tab is replaced by one that lists only those customers for selection; on save, the
 * selected ones are appended to the appointment's customer array.
 */
using PelbeRen.InterneMail.Pages;
using PelbeRen.Kunden.XMLElement;
using PelbeRen.Termine.Base;
using PelbeRen.Termine.XMLElement;
using ObbeNex.Base;
using ObbeNex.Pages;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace PelbeRen.Termine.DocView
{
    class CTabHeaderCtrlItem_TerminKundenDirekt : CTabHeaderCtrlItem_KundenDirekt, ITabEditTerminItem
    {
        public CTabHeaderCtrlItem_TerminKundenDirekt(CTerminView_CreateNewTermin _Parent)
            : base(_Parent)
        {
            // Each customer is wrapped once at construction, so customers added to m_KundenDirekt
            // later do not appear in the tab.
            foreach (XmlElementKunde Kunde in _Parent.m_KundenDirekt)
            {
                m_Data.Add(new CKundeDirekt(Kunde));
            }
        }

        /// <summary>
        /// The tab takes nothing from the initial item and starts from its own list.
        /// </summary>
        public void InitFrom(CTerminView_EditBase _Parent, XmlElementTermin InitalItem)
        {
        }

        /// <summary>
        /// Only customers marked as selected are appended, and the result is always OK.
        /// </summary>
        public CSuccessResult OnUpdateData(CTerminView_EditBase _Parent, XmlElementTermin Item)
        {
            foreach (CKundeDirekt Kunde in m_Data)
            {
                if (Kunde.m_bKundeAusgewaehlt)
                {
                    Item.m_XmlKundenArray.GetList().Add(Kunde.m_Kunde);
                }
            }
            return CSuccessResult.OK();
        }
    }
    
    public class CTerminView_CreateNewTermin : CTerminView_CreateNewBase
    {
        public List<XmlElementKunde> m_KundenDirekt = new List<XmlElementKunde>();

        public CTerminView_CreateNewTermin(CTerminDoc TerminDoc)
            : base(TerminDoc, "Termin")
        {
        }

        /// <summary>
        /// The choice depends only on whether m_KundenDirekt is empty at the time the tabs are
        /// built.
        /// </summary>
        protected override void AddTabKunden ( IList<ITabbedDialogBaseTab>  Array)
        {
            if (m_KundenDirekt.Count > 0)
            {
                AddTab<CTabHeaderCtrlItem_TerminKundenDirekt>(Array, new CTabHeaderCtrlItem_TerminKundenDirekt(this));

            }
            else
            {
                base.AddTabKunden(Array);
            }
        }
    }
}
