/*
 * Lists the forms stored in a Bautagebuch and lets the user add, open and remove them.
 * PageFormulareEditieren builds one CListViewFormularItem per stored form; each item wraps the
 * stored object, matches searches on its file name and supplies edit and delete buttons for the
 * shortcut menu. Adding goes through a picker over the order's form names, opens the chosen form's
 * data and starts PageFormularNeu. Editing starts PageFormularEditieren, and deleting asks first.
 * Added and deleted forms change the Bautagebuch's list directly, mark it modified and reload this
 * list. When the Bautagebuch cannot be edited, no shortcut buttons appear and tapping an entry
 * opens the form read-only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.Pages;
using SkiaSharp;
using LibAuftrag.XMLElement;
using PlattformSpecific;
using PelbeRen.ZeitmgmtBase.XMLElement;

namespace LibAuftrag.MobilFormular
{
    //===================================================
    internal class CListViewFormularItem : ObbeNex.Base.CListViewItem, IMatchSuchbegriff
    //===================================================
    {
        /// <summary>
        /// The stored form object itself; edits and deletions started from this item find the
        /// Bautagebuch's list entry through it.
        /// </summary>
        internal CPDFAuftragsDokuFormular m_Formular;
        private CShortcutImage m_BtnEdit;
        private CShortcutImage m_BtnRemove;

        // *******************************************************
        internal CListViewFormularItem(CPDFAuftragsDokuFormular _Formular)
        // *******************************************************
        {
            m_Formular = _Formular;
        }

        // *******************************************************
        public string m_DisplayText { get { return m_Formular.m_XmlFName.Value; } }
        // *******************************************************

        #region IMatchSuchbegriff
        // *******************************************************
        public bool Match(string Suchbegriff)
        // *******************************************************
        {
            // Only the file name is searched; the form's item contents are not considered.
            if (CCommon.Contains(m_Formular.m_XmlFName.Value, Suchbegriff))
                return true;
            return false;
        }
        #endregion IMatchSuchbegriff

        // ---------------------------------------------------
        internal void AddShortcutMenueEintraege(PageFormulareEditieren Parent)
        // ---------------------------------------------------
        {
            Parent.AddShortcutImageButton(ref m_BtnEdit, "ic_edit.png", () => { OnEdit(Parent); });
            Parent.AddShortcutImageButton(ref m_BtnRemove, "trash.png", () => { OnLoeschen(Parent); });
        }

        // ---------------------------------------------------
        internal void OnEdit(PageFormulareEditieren Parent)
        // ---------------------------------------------------
        {
            // The edit page gets the Bautagebuch's current edit permission, so it opens read-only
            // when editing is not allowed.
            Parent.StartNewPage(new PageFormularEditieren(Parent.m_Parent.m_Bautagebuch, m_Formular, Parent, Parent.KannEditieren()), true);
        }

        // ---------------------------------------------------
        private async void OnLoeschen(PageFormulareEditieren Parent)
        // ---------------------------------------------------
        {
            Parent.OnLoeschen(this);
        }
    }


    //===================================================
    internal class PageFormulareEditieren : PageBaseWithListView<CListViewFormularItem>, IPageFormulareAusfuellen
    //===================================================
    {
        internal DocView.CBautagebuchView m_Parent;
        private CListViewFormularItem m_CurSelected;
        private CShortcutImage m_BtnAdd;

        // *******************************************************
        internal bool KannEditieren()
        // *******************************************************
        {
            // Permission comes from the Bautagebuch view and is asked again on each call rather
            // than cached.
            return m_Parent.KannEditieren();
        }

        // =============================================================
        public PageFormulareEditieren(DocView.CBautagebuchView _Parent)
        // =============================================================
        {
            m_bHasShortcutPageSchliessen = true;
            m_Parent = _Parent;
        }

        // ---------------------------------------------------
        protected override IListViewItemSource<CListViewFormularItem> BuildList_CanBlock()
        // ---------------------------------------------------
        {
            // Fresh wrappers are built on every list rebuild, each holding one stored form, so the
            // list follows the current content of m_Formulare.
            var lList = new List<CListViewFormularItem>();
            foreach (var item in m_Parent.m_Bautagebuch.m_Formulare.GetList())
            {
                lList.Add(new CListViewFormularItem(item));
            }
            return new CListViewItemSource<CListViewFormularItem>(lList);
        }

        // ---------------------------------------------------
        protected override View CreateMainItemView()
        // ---------------------------------------------------
        {
            // The label binds to the item's m_DisplayText property by name; renaming that property
            // would break the binding without a compile error.
            return CreateMainItemLabel("m_DisplayText");
        }

        // ---------------------------------------------------
        public override void OnItemAction(object Item)
        // ---------------------------------------------------
        {
            // A non-list object becomes null through the as cast. This clears the selection, so
            // the rebuilt shortcut menu shows no edit or delete buttons.
            m_CurSelected = Item as CListViewFormularItem;
            UpdateShortcutMenu();

            // In read-only mode there are no shortcut buttons, so a tap opens the form directly
            // instead.
            if ((m_CurSelected != null) && (!KannEditieren()))
                m_CurSelected.OnEdit(this);
        }

        // ---------------------------------------------------
        protected override void AddShortcutMenueEintraege()
        // ---------------------------------------------------
        {
            // Add, edit and delete buttons are only offered when the Bautagebuch may be edited;
            // the item buttons also need a current selection.
            if (KannEditieren())
            {
                AddShortcutImageButton(ref m_BtnAdd, "plus.png", OnNeu);
                m_CurSelected?.AddShortcutMenueEintraege(this);
            }
        }

        private void OnNeu()
        {
            OnAddFormular(this);
        }

        // ---------------------------------------------------
        internal void OnAddFormular(PageBaseWithProgress Parent)
        // ---------------------------------------------------
        {
            // Names are taken in list order, so a picker index maps straight back to a position in
            // liste.
            var liste = new List<string>();
            foreach (var item in m_Parent.m_Bautagebuch.m_MFAuftrag.m_Data.m_XmlFormulare.GetList())
            {
                liste.Add(item.m_XmlFName.Value);
            }
            var dlg = new CDialogStringPicker(liste, "Formular wählen", -1);
            dlg.OnSelItem += (object o, int Index) =>
            {
                // An index outside the list adds nothing; the parent is redrawn with ShowData in
                // either case.
                if ((Index >= 0) && (Index < liste.Count))
                    OnAddFormular(Parent, liste[Index]);
                Parent.ShowData();
            };
            Parent.ShowDialog(dlg);
        }

        // ---------------------------------------------------
        private async void OnAddFormular(PageBaseWithProgress Parent, string FormularName)
        // ---------------------------------------------------
        {
            var Formular = new XmlElementFormular();
            Formular.m_XmlFName.Value = FormularName;

            var Doc = new CPDFMobilFormularDoc(Formular);

            // The form's data must load before the new-form page starts; on failure only an alert
            // is shown and nothing is added.
            var res = await Doc.OnOpenDocument();

            if (CSuccessResult.Success(res))
            {
                // This page is passed as parent so that PageFormularNeu can append to
                // m_Parent.m_Bautagebuch and call OnListViewContentChanged.
                Parent.StartNewPage(new PageFormularNeu(m_Parent.m_Bautagebuch, Doc, this), true);

            }
            else
            {
                await Parent.DisplayAlert("Achtung", "Die Formulardaten können nicht gelesen werden", "Ok");
            }
        }

        #region IPageFormulareAusfuellen
        // ---------------------------------------------------
        public XmlElementBstAnschrift GetAdresse(T_MobilFormular_AdresseTyp Typ)
        // ---------------------------------------------------
        {
            return m_Parent.m_Bautagebuch.m_MFAuftrag.GetAdresse(Typ);
        }
        #endregion IPageFormulareAusfuellen

        // ---------------------------------------------------
        internal async void OnLoeschen(CListViewFormularItem lvFormItem)
        // ---------------------------------------------------
        {
            bool retAnz = await DisplayAlert("Achtung", "Wirklich das Formular\n" + lvFormItem.m_DisplayText + "\nlöschen?", "Ja", "Nein");
            if (retAnz)
            {
                // If the form is no longer in the list, nothing is removed and the list is not
                // reloaded.
                var index = m_Parent.m_Bautagebuch.m_Formulare.GetList().IndexOf(lvFormItem.m_Formular);
                if (index >= 0)
                {
                    m_Parent.m_Bautagebuch.m_Formulare.GetList().RemoveAt(index);
                    m_Parent.m_Bautagebuch.SetModified(true);

                    OnListViewContentChanged();
                }
            }
        }

        // ---------------------------------------------------
        internal void OnListViewContentChanged()
        // ---------------------------------------------------
        {
            // Called after PageFormularNeu has appended a form or after OnLoeschen has removed
            // one.
            this.Reload();
        }

        // ---------------------------------------------------
        public override string GetPageSubTitle()
        // ---------------------------------------------------
        {
            return "Formulare";
        }
    }
}
