/*
 * Lets the user edit one photo-documentation item made of text, photo and sound entries. New
 * entries go to the front of the item's entry list through AddSingleItemArray, which marks the
 * item modified and refreshes the list after a short timer. Removed entries are kept in
 * m_RemovedSingleItems, and their files are deleted only after SaveItem has handed the item to the
 * main view and the document save succeeded. After that the saved item becomes the original and a
 * new working item is built from it. CFotoDokuItemView_CreateNew chains steps for a new item:
 * target selection on the first UI update, then photo capture once the first target is set.
 */
using PelbeRen.FotoDoku.Pages;
using PelbeRen.FotoDoku.XmlElement;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

using WebServerBase;

using ObbeNex.DocView;
using ObbeNex;
using ObbeNex.Base;
using ObbeNex.Pages;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Controls;
using ObbeNex.XMLHelper;
using System.IO;
using ObbeNex.SoundRecording;
using PelbeRen.FotoDoku.XmlElement.Enums;
using PelbeRen.FotoDoku.DataTemplates;
using SysaLin;
using ObbeNex.Foto;

namespace PelbeRen.FotoDoku.DocView
{
    public class CFotoDokuItemView_BearbeitenBase : CFotoDokuItemBaseView, ISelectFromFotoGallery, ISoundAction, ISerienaufnahme
    {
        /// <summary>
        /// Label of the menu entry that opens target selection.
        /// </summary>
        public const string strNeuZuordnen = "Neu zuordnen";

        /// <summary>
        /// Entries removed since the last successful save. SaveItem deletes their files only after
        /// the document update succeeds, then empties this list.
        /// </summary>
        List<XmlElement_FotoDoku_SingleItem> m_RemovedSingleItems = new List<XmlElement_FotoDoku_SingleItem>();

        /// <summary>
        /// Sets the name kept in m_StrDocumentLockObject and turns on the menu option of the upper
        /// toolbar.
        /// </summary>
        public CFotoDokuItemView_BearbeitenBase(CFotoDokuMainView _FotoDokuView, XmlElement_FotoDokuItem _Item) : base(_FotoDokuView, _Item)
        {
            m_strDocumentLockObject = "Foto-Dokumentation";

            m_ToolbarOben.m_bHasMenuOption = true;
        }

        /// <summary>
        /// Inserts the whole batch at index 0 and keeps the batch's order, so new entries appear
        /// first. Marking modified and refreshing run once, 250 ms later. Returning false from the
        /// timer callback stops it from repeating.
        /// </summary>
        public void AddSingleItemArray(List<XmlElement_FotoDoku_SingleItem> SingleItemArray)
        {
            m_Item.m_XmlSingleItemArray.GetList().InsertRange(0, SingleItemArray);

            Device.StartTimer(TimeSpan.FromMilliseconds(250), () =>
            {
                SetModified();

                m_TabFotoDokuItem.UpdateListView();

                return false;
            });
        }

        /// <summary>
        /// Wraps one entry in a list so it takes the same deferred path as a batch.
        /// </summary>
        public void AddSingleItem(XmlElement_FotoDoku_SingleItem SingleItem)
        {
            var sl = new List<XmlElement_FotoDoku_SingleItem>();

            sl.Add(SingleItem);

            AddSingleItemArray(sl);
        }

        /// <summary>
        /// A null path adds nothing. Otherwise a new entry is added that holds only the sound file
        /// reference.
        /// </summary>
        public void AddSoundFromFile(CRelPath RelPath)
        {
            if (RelPath == null)
                return;

            var si = new XmlElement_FotoDoku_SingleItem();

            si.m_XmlRelAppDataSoundRecordFile.CopyFrom(RelPath);

            AddSingleItem(si);
        }

        /// <summary>
        /// A null path adds nothing. Otherwise the single path goes through the batch method as a
        /// one-element list.
        /// </summary>
        void AddImageFromFile(CRelPath RelPath)
        {
            if (RelPath == null)
                return;

            var sl = new List<CRelPath>();

            sl.Add(RelPath);

            AddImagesFromFiles(sl);
        }

        /// <summary>
        /// Each path becomes a photo entry inserted at index 0 of the batch, which reverses the
        /// input order. Paths A, B, C end up as C, B, A at the top of the item's list. The work is
        /// synchronous, so the returned task is already completed.
        /// </summary>
        public Task AddImagesFromFiles(List<CRelPath> RelPathArray)
        {
            var sl = new List<XmlElement_FotoDoku_SingleItem>();

            foreach (var RelPath in RelPathArray)
            {
                var s = new XmlElement_FotoDoku_SingleItem();

                s.m_XmlRelAppDataFotoLink.CopyFrom(RelPath);

                sl.Insert(0, s);
            }

            AddSingleItemArray(sl);

            return Task.FromResult(true);
        }

        /// <summary>
        /// Hands this view to CFotoHelper.OnSerienaufnahme as the ISerienaufnahme target.
        /// </summary>
        protected async void OnAction_TakeFoto()
        {
            CFotoHelper.OnSerienaufnahme(this);
        }

        /// <summary>
        /// Adds an entry holding only the text. The text is not checked before it is stored.
        /// </summary>
        public void AddText(string Text)
        {
            var si = new XmlElement_FotoDoku_SingleItem();

            si.m_XmlSingleText.Value = Text;

            AddSingleItem(si);
        }

        /// <summary>
        /// The reassign entry comes first, followed by the entries CFotoHelper adds, with this view
        /// passed for both arguments.
        /// </summary>
        protected override void AddMenueEintraege()
        {
            AddMenuButton(strNeuZuordnen, OnAction_NeuZuordnen);

            CFotoHelper.AddMenueEintraege(this, this);
        }

        /// <summary>
        /// After the base shortcuts, adds four image buttons in this order: text, camera, gallery,
        /// microphone.
        /// </summary>
        protected override void AddShortcutMenueEintraege()
        {
            base.AddShortcutMenueEintraege();
            
            AddShortcutImageButton("Text.png", () =>
            {
                OnAction_TakeText();
            });
            AddShortcutImageButton("foto_white.png", () =>
            {
                OnAction_TakeFoto();
            });
            AddShortcutImageButton("gallerie.png", () =>
            {
                OnAction_MFGallerie();
            });
            AddShortcutImageButton("microphone_white.png", () =>
            {
                OnSoundAction();
            });
        }

        /// <summary>
        /// CSoundRecording receives this view as the ISoundAction implementation.
        /// </summary>
        void OnSoundAction()
        {
            CSoundRecording.OnSoundAction(this);
        }

        /// <summary>
        /// Opens the text editor page for a new text entry.
        /// </summary>
        void OnAction_TakeText()
        {
            StartNewPage(new PageFotoDokuTextEditor_NewText(this));
        }

        /// <summary>
        /// ISelectFromFotoGallery callback. A null path is ignored by AddImageFromFile.
        /// </summary>
        public void AddFromFotoGallery(CRelPath RelPath)
        {
            AddImageFromFile(RelPath);
        }

        void OnAction_MFGallerie()
        {
            CFotoHelper.OnSelectFromMFFotoGallery(this, this, true);
        }

        /// <summary>
        /// Opens the page for choosing a new target for this item.
        /// </summary>
        protected void OnAction_NeuZuordnen()
        {
            StartNewPage(new PageFotoDokuZielAuswahl(this));
        }

        /// <summary>
        /// Hook for a cancelled target selection. It is empty here, while the create-new view
        /// closes itself.
        /// </summary>
        virtual public void OnNeuZuordnenCancelled()
        {
        }

        public override bool HasOptions()
        {
            return true;
        }

        /// <summary>
        /// Builds options from what the entry holds. Text or photo gives a caption/text editor,
        /// named as caption when a photo is present. Only a photo gives the image editor. A photo
        /// or a sound record gives Information. Delete is always offered. For example, a sound-only
        /// entry without text gets Information and Löschen. A null selection runs nothing.
        /// </summary>
        public override async void OnItemOption(XmlElement_FotoDoku_SingleItem Item)
        {
            var options = new List<CAction>();

            var bHatText = !string.IsNullOrEmpty(Item.m_TextZeile);
            var bHatFoto = Item.HasFoto;
            var bHatRecord = Item.HasSoundRecord;

            if (bHatText || bHatFoto)
                options.Add(new CAction(new Command(() =>
                {
                    OnBeschriftungClicked(Item);
                }), bHatFoto ? "Bildunterschrift" : "Bearbeite Text"));

            if (bHatFoto)
                options.Add(new CAction(new Command(() =>
                {
                    OnImageClicked(Item);
                }), "Bearbeite Bild"));

            if (bHatFoto || bHatRecord)
                options.Add(new CAction(new Command(() =>
                {
                    OnInformation(Item);
                }), "Information"));

            options.Add(new CAction(new Command(() =>
            {
                OnRemove(Item);
            }), "Löschen"));

            var a = await CAction.SelectAction(options, this, "Option");

            a?.DoAction();
        }

        /// <summary>
        /// Asks for confirmation and calls Fct only on "Ja"; "Nein" leaves the item untouched. The
        /// main view also uses this for whole items.
        /// </summary>
        static public async void DoLoeschenMitAbfrage<TItem>(PageBaseWithProgress Parent, TItem Item, T_RemoveFct<TItem> Fct)
        {
            if (!(await Parent.DisplayAlert("Achtung", "Wirklich den Eintrag löschen?", "Ja", "Nein")))
                return;

            Fct(Item);
        }

        /// <summary>
        /// Removal callback that receives the confirmed item.
        /// </summary>
        public delegate void T_RemoveFct<TItem>(TItem Item);

        public void OnRemove(XmlElement_FotoDoku_SingleItem Item)
        {
            DoLoeschenMitAbfrage(this, Item, OnRemoveNow);
        }

        /// <summary>
        /// The entry is located with FindIndex. A negative index shows an internal error and
        /// changes nothing.
        /// </summary>
        public async void OnRemoveNow(XmlElement_FotoDoku_SingleItem Item)
        {
            var iIndex = m_Item.FindIndex(Item);
            if (iIndex<0)
            {
                await DisplayAlert("Achtung", "Interner Fehler: Eintrag nicht gefunden", "OK");
                return;
            }

            // The files are deleted only when the entry is saved, so the saved original keeps
            // them until then.
            m_RemovedSingleItems.Add(Item);

            // Removes by the index just found, then marks the item modified so the list and
            // shortcut buttons refresh.
            m_Item.m_XmlSingleItemArray.GetList().RemoveAt(iIndex);

            SetModified();
        }

        /// <summary>
        /// Acts only in mode TakeFotoUndUploadOri. It opens the file, scales it with the current
        /// options and appends the scaled storage size and dimensions when they differ from
        /// OriginalSize. For example, an original of 4000 x 3000 scaled to 2000 x 1500 adds three
        /// lines, while an unchanged size adds nothing. sb is extended in place.
        /// </summary>
        static internal void AppendInfoReduziertesBild(ref StringBuilder sb, SKSizeI OriginalSize, string Dateiname)
        {
            if (CFotoDokuOptions.Current.m_Local.m_Mode == T_FotoDokuOption_Mode.TakeFotoUndUploadOri)
            {
                using (var Stream = MFFSFileSystem.GetFile(Dateiname).OpenRead())
                {
                    if (Stream != null)
                    {
                        using (var skid = ImageWithZoom.GetSKDataFromStream(Stream, CFotoDokuOptions.Current, out SKSizeI ScaleSize))
                        {
                            if (skid?.m_SKImage != null && skid.m_SKData != null)
                            {
                                if (OriginalSize.Width != skid.m_SKImage.Width || OriginalSize.Height != skid.m_SKImage.Height)
                                {
                                    sb.Append("\nnach Upload evtl reduziert:");
                                    sb.AppendFormat("\nSpeicher: " + CFileHelper.GetFileSizeText(skid.m_SKData.Size));

                                    sb.AppendFormat("\nBild {0} x {1}", skid.m_SKImage.Width, skid.m_SKImage.Height);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reports the stored size for every entry. For photos it adds the dimensions read from the
        /// file, or "unbekannt" if they cannot be read. The reduced-image lines are added only when
        /// the size is known.
        /// </summary>
        async Task OnInformation(XmlElement_FotoDoku_SingleItem Item)
        {
            var sb = new StringBuilder();

            sb.AppendFormat("Speicher: " + CFileHelper.GetFileSizeText(Item.CalcSizeDokuItem()));
            if (Item.HasFoto)
            {
                var Size = await ImageHelper.GetPictSizeFromFileAsync(Item.m_ImageFilename);

                string Text = Size != null ? string.Format("{0} x {1}", Size.Value.Width, Size.Value.Height) : "unbekannt";

                sb.AppendFormat("\nBild: {0}", Text);

                if (Size != null)
                {
                    AppendInfoReduziertesBild(ref sb, Size.Value, Item.m_ImageFilename);
                }
            }

            await DisplayAlert("Information", sb.ToString(), "Ok");
        }


        /// <summary>
        /// Refreshes the list, sets the document's modified flag and updates the shortcut buttons.
        /// SaveItem calls it with false after a successful save.
        /// </summary>
        public void SetModified(bool bModified = true)
        {
            m_TabFotoDokuItem.UpdateListView();

            m_Doc.SetModified(bModified);

            UpdateShortcutMenu();
        }

        public override async Task<CSuccessResult> SaveItem()
        {
            // A sync error is cleared before saving: the message is emptied and the status set
            // back to Unsynchronisiert.
            if (m_Item.m_XmlStatusSync.Value == (uint)T_StatusSync.SyncError)
            {
                m_Item.m_XmlSyncFehlermeldung.Value = "";
                m_Item.m_XmlStatusSync.Value = (uint)T_StatusSync.Unsynchronisiert;
            }

            // The main view replaces m_OriginalItem with m_Item in the document and saves it.
            var Result = await m_FotoDokuView.UpdateItem(m_OriginalItem, m_Item);

            // Only on success are the files of removed entries deleted and the working item
            // rebuilt from the saved one. A failed save leaves the files and the removal list in
            // place for another attempt.
            if (CSuccessResult.Success(Result))
            {
                foreach (var RemovedItem in m_RemovedSingleItems)
                    RemovedItem.DeleteFiles();
                m_RemovedSingleItems.Clear();

                m_OriginalItem = m_Item;
                m_Item = new XmlElement_FotoDokuItem(m_OriginalItem);
                SetModified(false);
            }

            return Result;
        }

        /// <summary>
        /// Marks the item modified after the base has applied the target.
        /// </summary>
        public override void SetZielInfo(XmlElement_ZielInfo ZielInfo)
        {
            base.SetZielInfo(ZielInfo);

            SetModified();
        }

        public override void OnImageClicked(XmlElement_FotoDoku_SingleItem Item)
        {
            StartNewPage(new PageFotoDokuImageEditor(this, Item));
        }

        public override void OnBeschriftungClicked(XmlElement_FotoDoku_SingleItem Item)
        {
            StartNewPage(new PageFotoDokuTextEditor(this, Item));
        }

        /// <summary>
        /// Returns this view as the parent page.
        /// </summary>
        public PageBaseWithProgress GetMainParent()
        {
            return this;
        }
    }

    /// <summary>
    /// View for a new item, constructed with a null item. On its first UI update it opens target
    /// selection, and when the first target is set it starts photo capture. Cancelling target
    /// selection closes it.
    /// </summary>
    internal class CFotoDokuItemView_CreateNew : CFotoDokuItemView_BearbeitenBase
    {
        /// <summary>
        /// One-shot flags, so each step of the chain runs only on the first call; later calls
        /// behave like the base.
        /// </summary>
        bool bFirstCalled_SetZielInfo = true;
        bool bFirstCalled_UpdateUI = true;

        public CFotoDokuItemView_CreateNew(CFotoDokuMainView _FotoDokuView) : base(_FotoDokuView, null)
        {
        }

        public override async void OnNeuZuordnenCancelled()
        {
            await CloseNow();
        }

        protected override void UpdateUI()
        {
            base.UpdateUI();

            if (bFirstCalled_UpdateUI)
            {
                bFirstCalled_UpdateUI = false;
                OnAction_NeuZuordnen();
            }
        }

        public override void SetZielInfo(XmlElement_ZielInfo ZielInfo)
        {
            base.SetZielInfo(ZielInfo);

            if (bFirstCalled_SetZielInfo)
            {
                bFirstCalled_SetZielInfo = false;

                OnAction_TakeFoto();
            }
        }
    }
}
