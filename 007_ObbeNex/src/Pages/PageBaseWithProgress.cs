using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObbeNex.Base;
using ObbeNex.Controls;
using Xamarin.Forms;

namespace ObbeNex.Pages
{
    /// <summary>
    /// Base of all pages: the toolbar with title, shortcuts and menu on top; below it a progress
    /// indicator and the content area; a dialog (CDialogBaseCtrl) is shown over the content. The
    /// shortcuts are built on the first appearance (back button, AddShortcutMenueEintraege, then
    /// the registered m_AddToShortcutMenuFctArray); the menu from AddMenueEintraege when it opens.
    /// </summary>
    public class PageBaseWithProgress : ContentPage, ISetProgressInterface
    {
        public delegate bool T_CanTerminatedPageSafelyFct(out string Meldung);

        public CToolbarWithMenuAndTitle m_ToolbarOben;
        public List<Func<Task<bool>>> CanClosePageHandler = new List<Func<Task<bool>>>();
        public List<T_CanTerminatedPageSafelyFct> CanTerminatedPageSafelyHandler = new List<T_CanTerminatedPageSafelyFct>();
        public List<Action> OnStopApplicationNowHandler = new List<Action>();
        public List<Action> m_AddToShortcutMenuFctArray = new List<Action>();
        public bool m_bHasShortcutPageSchliessen = true;
        /// <summary>The page's shortcuts sit in a toolbar below the content, shown even when empty.</summary>
        public bool m_bAlwaysShowToolbarUnten;
        public CToolbarUnten m_ToolbarUnten = new CToolbarUnten();
        /// <summary>The menu being built in AddMenueEintraege; a view added to it (a line) separates entries.</summary>
        protected CMenu m_Menu;

        protected CProgressControl m_CtrlProgressContainer;
        protected StackLayout m_ContentContainer;
        private ContentView m_DialogContainer;
        private CDialogBaseCtrl m_CurDialog;
        private readonly List<View> m_PageShortcuts = new List<View>();
        private List<KeyValuePair<string, Action>> m_MenuItems;
        private bool m_bFirstAppearing = true;

        public PageBaseWithProgress()
        {
            BackgroundColor = CColors.m_ColorWindowBackground;
            NavigationPage.SetHasNavigationBar(this, false);
            m_ToolbarOben = new CToolbarWithMenuAndTitle(this);
            // Whether the page really has menu entries is decided after each load of its data,
            // unless a helper switched the menu off before the first appearance.
            m_ToolbarOben.m_bHasMenuOption = true;
            m_Menu = new CMenu(this);
            m_CtrlProgressContainer = new CProgressControl();
            m_CtrlProgressContainer.IsVisible = false;
            m_ContentContainer = new StackLayout { Padding = 4, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            m_DialogContainer = new ContentView { IsVisible = false, Padding = 10, BackgroundColor = Color.FromRgba(0, 0, 0, 0.5) };

            var Body = new Grid();
            Body.Children.Add(new StackLayout { Spacing = 0, Children = { m_CtrlProgressContainer.GetMainView(), m_ContentContainer } });
            Body.Children.Add(m_DialogContainer);
            var Main = new Grid { RowSpacing = 0 };
            Main.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Main.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            Main.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Main.Children.Add(m_ToolbarOben.GetMainView(), 0, 0);
            Main.Children.Add(Body, 0, 1);
            Main.Children.Add(m_ToolbarUnten.GetMainView(), 0, 2);
            Content = Main;
        }

        public virtual string GetPageTitle()
        {
            return Title;
        }

        public virtual string GetPageSubTitle()
        {
            return "";
        }

        public Label GetUeberschriftLabel()
        {
            return m_ToolbarOben.GetUeberschriftLabel();
        }

        public virtual bool ZeigeEnergieSparenIcon()
        {
            return false;
        }

        /// <summary>
        /// Non-null (the notification topic) when the page warns about switched-off notifications.
        /// </summary>
        public virtual string ZeigeNotificationAusgeschaltetIcon()
        {
            return null;
        }

        /// <summary>
        /// Builds the page content into Parent; bIsHoriz tells whether the page is wider than high.
        /// </summary>
        protected virtual void AddContent(bool bIsHoriz, StackLayout Parent)
        {
        }

        /// <summary>
        /// Loads the page's data on a worker thread before the content is built.
        /// </summary>
        protected virtual void LadeDaten_CanBlock()
        {
        }

        /// <summary>
        /// Runs on the UI thread after the data is loaded and the content is built.
        /// </summary>
        protected virtual void AfterLoadData_UITask()
        {
        }

        /// <summary>
        /// On every appearance the data is loaded (with the progress shown) and the content built,
        /// so a page shown again (e.g. after a page opened from here closed) shows the current state.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            m_ToolbarOben.UpdateTitle();
            if (await BehandleMultiUserLogin())
                return;
            if (m_bFirstAppearing)
            {
                m_bFirstAppearing = false;
                m_bMenueMoeglich = m_ToolbarOben.m_bHasMenuOption;
                UpdateShortcutMenu();
            }
            await Reload();
        }

        bool m_bMenueMoeglich;

        /// <summary>
        /// Multi-user mode: while a login is needed (CMultiUserOptions.NeedEnterNewPassword) a page
        /// that offers the login view (ShowMultiUserLogin) shows it instead of its content and
        /// gets true (login handled here); false = go on (a user is logged in, or no login is needed or offered here).
        /// </summary>
        protected virtual Task<bool> BehandleMultiUserLogin()
        {
            if (!CMultiUserOptions.NeedEnterNewPassword())
                return Task.FromResult(false);
            return Task.FromResult(ShowMultiUserLogin());
        }

        /// <summary>Shows the multi-user login view in place of the content; true = shown. Pages without one return false.</summary>
        protected virtual bool ShowMultiUserLogin()
        {
            return false;
        }

        /// <summary>
        /// Loads the data again (worker thread, progress shown), then rebuilds the content and the
        /// shortcuts, which may depend on the data.
        /// </summary>
        protected virtual async Task Reload()
        {
            ShowProgress(true, CProgressControl.DefaultText);
            try
            {
                await Task.Run(() => LadeDaten_CanBlock());
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fehler", ex.Message, "OK");
            }
            ShowProgress(false);
            // The shortcuts are built once, at the end, when they can count on the shown data.
            m_bReload = true;
            UpdateUI();
            m_bReload = false;
            m_bContentBuilt = true;
            AfterLoadData_UITask();
            Title = GetPageTitle();
            UpdateShortcutMenu();
        }

        bool m_bReload;

        /// <summary>
        /// Rebuilds the content and the shortcuts, which may depend on it (after the load, when the
        /// orientation changes, after the data changed); pages that keep their own controls
        /// re-arrange them around the base call.
        /// </summary>
        protected virtual void UpdateUI()
        {
            BuildContent();
            if (!m_bReload)
                UpdateShortcutMenu();
        }

        /// <summary>
        /// True when the page handles a change between portrait and landscape itself
        /// (OnBehandleOrientationChange) instead of rebuilding its content.
        /// </summary>
        protected virtual bool BehandleOrientationChange()
        {
            return false;
        }

        protected virtual void OnBehandleOrientationChange()
        {
            UpdateUI();
        }

        private bool m_bContentBuilt;
        private bool? m_bLastHoriz;

        /// <summary>
        /// Once the content is built, a turn between portrait and landscape rebuilds it, or lets
        /// the page handle the turn.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (width <= 0 || height <= 0)
                return;
            bool bHoriz = width > height;
            bool bChanged = m_bLastHoriz.HasValue && m_bLastHoriz.Value != bHoriz;
            m_bLastHoriz = bHoriz;
            if (!bChanged || !m_bContentBuilt)
                return;
            if (BehandleOrientationChange())
                OnBehandleOrientationChange();
            else
                UpdateUI();
        }

        /// <summary>
        /// Builds the content area anew through AddContent.
        /// </summary>
        protected void BuildContent()
        {
            m_ContentContainer.Children.Clear();
            AddContent(Width > Height, m_ContentContainer);
        }

        // ---------------------------------------------------------------- menu and shortcuts

        protected virtual void AddMenueEintraege()
        {
        }

        protected virtual void AddShortcutMenueEintraege()
        {
        }

        public void AddMenuButton(string Text, Action Action)
        {
            m_MenuItems?.Add(new KeyValuePair<string, Action>(Text, Action));
        }

        /// <summary>
        /// An entry; with bHauptaktion it is put before the entries that are not main actions
        /// (e.g. "Jetzt Aktualisieren" above the settings entries).
        /// </summary>
        public void AddMenuButton(string Text, Action Action, bool bHauptaktion)
        {
            if (m_MenuItems == null)
                return;
            var Item = new KeyValuePair<string, Action>(Text, Action);
            if (!bHauptaktion)
            {
                m_MenuItems.Add(Item);
                m_MenuNebenaktionen.Add(Text);
                return;
            }
            int p = m_MenuItems.FindIndex(i => m_MenuNebenaktionen.Contains(i.Key));
            if (p < 0)
                m_MenuItems.Add(Item);
            else
                m_MenuItems.Insert(p, Item);
        }

        private readonly HashSet<string> m_MenuNebenaktionen = new HashSet<string>();

        /// <summary>An entry marked as chosen (a check mark before its text) when bChecked.</summary>
        public void AddMenuButtonCheck(string Text, Action Action, bool bChecked)
        {
            AddMenuButton((bChecked ? "\u2713 " : "") + Text, Action);
        }

        /// <summary>The menu of the page while AddMenueEintraege builds it.</summary>
        public class CMenu
        {
            public const string Trennlinie = "\u2500\u2500\u2500\u2500\u2500\u2500";
            readonly PageBaseWithProgress m_Page;

            internal CMenu(PageBaseWithProgress _Page)
            {
                m_Page = _Page;
            }

            /// <summary>A line between the entries added before and after; it does nothing when chosen.</summary>
            public void Add(View Trenner)
            {
                m_Page.m_MenuItems?.Add(new KeyValuePair<string, Action>(Trennlinie, null));
            }
        }

        List<KeyValuePair<string, Action>> CollectMenuItems()
        {
            m_MenuItems = new List<KeyValuePair<string, Action>>();
            m_MenuNebenaktionen.Clear();
            AddMenueEintraege();
            var Res = m_MenuItems;
            m_MenuItems = null;
            return Res;
        }

        /// <summary>
        /// Shows the menu entries as an action sheet and runs the chosen one.
        /// </summary>
        public async void MenuButton_Clicked()
        {
            var Items = CollectMenuItems();
            if (Items.Count == 0)
                return;
            string Sel = await DisplayActionSheet(GetPageTitle(), "Abbrechen", null, Items.Select(i => i.Key).ToArray());
            foreach (var Item in Items)
            {
                if (Item.Key == Sel)
                {
                    Item.Value?.Invoke();
                    return;
                }
            }
        }

        CToolbar GetShortcutToolbar()
        {
            return m_bAlwaysShowToolbarUnten ? m_ToolbarUnten : m_ToolbarOben;
        }

        public LabelButton AddShortcutTextButton(string Text, Action cmd = null)
        {
            var Btn = GetShortcutToolbar().AddShortcutTextButton(Text, cmd);
            m_PageShortcuts.Add(Btn);
            return Btn;
        }

        public CShortcutImage AddShortcutImageButton(string ImgRes, Action cmd = null)
        {
            var Btn = GetShortcutToolbar().AddShortcutImageButton(ImgRes, cmd);
            m_PageShortcuts.Add(Btn);
            return Btn;
        }

        public CShortcutImage AddShortcutImageButton(ImageSource ImgSrc, Action cmd = null)
        {
            var Btn = GetShortcutToolbar().AddShortcutImageButton(ImgSrc, cmd);
            m_PageShortcuts.Add(Btn);
            return Btn;
        }

        /// <summary>Adds the shortcut kept in Btn (made on the first call) to the page's own shortcuts.</summary>
        public void AddShortcutImageButton(ref CShortcutImage Btn, string ImgRes, Action cmd = null)
        {
            GetShortcutToolbar().AddShortcutImageButton(ref Btn, ImgRes, cmd);
            m_PageShortcuts.Add(Btn);
        }

        /// <summary>
        /// Rebuilds the page's own shortcuts; shortcuts that helpers put into the toolbar directly
        /// stay.
        /// </summary>
        public void UpdateShortcutMenu()
        {
            foreach (var vw in m_PageShortcuts)
                (vw.Parent as StackLayout)?.Children.Remove(vw);
            m_ToolbarUnten.GetMainView().IsVisible = m_bAlwaysShowToolbarUnten;
            m_PageShortcuts.Clear();
            if (m_bHasShortcutPageSchliessen)
            {
                var Btn = m_ToolbarOben.CreateShortcutImageButton("links.png", async () => await OnPageSchliessen());
                m_ToolbarOben.m_ShortcutContainer.Children.Insert(0, Btn);
                m_PageShortcuts.Add(Btn);
            }
            AddShortcutMenueEintraege();
            foreach (var Fct in m_AddToShortcutMenuFctArray)
                Fct();
            // Menu entries may depend on the loaded data, so they are counted again once it is loaded.
            if (m_bMenueMoeglich && m_bContentBuilt)
                m_ToolbarOben.m_bHasMenuOption = CollectMenuItems().Count > 0;
            m_ToolbarOben.UpdateTitle();
        }

        // ---------------------------------------------------------------- navigation

        public Task StartNewPage(Page NewPage, bool bAnimated = true)
        {
            return Navigation.PushAsync(NewPage, bAnimated);
        }

        /// <summary>
        /// Closes the page unless one of the CanClosePageHandler refuses.
        /// </summary>
        public virtual async Task OnPageSchliessen()
        {
            foreach (var Handler in CanClosePageHandler.ToList())
            {
                if (!await Handler())
                    return;
            }
            await CloseNow();
        }

        /// <summary>
        /// Removes the page from the navigation without asking.
        /// </summary>
        protected virtual async Task CloseNow()
        {
            var Stack = Navigation.NavigationStack;
            if (Stack.Count > 0 && Stack[Stack.Count - 1] == this)
                await Navigation.PopAsync();
            else if (Navigation.ModalStack.Contains(this))
                await Navigation.PopModalAsync();
            else if (Stack.Contains(this))
                Navigation.RemovePage(this);
        }

        /// <summary>
        /// The hardware back button closes an open dialog first, then the page (asking the
        /// CanClosePageHandler).
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (m_CurDialog != null)
                CloseDialog(m_CurDialog);
            else
                _ = OnPageSchliessen();
            return true;
        }

        public string GetCanTerminatedPageSafelyMsgHint()
        {
            return string.Format("Die Seite \"{0}\" enthält ungespeicherte Änderungen.", GetPageTitle());
        }

        /// <summary>
        /// False, with the reasons, when some handler reports data that would be lost on stopping
        /// the app now.
        /// </summary>
        public bool CanTerminatedPageSafely(out string Meldung)
        {
            var Meldungen = new List<string>();
            foreach (var Handler in CanTerminatedPageSafelyHandler)
            {
                if (!Handler(out string m))
                    Meldungen.Add(m);
            }
            Meldung = string.Join("\n", Meldungen);
            return Meldungen.Count == 0;
        }

        /// <summary>
        /// The app stops now: the handlers drop their unsaved state.
        /// </summary>
        /// <summary>
        /// The app goes into the background (App.OnSleep walks the navigation stack). The base
        /// page holds nothing that must be released.
        /// </summary>
        public virtual void OnSleep()
        {
        }

        /// <summary>
        /// The app comes back: the title bar is refreshed, since its status icons (battery
        /// optimisation, notifications) may have been changed in the device settings meanwhile.
        /// </summary>
        public virtual void OnResume()
        {
            m_ToolbarOben.UpdateTitle();
        }

        public virtual void OnStopApplicationNow()
        {
            foreach (var Handler in OnStopApplicationNowHandler)
                Handler();
        }

        // ---------------------------------------------------------------- dialogs

        public void ShowDialog(CDialogBaseCtrl Dlg)
        {
            m_CurDialog = Dlg;
            Dlg.m_Parent = this;
            Dlg.OnShow();
            m_DialogContainer.Content = Dlg.GetMainView();
            m_DialogContainer.IsVisible = true;
        }

        /// <summary>Closes the dialog shown; with bMitOK only when its OK check succeeds.</summary>
        public async void CloseDialog(bool bMitOK)
        {
            CDialogBaseCtrl Dlg = m_CurDialog;
            if (Dlg == null)
                return;
            if (bMitOK && !CSuccessResult.Success(await Dlg.CanCloseDialogWithOK()))
                return;
            CloseDialog(Dlg);
        }

        public void CloseDialog(CDialogBaseCtrl Dlg)
        {
            if (m_CurDialog != Dlg)
                return;
            m_CurDialog = null;
            m_DialogContainer.IsVisible = false;
            m_DialogContainer.Content = null;
            Dlg.OnClose();
        }

        // ---------------------------------------------------------------- progress

        /// <summary>
        /// Shows the progress indicator instead of the content, or the content again.
        /// </summary>
        /// <summary>Shows the progress indicator (with the default text) instead of the content.</summary>
        public void ShowProgress()
        {
            ShowProgress(true, CProgressControl.DefaultText);
        }

        /// <summary>
        /// Shows the content again after ShowProgress; the task ends when the data is shown (pages
        /// that rebuild parts of their content for it override this).
        /// </summary>
        public virtual Task ShowData()
        {
            ShowProgress(false);
            return Task.CompletedTask;
        }

        public void ShowProgress(bool bShow, string Text = null)
        {
            m_CtrlProgressContainer.IsVisible = bShow;
            m_ContentContainer.IsVisible = !bShow;
            if (bShow && Text != null)
                m_CtrlProgressContainer.SetProgressIndeterminate(Text);
        }

        public void SetProgress(double Current, double Count, string strProgressText)
        {
            Device.BeginInvokeOnMainThread(() => ShowProgress(true));
            m_CtrlProgressContainer.SetProgress(Current, Count, strProgressText);
        }

        public void SetProgressIndeterminate(string MsgText)
        {
            Device.BeginInvokeOnMainThread(() => ShowProgress(true));
            m_CtrlProgressContainer.SetProgressIndeterminate(MsgText);
        }
    }
}
