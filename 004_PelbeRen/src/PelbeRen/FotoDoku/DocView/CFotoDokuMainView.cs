/*
 * Lists every photo-documentation item of the document and routes the user to create, edit,
 * display, reassign or delete them. Changes go through UpdateItem, which removes the original
 * found by IsEqual, puts the new item first with the current time, refreshes the list and saves
 * the document. Items in state WirdSynchronisiert are display-only. "Aufräumen" removes
 * synchronised items together with their entry files and then saves. The two tab classes supply
 * the list templates and the data lists for the overview and for a single item's entries.
 */
using SysaLin;
using PelbeRen.FotoDoku.DataTemplates;
using PelbeRen.FotoDoku.Datenaktualisierung;
using PelbeRen.FotoDoku.Pages;
using PelbeRen.FotoDoku.XmlElement;
using PelbeRen.FotoDoku.XmlElement.Enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using ObbeNex;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.DocView;
using ObbeNex.XMLHelper;
using ObbeNex.Pages;
using Xamarin.Forms;

namespace PelbeRen.FotoDoku.DocView
{
    public class CFotoDokuMainView : CView_TabBase
    {
        /// <summary>
        /// The same document the base receives, kept with its concrete type for access to
        /// m_FotoDoku.
        /// </summary>
        CFotoDokuDoc m_FotoDokuDoc;

        CTabHeaderCtrlItem_FotoDoku m_TabFotoDoku = null;

        public CFotoDokuMainView(CFotoDokuDoc _Doc) : base(_Doc)
        {
            m_FotoDokuDoc = _Doc;

            m_AktualisierungDirect = new CAktualisierungDirect_FotoDoku();
        }

        /// <summary>
        /// The tab is created once and reused. It shows the document's list object itself, so list
        /// changes appear after UpdateListView. Array[0] is this tab only when Array was empty on
        /// entry.
        /// </summary>
        protected override CTabHeaderCtrlItem AddTabs(List<CTabHeaderCtrlItem> Array)
        {
            if (m_TabFotoDoku == null)
            {
                m_TabFotoDoku = new CTabHeaderCtrlItem_FotoDoku(this, m_FotoDokuDoc.m_FotoDoku.GetList());
            }

            Array.Add(m_TabFotoDoku);

            return Array[0];
        }

        protected override void AddMenueEintraege()
        {
            AddMenuButton("Aufräumen", OnAction_Aufraeumen);
        }

        protected override void AddShortcutMenueEintraege()
        {
            base.AddShortcutMenueEintraege();

            AddShortcutImageButton("plus.png", OnNeu);
        }

        /// <summary>
        /// Opens the create-new view, which starts target selection itself.
        /// </summary>
        async void OnNeu()
        {
            await StartNewPage(new CFotoDokuItemView_CreateNew(this));
        }

        /// <summary>
        /// Counts synchronised items first; with none, it only shows a message. After confirmation
        /// it walks the list backwards so RemoveAt does not shift indexes still to visit. The entry
        /// files of each removed item are deleted, then the document is saved.
        /// </summary>
        private async void OnAction_Aufraeumen()
        {
            int n = 0;

            foreach (var Item in m_FotoDokuDoc.m_FotoDoku.GetList())
            {
                if (Item.m_IsStatusSyncOk)
                    n++;
            }

            if (n == 0)
            {
                await DisplayAlert("Information", "Keine bereits synchronisierten Fotodokumentationen vorhanden.", "Ok");
                return;
            }

            var strInfo = string.Format("synchronisierte Fotodokumentationen: {0}\nDiese sind weiterhin über \"sonstige Dateien\" verfügbar.\n\nJetzt vom Gerät löschen?", n);

            if (await DisplayAlert("Information", strInfo, "Löschen", "Abbrechen"))
            {
                for (int i = m_FotoDokuDoc.m_FotoDoku.GetList().Count - 1; i >= 0; i--)
                {
                    var Item = m_FotoDokuDoc.m_FotoDoku.GetList()[i];

                    if (Item.m_IsStatusSyncOk)
                    {
                        m_FotoDokuDoc.m_FotoDoku.GetList().RemoveAt(i);

                        foreach (var si in Item.m_XmlSingleItemArray.GetList())
                            si.DeleteFiles();
                    }
                }


                var Result = await m_FotoDokuDoc.OnSaveDocument();
                // Removed items and their files are already gone when saving fails, so the view
                // closes after the message.
                if (!CSuccessResult.Success(Result))
                {
                    await DisplayAlert("Fehler", "Das Speichern ist fehlgeschlagen.", "OK");

                    await CloseNow();
                }

                m_TabFotoDoku.UpdateListView();
            }
        }

        /// <summary>
        /// Linear search by IsEqual. Returns -1 when no item matches.
        /// </summary>
        int FindIndex(XmlElement_FotoDokuItem Item)
        {
            var List = m_FotoDokuDoc.m_FotoDoku.GetList();

            for (int i = 0; i < List.Count; i++)
            {
                if (List[i].IsEqual(Item))
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Handles create, edit and delete. A null OriginalItem adds, a null NewItem deletes the
        /// original and its entry files, and both set replaces. The new item gets the current time
        /// and goes to index 0, so editing the item at index 3 moves it to the top. A missing
        /// original returns an error before anything changes. Otherwise the result is the document
        /// save task.
        /// </summary>
        public Task<CSuccessResult> UpdateItem(XmlElement_FotoDokuItem OriginalItem, XmlElement_FotoDokuItem NewItem)
        {
            var List = m_FotoDokuDoc.m_FotoDoku;

            if (OriginalItem != null)
            {
                var iIndex = FindIndex(OriginalItem);
                if (iIndex < 0)
                    return Task.FromResult(CSuccessResult.Fehler("Interner Fehler: Original-Item zum Ändern nicht gefunden"));

                if (NewItem == null)
                {
                    foreach (var si in OriginalItem.m_XmlSingleItemArray.GetList())
                    {
                        si.DeleteFiles();
                    }
                }

                List.GetList().RemoveAt(iIndex);
            }

            if (NewItem != null)
            {
                NewItem.m_XmlDate.Value = DateTime.Now;

                List.GetList().Insert(0, NewItem);
            }

            m_TabFotoDoku.UpdateListView();

            UpdateBtnWarnung();

            return m_FotoDokuDoc.OnSaveDocument();
        }

        /// <summary>
        /// Items being synchronised can only be viewed.
        /// </summary>
        public static bool IstNurAnzeige(XmlElement_FotoDokuItem Item)
        {
            return Item.m_XmlStatusSync.Value == (uint)T_StatusSync.WirdSynchronisiert;
        }

        /// <summary>
        /// Display-only items cannot be reassigned.
        /// </summary>
        public async void OnNeuZuordnen(XmlElement_FotoDokuItem Item)
        {
            if (IstNurAnzeige(Item))
                return;

            await StartNewPage(new CFotoDokuItemView_Bearbeiten_NurFuerNeuZuordnen(this, Item));
        }


        /// <summary>
        /// Display-only items open the read-only view; all others open the edit view.
        /// </summary>
        public async void OnItemAction(XmlElement_FotoDokuItem Item)
        {
            if (IstNurAnzeige(Item))
            {
                await StartNewPage(new CFotoDokuItemView_Anzeigen(this, Item));
            }
            else
            {
                await StartNewPage(new CFotoDokuItemView_Bearbeiten(this, Item));
            }
        }

        /// <summary>
        /// Display-only items get only "Anzeigen". Others get reassign, edit and delete.
        /// </summary>
        public async void OnItemOption(XmlElement_FotoDokuItem Item)
        {
            var options = new List<CAction>();

            bool bAnzeigenOnly = IstNurAnzeige(Item);

            if (!bAnzeigenOnly)
            {
                options.Add(new CAction(new Command(() =>
                {
                    OnNeuZuordnen(Item);
                }), "Neu zuordnen"));
            }

            options.Add(new CAction(new Command(() =>
            {
                OnItemAction(Item);
            }), bAnzeigenOnly ? "Anzeigen" : "Bearbeiten"));

            if (!bAnzeigenOnly)
            {
                options.Add(new CAction(new Command(() =>
                {
                    OnRemove(Item);
                }), "Löschen"));
            }

            var a = await CAction.SelectAction(options,this,"Option");

            a?.DoAction();
        }

        /// <summary>
        /// Confirms first, then removes through UpdateItem with a null new item.
        /// </summary>
        void OnRemove(XmlElement_FotoDokuItem Item)
        {
            CFotoDokuItemView_BearbeitenBase.DoLoeschenMitAbfrage(this, Item, OnRemoveNow);
        }

        /// <summary>
        /// If saving fails, the list in memory already lacks the entry, so the view is closed
        /// after the message.
        /// </summary>
        async void OnRemoveNow(XmlElement_FotoDokuItem Item)
        {
            var Result = await UpdateItem(Item, null);
            if (!CSuccessResult.Success(Result))
            {
                await DisplayAlert("Fehler", "Das Speichern ist fehlgeschlagen.", "OK");

                await CloseNow();
            }
        }

        protected override CDatenstandInfo GetDatenstandInfo()
        {
            return CInfoUeberDatenstand.Current.m_PropFotoDoku;
        }

        protected override int GetCountNotSync()
        {
            return m_FotoDokuDoc.GetCountNotSync();
        }
    }

    /// <summary>
    /// Tab over the document's items. Loading always reports success because the list is already
    /// held in memory.
    /// </summary>
    class CTabHeaderCtrlItem_FotoDoku : CTabHeaderCtrlItem_ListViewMitSuche<XmlElement_FotoDokuItem>
    {
        CFotoDokuMainView m_FotoDokuView;
        List<XmlElement_FotoDokuItem> m_Data;

        public CTabHeaderCtrlItem_FotoDoku(CFotoDokuMainView _FotoDokuView, List<XmlElement_FotoDokuItem> _Data) : base("Foto-Doku", null)
        {
            m_FotoDokuView = _FotoDokuView;
            m_Data = _Data;
        }

        protected override DataTemplate CreateDataTemplate()
        {
            return DataTemplate_FotoDoku.Create(m_FotoDokuView);
        }

        protected override CSuccessResult HabeDatenGeladen()
        {
            return CSuccessResult.OK();
        }

        protected override IList<XmlElement_FotoDokuItem> GetBaseDataArray()
        {
            // Returns the list object passed to the constructor, so changes to the document list
            // show on refresh.
            return m_Data;
        }

        protected override string GetTextEmptyList()
        {
            return "Mit \"+\" eine neue Foto-Dokumentation starten";
        }

        protected override MFListViewMitSuche<XmlElement_FotoDokuItem> CreateListViewMitSuche()
        {
            var r = base.CreateListViewMitSuche();

            // Uneven rows let entries of different heights show in full.
            r.HasUnevenRows = true;

            return r;
        }
    }


    /// <summary>
    /// Tab over one item's entries, read from m_Item's entry list on each call of GetBaseDataArray.
    /// </summary>
    public class CTabHeaderCtrlItem_FotoDokuItem : CTabHeaderCtrlItem_ListViewMitSuche<XmlElement_FotoDoku_SingleItem>
    {
        CFotoDokuItemBaseView m_FotoDokuItemBaseView;
        XmlElement_FotoDokuItem m_Item;

        public CTabHeaderCtrlItem_FotoDokuItem(CFotoDokuItemBaseView _FotoDokuItemBaseView, XmlElement_FotoDokuItem _Item) : base("Foto-Doku", null)
        {
            m_FotoDokuItemBaseView = _FotoDokuItemBaseView;
            m_Item = _Item;
        }

        protected override DataTemplate CreateDataTemplate()
        {
            return DataTemplate_FotoDokuItem.Create(m_FotoDokuItemBaseView);
        }

        protected override CSuccessResult HabeDatenGeladen()
        {
            return CSuccessResult.OK();
        }

        protected override IList<XmlElement_FotoDoku_SingleItem> GetBaseDataArray()
        {
            return m_Item.m_XmlSingleItemArray.GetList();
        }

        protected override string GetTextEmptyList()
        {
            return "Noch keine Daten.\nTexteingabe / Foto siehe oben.";
        }

        /// <summary>
        /// Left empty, so Execute has no effect for entries in this tab.
        /// </summary>
        protected override void Execute(XmlElement_FotoDoku_SingleItem Item)
        {

        }

        protected override MFListViewMitSuche<XmlElement_FotoDoku_SingleItem> CreateListViewMitSuche()
        {
            var r = base.CreateListViewMitSuche();

            r.HasUnevenRows = true;

            return r;
        }
    }
}
