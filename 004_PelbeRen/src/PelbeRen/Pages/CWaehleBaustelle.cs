/*
 * Lets the weather page pick a construction site. PageWetterMFMobil adds a "Baustelle" menu button
 * that opens CWaehleBaustelle, a dialog with one tab. That tab forwards the chosen item back to
 * the dialog. The dialog stores the site in the parent's Baustelle field and closes, and
 * PageWetterMitBaustelleBase.GetLocationNow then uses that site instead of its default lookup.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using FenveLio.Wetter;
using ObbeNex.Base;
using ObbeNex.XMLHelper;
using ObbeNex.DocView;
using ObbeNex.Pages;
using ObbeNex.Controls;
using PelbeRen.ZeitmgmtBase.XMLElement;
using PelbeRen.ZeitmgmtStdZettel.Pages;

namespace PelbeRen.Pages
{
    class CTabHeaderCtrlItem_BaustellenWahl : CTabHeaderCtrlItem_Baustelle
    {
        private CWaehleBaustelle m_WaehleBaustelle;

        public CTabHeaderCtrlItem_BaustellenWahl(CWaehleBaustelle _Parent) : base(_Parent, null)
        {
            m_WaehleBaustelle = _Parent;
        }

        /// <summary>
        /// Passes the selection up to the owning dialog instead of handling it in the tab.
        /// </summary>
        protected override void OnItemSelected(CBaustelleSelItem Item)
        {
            m_WaehleBaustelle.OnItemSelected(Item);
        }
    }

    class CWaehleBaustelle : CTabbedDialogBaseView
    {
        internal PageWetterMFMobil m_Parent;

        public CWaehleBaustelle(PageWetterMFMobil _Parent) : base(new CEmptyDocument())
        {
            m_Parent = _Parent;
        }

        protected override ITabbedDialogBaseTab AddTabs(IList<ITabbedDialogBaseTab> Array)
        {
            Array.Add(new CTabHeaderCtrlItem_BaustellenWahl(this));

            // Returns the first entry, which is the tab just added when the list arrives empty.
            return Array[0];
        }

        internal void OnItemSelected(CBaustelleSelItem Item)
        {
            // The site is set before CloseNow, so the parent already holds it when the dialog
            // closes.
            m_Parent.Baustelle = Item.m_Item;

            CloseNow();
        }

    }

    class PageWetterMFMobil : PageWetterMitBaustelleBase
    {
        protected override void AddMenueEintraege()
        {
            base.AddMenueEintraege();

            AddMenuButton("Baustelle", OnWahlBaustelle, false);
        }

        void OnWahlBaustelle()
        {
            StartNewPage(new CWaehleBaustelle(this), true);
        }
    }
}
