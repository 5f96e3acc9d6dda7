using System.Threading.Tasks;
using ObbeNex.Base;
using ObbeNex.Pages;

namespace ObbeNex.DocView
{
    /// <summary>
    /// The page of a document. When FileNameToOpen is set, the view loads that file of the
    /// document folder into the document while the page loads its data; a file that cannot be read
    /// is reported and the view closes.
    /// </summary>
    public class CView : PageBaseWithProgress
    {
        public CDocument m_Doc;
        public string FileNameToOpen;
        protected CSuccessResult m_OpenSuccessResult = CSuccessResult.OK();
        /// <summary>The module's own update, offered as a shortcut when set.</summary>
        public IAktualisierungDirect m_AktualisierungDirect;

        public CView(CDocument _Doc)
        {
            m_Doc = _Doc;
        }

        public override string GetPageTitle()
        {
            return m_Doc != null ? m_Doc.GetProjektTitle() : base.GetPageTitle();
        }

        protected override void LadeDaten_CanBlock()
        {
            base.LadeDaten_CanBlock();
            // Shown again, the view reads its file anew unless it holds changes not yet saved.
            if (m_Doc != null && !string.IsNullOrEmpty(FileNameToOpen) && !m_Doc.m_bModified)
                m_OpenSuccessResult = m_Doc.OnOpenDocumentNow(FileNameToOpen);
        }

        /// <summary>The framed blocks the view shows one below the other (see AddContent); none by default.</summary>
        protected virtual void GetFrameContentList(System.Collections.Generic.List<CFrameContent> content)
        {
        }

        protected override void AddContent(bool bIsHoriz, Xamarin.Forms.StackLayout Parent)
        {
            var content = new System.Collections.Generic.List<CFrameContent>();
            GetFrameContentList(content);
            if (content.Count == 0)
                return;
            var Stk = new Xamarin.Forms.StackLayout();
            foreach (CFrameContent Frame in content)
                Stk.Children.Add(Frame.GetMainView());
            Parent.Children.Add(new Xamarin.Forms.ScrollView { Content = Stk, VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand });
        }

        /// <summary>When the view's data was last fetched; shown in the menu when there is one.</summary>
        protected virtual CDatenstandInfo GetDatenstandInfo()
        {
            return null;
        }

        /// <summary>Entries of the view not yet sent to the server; a shortcut shows them.</summary>
        protected virtual int GetCountNotSync()
        {
            return 0;
        }

        /// <summary>Shows or hides the not-synchronised warning after the view's entries changed.</summary>
        protected void UpdateBtnWarnung()
        {
            UpdateShortcutMenu();
        }

        protected virtual async void OnShowNotSync()
        {
            await DisplayAlert(GetPageTitle(), GetCountNotSync() + " Einträge noch nicht synchronisiert", "OK");
        }

        /// <summary>
        /// After an update: reads the view's file again and rebuilds the content.
        /// </summary>
        protected virtual async Task<CSuccessResult> ReopenCurrentDocument()
        {
            CSuccessResult Res = CSuccessResult.OK();
            if (m_Doc != null && !string.IsNullOrEmpty(FileNameToOpen))
                Res = await Task.Run(() => m_Doc.OnOpenDocumentNow(FileNameToOpen));
            UpdateUI();
            return Res;
        }

        /// <summary>
        /// Runs the view's direct update after the given delay (once), e.g. to send a change the
        /// view has just recorded.
        /// </summary>
        protected void AnwendenDoAktualisierungInOnAppAppearing(long WarteZeitInMilliSeconds)
        {
            if (m_AktualisierungDirect == null)
                return;
            Xamarin.Forms.Device.StartTimer(System.TimeSpan.FromMilliseconds(System.Math.Max(1, WarteZeitInMilliSeconds)), () =>
            {
                OnAktualisierenDirect();
                return false;
            });
        }

        async void OnAktualisierenDirect()
        {
            await m_AktualisierungDirect.Starten(this, false, false);
            CSuccessResult Res = await ReopenCurrentDocument();
            if (!CSuccessResult.Success(Res))
                await CSuccessResult.ShowFehlermeldung(Res, this);
        }

        protected override void AddShortcutMenueEintraege()
        {
            base.AddShortcutMenueEintraege();
            if (m_AktualisierungDirect != null)
                AddShortcutImageButton("aktualisieren_whiteontransparent.png", OnAktualisierenDirect);
            if (GetCountNotSync() > 0)
                AddShortcutImageButton("warnung_weiss.png", OnShowNotSync);
        }

        protected override void AddMenueEintraege()
        {
            base.AddMenueEintraege();
            CDatenstandInfo Info = GetDatenstandInfo();
            if (Info != null)
                AddMenuButton("Datenstand", async () => await DisplayAlert("Datenstand", Info.GetAlsText(), "OK"));
        }

        protected override async void AfterLoadData_UITask()
        {
            base.AfterLoadData_UITask();
            if (!CSuccessResult.Success(m_OpenSuccessResult))
            {
                await CSuccessResult.ShowFehlermeldung(m_OpenSuccessResult, this);
                await CloseNow();
            }
        }
    }
}
