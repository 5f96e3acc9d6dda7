/*
 * Tab that collects photos for an internal mail in m_Data, which is also the list it displays. The
 * bottom toolbar adds photos from the camera or from the app's photo gallery, and the gallery
 * returns its choice through AddFromFotoGallery. New photos go to the front of the list. Each item
 * offers edit, information and delete actions. CFotosTabItem holds the image as a file name or as
 * base64 content, and it estimates its transfer size from whichever one is present.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

using Xamarin.Forms;

using SkiaSharp;

using ObbeNex.Base;
using ObbeNex.Controls;
using ObbeNex.Pages;
using ObbeNex.AcrIOReplacement;
using ObbeNex.Foto;

using PelbeRen.FotoDoku.DocView;

namespace PelbeRen.InterneMail.Pages
{
    public class CFotosTabItem : IMatchSuchbegriff
    {
        public string m_ImageFilename { get; set; }
        public string m_ImageContentBase64 { get; set; }
        public string m_ImageExtension { get; set; }

        public CFotosTabItem()
        {
        }
        /// <summary>
        /// Always false, so a search term never matches a photo item.
        /// </summary>
        public bool Match(string Suchbegriff)
        {
            return false;
        }
        /// <summary>
        /// Returns the base64 text length when content is held. Otherwise it estimates the base64
        /// size of the file as four thirds of its byte length; e.g. a 3000-byte file gives 4000. It
        /// returns 0 when there is no such file.
        /// </summary>
        public long CalcSizeItem()
        {
            if (!string.IsNullOrEmpty(m_ImageContentBase64))
                return m_ImageContentBase64.Length;
            MFFSFile SelectFile = MFFSFileSystem.GetFile(m_ImageFilename);
            if (SelectFile != null && SelectFile.Exists)
            {
                return SelectFile.Length * 4 / 3;
            }
            return 0;
        }
    }
    public class CTabHeaderCtrlItem_iMailFotos : CTabHeaderCtrlItem_ListViewMitSuche<CFotosTabItem>
            , ITabbedDialogBaseTab
            , ISelectFromFotoGallery
    {
        public PageBaseWithProgress m_Parent;
        public List<CFotosTabItem> m_Data = new List<CFotosTabItem>();

        public CTabHeaderCtrlItem_iMailFotos(PageBaseWithProgress _Parent) : base("Fotos")
        {
            m_Parent = _Parent;
        }
        protected override DataTemplate CreateDataTemplate()
        {
            return InterneMail.DataTemplates.DataTemplate_Fotos.Create(this);
        }
        /// <summary>
        /// Shows the estimated size, the pixel dimensions or "unbekannt" when they cannot be read,
        /// and, only when dimensions are known, the details added by AppendInfoReduziertesBild.
        /// </summary>
        private async void OnInformation(CFotosTabItem Item)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("Speicher: " + CFileHelper.GetFileSizeText(Item.CalcSizeItem()));

            SKSizeI? _SKSizeI_Source = await ImageHelper.GetPictSizeFromFileAsync(Item.m_ImageFilename);
            string strImage = (_SKSizeI_Source != null) ?
                string.Format("{0} x {1}", _SKSizeI_Source.Value.Width, _SKSizeI_Source.Value.Height)
                : "unbekannt";
            sb.AppendFormat("\nBild: {0}", strImage);

            if (_SKSizeI_Source != null)
                CFotoDokuItemView_BearbeitenBase.AppendInfoReduziertesBild(ref sb, _SKSizeI_Source.Value, Item.m_ImageFilename);
            await m_Parent.DisplayAlert("Information", sb.ToString(), "Ok");
        }
        /// <summary>
        /// Removes the item by reference only after the user confirms; if it is no longer in
        /// m_Data, nothing changes.
        /// </summary>
        public async void OnFotoLoeschen(CFotosTabItem Item)
        {
            bool HabeFoto = await m_Parent.DisplayAlert("Achtung", "Wirklich Foto entfernen?", "Ja", "Nein");
            if (HabeFoto)
            {
                int p = m_Data.IndexOf(Item);
                if (p >= 0)
                {
                    m_Data.RemoveAt(p);
                    UpdateListView();
                }
            }
        }
        protected override MFListViewMitSuche<CFotosTabItem> CreateListViewMitSuche()
        {
            MFListViewMitSuche<CFotosTabItem> NeuesListView = base.CreateListViewMitSuche();
            NeuesListView.m_bBenoetigeSuchenContainer = false;
            NeuesListView.HasUnevenRows = true;
            return NeuesListView;
        }
        protected override IList<CFotosTabItem> GetBaseDataArray()
        {
            return m_Data;
        }
        protected override CSuccessResult HabeDatenGeladen()
        {
            return CSuccessResult.OK();
        }
        private View CreateAction(string Text, T_StartAction action)
        {
            return (new CStartButton(Text, action)).GetMainView();
        }
        delegate Task<CRelPath> T_FotoActionFct();
        /// <summary>
        /// The toolbar is added below the list content that the base class builds.
        /// </summary>
        protected override void InitContent(StackLayout Content)
        {
            base.InitContent(Content);

            CToolbarUnten _ToolbarUnten = new CToolbarUnten();
            _ToolbarUnten.AddShortcutImageButton("foto_white.png", OnTakeFoto);
            _ToolbarUnten.AddShortcutImageButton("gallerie.png", OnFromMFGalerie);
            Content.Children.Add(_ToolbarUnten.GetMainView());
        }
        /// <summary>
        /// A null path means no photo was produced and is ignored. Inserting at index 0 keeps the
        /// newest photo on top, and UpdateListView is needed because m_Data was changed directly.
        /// </summary>
        private void AddFoto(CRelPath Result)
        {
            if (Result == null)
                return;
            CFotosTabItem Item = new CFotosTabItem();
            Item.m_ImageFilename = Result.GetFullname();
            m_Data.Insert(0, Item);
            base.UpdateListView();
        }
        /// <summary>
        /// If the action throws, RelPath stays null and AddFoto adds nothing.
        /// </summary>
        private async void OnFotoAction(T_FotoActionFct FotoActionFct)
        {
            CRelPath RelPath = null;
            try
            {
                RelPath = await FotoActionFct();
            }
            catch (Exception ex)
            {
                string S = ex.Message;
            }
            try
            {
                AddFoto(RelPath);
            }
            catch (Exception ex)
            {
                string S = ex.Message;
            }
        }
        private void OnTakeFoto()
        {
            OnFotoAction(() => { return CFotoHelper.OnTakeFoto("MF_InterneMail"); });
        }

        private void OnFromMFGalerie()
        {
            // Passing this lets the gallery return its choice through
            // ISelectFromFotoGallery.AddFromFotoGallery.
            CFotoHelper.OnSelectFromMFFotoGallery(m_Parent, this, true); ;
        }
        public void AddFromFotoGallery(CRelPath RelPath)
        {
            AddFoto(RelPath);
        }
        /// <summary>
        /// Reports data once at least one photo has been added.
        /// </summary>
        public bool HasData(out string Fehlermeldung)
        {
            Fehlermeldung = "";
            return (m_Data.Count > 0);
        }
        public bool NeedData()
        {
            return false;
        }
        public string GetFehlertext()
        {
            return "";
        }
        public CTabHeaderCtrlItem GetTab()
        {
            return this;
        }
        protected override string GetTextEmptyList()
        {
            return "Neues Foto: siehe unten";
        }
        /// <summary>
        /// Lets the user pick one of three actions for the item and runs it; when no action is
        /// chosen, nothing happens.
        /// </summary>
        public async void OnItemOption(CFotosTabItem Item)
        {
            List<CAction> Actions = new List<CAction>();
            Actions.Add(new CAction(new Command(() => { OnItemClicked(Item); }), "Bearbeiten"));
            Actions.Add(new CAction(new Command(() => { OnInformation(Item); }), "Information"));
            Actions.Add(new CAction(new Command(() => { OnFotoLoeschen(Item); }), "Löschen"));
            CAction Action = await CAction.SelectAction(Actions, m_Parent, "Option");
            if (Action != null)
            {
                Action.DoAction(null);
            }
        }
        public void OnItemClicked(CFotosTabItem Item)
        {
            m_Parent.StartNewPage(new PageBearbeiteInterneMailGrafik(this, Item), true);
        }
    }
}
