/*
 * Shows the weather entries stored in a construction diary and lets the user add or delete them
 * when the diary view allows editing. Loading rebuilds the item list from the diary's weather
 * array rather than fetching live data. Execute records the tapped item and toggles the delete
 * button. OnNeu opens PageWetterAdd with this page. OnLoeschen removes the selected item from the
 * result that holds it and drops that result once it is empty.
 */
namespace LibAuftrag.Wetter
{
    using FenveLio.Wetter;
    using ObbeNex.XMLHelper;
    using System;
    using System.Collections.Generic;
    using Xamarin.Forms;
    
    
    internal class PageWetterShow : PageWetter
    {
        
        private global::LibAuftrag.DocView.CBautagebuchView m_Parent;
        
        private global::ObbeNex.Base.CShortcutImage m_BtnAdd;
        
        private global::ObbeNex.Base.CShortcutImage m_BtnDelete;
        
        private WetterItem m_SelWetterItem;
        
        internal PageWetterShow(global::LibAuftrag.DocView.CBautagebuchView _Parent)
        {
            this.m_Parent = _Parent;
        }
        
        private bool KannEditieren()
        {
            return this.m_Parent.KannEditieren();
        }
        
        protected override void LadeDaten_CanBlock()
        {
            // Errors and items are reset first, so a reload shows only what is currently in the
            // diary.
            this.m_ErrorResultArray.Clear();
            this.m_WetterItems = new System.Collections.Generic.List<WetterItem>();
            foreach (XmlAuftragWetterErgebnis Zeile in this.m_Parent.m_Bautagebuch.m_XmlWetterArray.GetList())
            {
                this.AddWetterErgebnis(Zeile);
            }
        }
        
        protected override void AddShortcutMenueEintraege()
        {
            // Without edit rights neither button is created and m_BtnDelete stays null, which is
            // why Execute checks it before use.
            if (this.KannEditieren())
            {
                this.AddShortcutImageButton(ref this.m_BtnAdd, "plus.png", new System.Action(this.OnNeu));
                this.AddShortcutImageButton(ref this.m_BtnDelete, "trash.png", new System.Action(this.OnLoeschen));
                this.m_BtnDelete.IsVisible = (this.m_SelWetterItem != null);
            }
        }
        
        private void OnNeu()
        {
            this.StartNewPage(new PageWetterAdd(this.m_Parent, this), true);
        }
        
        private async void OnLoeschen()
        {
            // Searches each stored result for the selected item's data. The loop stops at the
            // first result that holds it, whether or not the user confirms.
            for (int iZeile = 0; iZeile < this.m_Parent.m_Bautagebuch.m_XmlWetterArray.GetList().Count; iZeile = (iZeile + 1))
            {
                XmlWetterErgebnis Item = this.m_Parent.m_Bautagebuch.m_XmlWetterArray.GetList()[iZeile];
                int Idx = Item.m_XmlItemArray.GetList().IndexOf(this.m_SelWetterItem.m_Daten);
                if (Idx >= 0)
                {
                    if (await this.DisplayAlert("Löschen", "Wirklich Wetterdaten löschen?", "Ja", "Nein"))
                    {
                        Item.m_XmlItemArray.GetList().RemoveAt(Idx);
                        // A result left with zero items is removed as well. For example, deleting
                        // the only item of the second result removes that whole result from the
                        // array.
                        if (Item.m_XmlItemArray.GetList().Count == 0)
                        {
                            this.m_Parent.m_Bautagebuch.m_XmlWetterArray.GetList().RemoveAt(iZeile);
                        }
                        this.m_SelWetterItem = null;
                        this.m_BtnDelete.IsVisible = false;
                        this.m_Parent.m_Bautagebuch.SetModified(true);
                        this.Reload();
                    }
                    break;
                }
            }
        }
        
        public override void Execute(WetterItem Item)
        {
            this.m_SelWetterItem = Item;
            if (this.m_BtnDelete != null)
            {
                this.m_BtnDelete.IsVisible = (this.m_SelWetterItem != null);
            }
        }
        
        public override bool OrtJeWetterItemVisible()
        {
            return true;
        }
    }
}
