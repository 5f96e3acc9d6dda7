using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.DocView;
using PelbeRen.Datenaktualisierung;
using PelbeRen.FotoDoku.XmlElement;

namespace PelbeRen.FotoDoku.DocView
{
    /// <summary>
    /// The page of one photo documentation: its target on top, its parts as a list. The entry is
    /// shown from a working copy (m_Item); m_OriginalItem is the entry in the document (null for a
    /// new one). While the page is open it holds the document lock named m_strDocumentLockObject,
    /// so no upload runs meanwhile. Changes are saved with the save shortcut or when closing.
    /// </summary>
    public abstract class CFotoDokuItemBaseView : CView_TabBase
    {
        protected CFotoDokuMainView m_FotoDokuView;
        protected XmlElement_FotoDokuItem m_OriginalItem;
        protected XmlElement_FotoDokuItem m_Item;
        protected CTabHeaderCtrlItem_FotoDokuItem m_TabFotoDokuItem;
        public string m_strDocumentLockObject;
        SemaphoreSlim m_Lock;

        public CFotoDokuItemBaseView(CFotoDokuMainView _FotoDokuView, XmlElement_FotoDokuItem _Item) : base(_FotoDokuView.m_Doc)
        {
            m_FotoDokuView = _FotoDokuView;
            m_OriginalItem = _Item;
            m_Item = _Item == null ? new XmlElement_FotoDokuItem() : new XmlElement_FotoDokuItem(_Item);
            m_TabFotoDokuItem = new CTabHeaderCtrlItem_FotoDokuItem(this, m_Item);
            m_Doc.SetModified(false);
            CanClosePageHandler.Add(FrageSpeichern);
        }

        public override string GetPageSubTitle()
        {
            return m_Item.m_XmlZielInfo.GetText();
        }

        protected override CTabHeaderCtrlItem AddTabs(List<CTabHeaderCtrlItem> Array)
        {
            Array.Add(m_TabFotoDokuItem);
            return m_TabFotoDokuItem;
        }

        /// <summary>Waits until no upload works on the document, then keeps it for this page.</summary>
        protected override void LadeDaten_CanBlock()
        {
            base.LadeDaten_CanBlock();
            if (m_Lock == null && !string.IsNullOrEmpty(m_strDocumentLockObject))
            {
                m_Lock = CDatenaktualisierungBase_MFBase.GetDocumentLock(m_strDocumentLockObject);
                m_Lock.Wait();
            }
        }

        protected override async Task CloseNow()
        {
            await base.CloseNow();
            m_Lock?.Release();
            m_Lock = null;
        }

        protected override void AddShortcutMenueEintraege()
        {
            base.AddShortcutMenueEintraege();
            if (m_Doc.m_bModified)
                AddShortcutImageButton("ok.png", OnSpeichern);
        }

        async void OnSpeichern()
        {
            CSuccessResult Result = await SaveItem();
            if (!CSuccessResult.Success(Result))
                await CSuccessResult.ShowFehlermeldung(Result, this);
        }

        /// <summary>Before closing with changes: save them (Ja), drop them (Nein) or stay.</summary>
        async Task<bool> FrageSpeichern()
        {
            if (!m_Doc.m_bModified)
                return true;
            string Antwort = await DisplayActionSheet("Änderungen speichern?", "Abbrechen", null, "Ja", "Nein");
            if (Antwort == "Nein")
            {
                m_Doc.SetModified(false);
                return true;
            }
            if (Antwort != "Ja")
                return false;
            CSuccessResult Result = await SaveItem();
            if (CSuccessResult.Success(Result))
                return true;
            await CSuccessResult.ShowFehlermeldung(Result, this);
            return false;
        }

        /// <summary>Writes the working copy into the document; only editing pages can.</summary>
        public virtual Task<CSuccessResult> SaveItem()
        {
            return Task.FromResult(CSuccessResult.Fehler("Die Foto-Dokumentation wird nur angezeigt."));
        }

        public virtual void SetZielInfo(XmlElement_ZielInfo ZielInfo)
        {
            m_Item.m_XmlZielInfo.CopyFromViaXml(ZielInfo);
            m_ToolbarOben.UpdateTitle();
        }

        public virtual bool HasOptions()
        {
            return false;
        }

        /// <summary>Without options (read-only) a part just shows its photo or its text.</summary>
        public virtual void OnItemOption(XmlElement_FotoDoku_SingleItem Item)
        {
            if (Item.HasFoto)
                OnImageClicked(Item);
            else
                OnBeschriftungClicked(Item);
        }

        /// <summary>Shows the photo large.</summary>
        public virtual async void OnImageClicked(XmlElement_FotoDoku_SingleItem Item)
        {
            if (Item.m_ImageCtrlVisible)
                await StartNewPage(new Pages.PageFotoDokuImageEditor(this, Item));
        }

        /// <summary>Shows the whole text or caption.</summary>
        public virtual async void OnBeschriftungClicked(XmlElement_FotoDoku_SingleItem Item)
        {
            await DisplayAlert(Item.HasFoto ? "Bildunterschrift" : "Text", Item.m_TextZeile, "OK");
        }

        /// <summary>Plays the recording with the device's player.</summary>
        public virtual void OnSoundClicked(XmlElement_FotoDoku_SingleItem Item)
        {
            if (Item.m_SoundCtrlVisible)
                Xamarin.Forms.Device.OpenUri(new System.Uri(Item.m_SoundFilename));
        }
    }

    /// <summary>A photo documentation shown read-only (while it is being uploaded).</summary>
    public class CFotoDokuItemView_Anzeigen : CFotoDokuItemBaseView
    {
        public CFotoDokuItemView_Anzeigen(CFotoDokuMainView _FotoDokuView, XmlElement_FotoDokuItem _Item) : base(_FotoDokuView, _Item)
        {
        }
    }

    /// <summary>
    /// Only the target of an entry is changed: the target selection opens at once; choosing a target
    /// saves the entry and closes, cancelling closes.
    /// </summary>
    public class CFotoDokuItemView_Bearbeiten_NurFuerNeuZuordnen : CFotoDokuItemView_BearbeitenBase
    {
        bool m_bFirstUpdateUI = true;

        public CFotoDokuItemView_Bearbeiten_NurFuerNeuZuordnen(CFotoDokuMainView _FotoDokuView, XmlElement_FotoDokuItem _Item) : base(_FotoDokuView, _Item)
        {
        }

        protected override void UpdateUI()
        {
            base.UpdateUI();
            if (m_bFirstUpdateUI)
            {
                m_bFirstUpdateUI = false;
                OnAction_NeuZuordnen();
            }
        }

        public override async void SetZielInfo(XmlElement_ZielInfo ZielInfo)
        {
            base.SetZielInfo(ZielInfo);
            CSuccessResult Result = await SaveItem();
            if (!CSuccessResult.Success(Result))
                await CSuccessResult.ShowFehlermeldung(Result, this);
            await CloseNow();
        }

        public override async void OnNeuZuordnenCancelled()
        {
            await CloseNow();
        }
    }
}
