/*
 * Shared helpers for the app's Xamarin.Forms pages: a success/error result type that can show an
 * alert or a toast, a CSV-style list converter, a temp file name generator, toolbars, widget row
 * data and date ranges. CSuccessResult travels back from operations and is turned into a message
 * by GetFehlermeldung. The toolbar classes build on one another: CToolbar owns a horizontal
 * shortcut row, CToolbarWithMenu puts that row into a three-column grid with a right-hand row and
 * a menu button, and CToolbarWithMenuAndTitle adds title labels in the middle column. CZeitbereich
 * builds named day, week, month, quarter and year ranges from T_Datum.Now, and CZeitstempelHelper
 * combines T_Datum and T_Zeit values into DateTime.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PlattformSpecific.NotificationImpl;
using Xamarin.Forms;

namespace ObbeNex.Base
{
    /// <summary>
    /// Result of an operation: bSuccess says whether it worked, Fehlermeldung holds the error text
    /// and SuccessMeldung an optional text for a toast.
    /// </summary>
    public class CSuccessResult
    {
        public Boolean		bSuccess;
        public String		Fehlermeldung;
        public String		SuccessMeldung;

        public CSuccessResult(Boolean _bSuccess, String _Fehlermeldung, String _SuccessMeldung)
        {
            bSuccess		= _bSuccess;
            Fehlermeldung	= _Fehlermeldung;
            SuccessMeldung	= _SuccessMeldung;
        }
        /// <summary>
        /// Null-safe check, so callers can test a result they may not have received.
        /// </summary>
        public static Boolean Success(CSuccessResult Result)
        {
            return (Result != null) && Result.bSuccess;
        }
        /// <summary>
        /// Gives a message in every case: "erfolgreich" on success, the error text on failure, a
        /// placeholder when the error text is null or empty, and "&lt;kein Ergebnis&gt;" for a null
        /// result.
        /// </summary>
        public static String GetFehlermeldung(CSuccessResult Result)
        {
            if (Result != null)
            {
                if (Result.bSuccess)
                {
                    return "erfolgreich";
                }
                else
                {
                    String Text = Result.Fehlermeldung;
                    if (String.IsNullOrEmpty(Text))
                    {
                        Text = "<unbekannter Fehler>";
                    }
                    return Text;
                }
            }
            else
            {
                return "<kein Ergebnis>";
            }
        }
        /// <summary>
        /// Shows the text from GetFehlermeldung in an alert on the given page, so a success result
        /// also produces an alert reading "erfolgreich"; page must not be null.
        /// </summary>
        public static async Task ShowFehlermeldung(CSuccessResult Result, Page page)
        {
            String Txt = GetFehlermeldung(Result);
            await page.DisplayAlert("Achtung", Txt, "OK");
        }

        public static CSuccessResult ToDo(String Zusatz = "")
        {
            return new CSuccessResult(false, "ToDo " + Zusatz, null);
        }
        /// <summary>
        /// Error text is the empty string rather than null; the optional text is what
        /// ShowSuccessToast displays.
        /// </summary>
        public static CSuccessResult OK(String _SuccessMeldung = null)
        {
            return new CSuccessResult(true, "", _SuccessMeldung);
        }
        public static CSuccessResult Fehler(String Text)
        {
            return new CSuccessResult(false, Text, null);
        }
        /// <summary>
        /// With a single string argument the Fehler(String) overload is chosen, so braces in such a
        /// text are never seen as format items; here String.Format throws on a bad format string.
        /// </summary>
        public static CSuccessResult Fehler(String format, params object[] args)
        {
            String Text = String.Format(format, args);
            return Fehler(Text);
        }
        /// <summary>
        /// Adds the exception message on a new line, e.g. "Speichern fehlgeschlagen\nDisk full". A
        /// string plus an exception binds to this overload rather than the params one because its
        /// parameter types match exactly.
        /// </summary>
        public static CSuccessResult Fehler(String Text, Exception e)
        {
            return Fehler(Text + "\n" + e.Message);
        }
        /// <summary>
        /// Shows a short toast only for a successful result with a non-empty SuccessMeldung;
        /// failures and silent successes produce nothing.
        /// </summary>
        public static void ShowSuccessToast(CSuccessResult result)
        {
            if (!Success(result))
            {
                return;
            }
            if (String.IsNullOrEmpty(result.SuccessMeldung))
            {
                return;
            }
            CNotificator.DoShowToast(result.SuccessMeldung, ToastNotificatorDuration.Short);
        }
    }

    /// <summary>
    /// Converts a list to one separator-joined string and back, using caller-supplied conversion
    /// functions for the items; a backslash escapes the next character when reading.
    /// </summary>
    public class CSVHelper
    {
        /// <summary>
        /// Both characters can be changed per instance; they are read on every call.
        /// </summary>
        public Char m_Separator = ',';
        public Char m_Quote = '"';

        /// <summary>
        /// Conversion function for one field; returning false makes ConvertFromString stop and
        /// return false.
        /// </summary>
        public delegate Boolean T_ConvertFromStringFct<T>(String strVal, out T Val);
        public delegate String T_ConvertToStringFct<T>(T item);

        public CSVHelper()
        {
        }

        private String m_strQuote
        {
            get
            {
                return new String(this.m_Quote, 1);
            }
        }
        /// <summary>
        /// Backslash followed by the quote character, the escaped form of a quote inside a quoted
        /// value.
        /// </summary>
        private String m_WithBackspaceQuote
        {
            get
            {
                return "\\" + this.m_strQuote;
            }
        }

        /// <summary>
        /// Joins the converted items with m_Separator. A value is wrapped in quotes only when it
        /// holds the separator, the quote character or a backslash. For example, with the defaults, a,"b"
        /// becomes "a,\"b\"" including the outer quotes. An empty list gives an empty string.
        /// </summary>
        public String ConvertToString<T>(IList<T> Val, T_ConvertToStringFct<T> ConvFct)
        {
            // ConvFct must return a non-null string, because IndexOfAny is called on it.
            var Res = new System.Text.StringBuilder();
            for (int i = 0; i < Val.Count; i++)
            {
                if (i > 0)
                {
                    Res.Append(this.m_Separator);
                }
                T item = Val[i];
                String strValue = ConvFct(item);
                // Values without special characters are written as they are, so "abc" stays abc.
                if (strValue.IndexOfAny(new Char[] { this.m_Separator, this.m_Quote, '\\' }) >= 0)
                {
                    var strVal2 = new System.Text.StringBuilder(strValue);
                    // Backslashes are doubled before quotes are escaped; in the other order the
                    // backslash added in front of each quote would be doubled too. The outer
                    // wrapping below always uses a literal double quote, not m_Quote.
                    strVal2.Replace("\\", "\\\\");
                    strVal2.Replace(this.m_strQuote, this.m_WithBackspaceQuote);
                    Res.Append("\"");
                    Res.Append(strVal2);
                    Res.Append("\"");
                }
                else
                {
                    Res.Append(strValue);
                }
            }
            return Res.ToString();
        }

        /// <summary>
        /// Splits strVal back into items, returning true when the whole string was read. Example
        /// with the defaults: a,"b,c",\"d gives the fields a, b,c and "d. An empty string gives
        /// true and an empty list, and a trailing empty field such as the one after "a," is not
        /// added. On false, Val keeps the items converted before the failure.
        /// </summary>
        public Boolean ConvertFromString<T>(String strVal, out IList<T> Val, T_ConvertFromStringFct<T> ConvFct)
        {
            Val = new List<T>();
            var line = new System.Text.StringBuilder();
            // "quoted"
            Boolean bQuotes = false;
            for (int i = 0; i < strVal.Length; i++)
            {
                Char c = strVal[i];
                // A backslash is checked before the separator and the quote, so an escaped
                // separator or quote is taken as plain text even outside quotes.
                if (c == '\\')
                {
                    // Escape-Sequenz
                    if ((i + 1) >= strVal.Length)
                    {
                        // Achtung, falscher Formatfehler!
                        return false;
                    }
                    line.Append(strVal[i + 1]);
                    i++;
                }
                else if (c == this.m_Separator && !bQuotes)
                {
                    // A separator inside quotes falls through to the quote or append branches
                    // instead of ending the field.
                    T objVal;
                    if (!ConvFct(line.ToString(), out objVal))
                    {
                        return false;
                    }
                    Val.Add(objVal);
                    line.Clear();
                }
                else if (c == this.m_Quote)
                {
                    // Quote characters only switch the quoted state and are not copied into the
                    // field.
                    bQuotes = !bQuotes;
                }
                else
                {
                    line.Append(c);
                }
            }
            // The last field has no separator after it, so it is converted here, but only when it
            // holds at least one character.
            if (line.Length > 0)
            {
                T objVal;
                if (!ConvFct(line.ToString(), out objVal))
                {
                    return false;
                }
                Val.Add(objVal);
                line.Clear();
            }
            return true;
        }
    }

    /// <summary>
    /// Hands out temp file names of the form tmp&lt;ID&gt;.&lt;Extension&gt; that do not exist yet
    /// in the target directory.
    /// </summary>
    public static class CTempFileHelper
    {
        /// <summary>
        /// Shared by all threads of the process and starts at 0 again each time the app starts, so
        /// the first ID handed out is 1.
        /// </summary>
        static Int32 LastTempID = 0;
        static Int32 GetNextTempID()
        {
            // Interlocked.Increment makes concurrent callers receive different IDs.
            return System.Threading.Interlocked.Increment(ref LastTempID);
        }

        /// <summary>
        /// Creates (or opens) the subdirectory under AppData first and returns it in TempDir, then
        /// picks a free name inside it.
        /// </summary>
        public static void CreateTempFile(String RelAppDataSubDir, String Extension, out AcrIOReplacement.MFFSDirectory TempDir, out String TempFileName, out AcrIOReplacement.MFFSFile ResultFile)
        {
            TempDir = AcrIOReplacement.MFFSFileSystem.Current.AppData.CreateSubdirectory(RelAppDataSubDir);
            CreateTempFile(Extension, TempDir, out TempFileName, out ResultFile);
        }

        /// <summary>
        /// Tries IDs in increasing order until a name is not found in TempDir, then creates that
        /// file. For example, if tmp1.csv already exists from an earlier run, the next ID is tried,
        /// giving tmp2.csv.
        /// </summary>
        public static void CreateTempFile(String Extension, AcrIOReplacement.MFFSDirectory TempDir, out String TempFileName, out AcrIOReplacement.MFFSFile ResultFile)
        {
            Int32 TempID = GetNextTempID();
            TempFileName = "";
            while (true)
            {
                TempFileName = String.Format("tmp{0}.{1}", TempID, Extension);
                if (TempDir.FileExists(TempFileName) == false)
                {
                    ResultFile = TempDir.CreateFile(TempFileName);
                    return;
                }
                TempID = GetNextTempID();
            }
        }
        /// <summary>
        /// Creates the file but returns only its name; the MFFSFile object is dropped.
        /// </summary>
        public static String CreateTempFile(String Extension, AcrIOReplacement.MFFSDirectory TempDir)
        {
            AcrIOReplacement.MFFSFile file;
            String TempFileName;
            CreateTempFile(Extension, TempDir, out TempFileName, out file);
            return TempFileName;
        }
        /// <summary>
        /// Uses "$$$" as the extension, e.g. tmp3.$$$.
        /// </summary>
        public static String CreateTempFile(AcrIOReplacement.MFFSDirectory TempDir)
        {
            AcrIOReplacement.MFFSFile file;
            String TempFileName;
            CreateTempFile("$$$", TempDir, out TempFileName, out file);
            return TempFileName;
        }
    }

    /// <summary>
    /// Horizontal row of shortcut views inside a horizontal ScrollView, both in the menu background
    /// color; GetMainView returns the view to place on a page.
    /// </summary>
    public class CToolbar
    {
        public ScrollView m_ScrollView;
        public StackLayout m_ShortcutContainer;

        public CToolbar()
        {
            m_ShortcutContainer = new StackLayout { Orientation = StackOrientation.Horizontal, BackgroundColor = CColors.m_MenuBk };
            m_ScrollView = new ScrollView { Orientation = ScrollOrientation.Horizontal, BackgroundColor = CColors.m_MenuBk, HorizontalOptions = LayoutOptions.FillAndExpand, Content = m_ShortcutContainer };
        }

        public virtual View GetMainView()
        {
            return m_ScrollView;
        }

        public virtual void Clear()
        {
            m_ShortcutContainer.Children.Clear();
        }

        public Int32 GetShortcutItemLength()
        {
            return m_ShortcutContainer.Children.Count;
        }

        /// <summary>
        /// Counts only children whose IsVisible is true, so hidden shortcuts are left out of the
        /// total.
        /// </summary>
        public Int32 GetVisibleShortcutItemLength()
        {
            Int32 iRes = 0;
            foreach (var Item in m_ShortcutContainer.Children)
            {
                if (Item.IsVisible) iRes++;
            }
            return iRes;
        }
        public void AddShortcut(View vw)
        {
            m_ShortcutContainer.Children.Add(vw);
        }

        /// <summary>
        /// Text buttons get the menu text color, bold text at 1.5 times the default font size of
        /// the created label, and the menu background.
        /// </summary>
        public LabelButton CreateShortcutTextButton(String Text, Action cmd = null)
        {
            var lbl = CCommon.CreateTextLabelButton(Text, cmd);
            lbl.TextColor = CColors.m_MenuBtnText;
            lbl.FontSize *= 1.5;
            lbl.FontAttributes = FontAttributes.Bold;
            lbl.BackgroundColor = CColors.m_MenuBk;
            return lbl;
        }
        /// <summary>
        /// The button is kept in the caller's variable through ref and only created while that
        /// variable is null, so after Clear the same instance and command are added again instead
        /// of a new one.
        /// </summary>
        public void AddShortcutImageButton(ref CShortcutImage Btn, String _ImgRes, Action cmd = null)
        {
            if (Btn == null)
            {
                Btn = CreateShortcutImageButton(_ImgRes, cmd);
            }
            AddShortcut(Btn);
        }
        public void AddShortcutImageButton(ref CShortcutImage Btn, ImageSource _ImgSrc, Action cmd = null)
        {
            if (Btn == null)
            {
                Btn = CreateShortcutImageButton(_ImgSrc, cmd);
            }
            AddShortcut(Btn);
        }

        public CShortcutImage CreateShortcutImageButton(String _ImgRes, Action cmd = null)
        {
            return CCommon.CreateShortcutImage(_ImgRes, cmd);
        }

        public CShortcutImage CreateShortcutImageButton(ImageSource _ImgRes, Action cmd = null)
        {
            return CCommon.CreateShortcutImage(_ImgRes, cmd);
        }

        public LabelButton AddShortcutTextButton(String Text, Action cmd = null)
        {
            var Btn = this.CreateShortcutTextButton(Text, cmd);
            this.AddShortcut(Btn);
            return Btn;
        }

        public CShortcutImage AddShortcutImageButton(String ImgRes, Action cmd = null)
        {
            CShortcutImage Btn = CreateShortcutImageButton(ImgRes, cmd);
            this.AddShortcut(Btn);
            return Btn;
        }

        public CShortcutImage AddShortcutImageButton(ImageSource ImgRes, Action cmd = null)
        {
            CShortcutImage Btn = CreateShortcutImageButton(ImgRes, cmd);
            this.AddShortcut(Btn);
            return Btn;
        }
    }

    /// <summary>
    /// Bottom toolbar: 10 units of left padding and a fixed height of the default icon size plus 4
    /// for both the row and the scroll view.
    /// </summary>
    public class CToolbarUnten : CToolbar
    {
        public CToolbarUnten()
        {
            this.m_ScrollView.Padding = new Thickness(10, 0, 0, 0);
            this.m_ShortcutContainer.HeightRequest = CCommon.DefaultIconSize + 4;
            this.m_ScrollView.HeightRequest = CCommon.DefaultIconSize + 4;
        }
    }

    /// <summary>
    /// Toolbar for a page: the inherited left shortcut row, a centered middle container and a right
    /// row holding the notice icon and the menu button, placed in a grid of columns Auto, Star,
    /// Auto.
    /// </summary>
    public class CToolbarWithMenu : CToolbar
    {
        protected Grid m_MainContainer;
        protected StackLayout m_CenterContainer;
        protected CShortcutImage m_MenuButton;
        protected CShortcutImage m_WichtigeInformationAnAnwenderIcon;
        protected StackLayout m_RightShortcutContainer;
        /// <summary>
        /// Page that receives the menu click, opens the notice page and answers which notice icons
        /// should be shown.
        /// </summary>
        protected ObbeNex.Pages.PageBaseWithProgress m_Parent;
        /// <summary>
        /// Setting this shows or hides the menu button and re-evaluates the notice icon, which is
        /// only shown while a menu option exists.
        /// </summary>
        public Boolean m_bHasMenuOption
        {
            get
            {
                return _bHasMenuOption;
            }
            set
            {
                _bHasMenuOption = value;
                m_MenuButton.IsVisible = _bHasMenuOption;
                UpdateMainIcons();
            }
        }
        private Boolean _bHasMenuOption;

        public CToolbarWithMenu(ObbeNex.Pages.PageBaseWithProgress _Parent)
        {
            m_Parent = _Parent;

            // The cast to Command picks the CreateShortcutImage overload taking a Command, since a
            // bare null would fit more than one; the real command is set right after.
            m_MenuButton = CCommon.CreateShortcutImage("menu.png", (Command)null);
            m_MenuButton.Command = new Command(() =>
            {
                m_Parent.MenuButton_Clicked();
            });
            m_MenuButton.IsVisible = false;

            m_WichtigeInformationAnAnwenderIcon = CCommon.CreateShortcutImage("Glocke.png", (Command)null);
            m_WichtigeInformationAnAnwenderIcon.Command = new Command(() =>
            {
                // Opens the notice page on the parent page; the flag passed is used by
                // StartNewPage.
                m_Parent.StartNewPage(new ObbeNex.Pages.CWichtigeInformationAnAnwenderView(_Parent), true);
            });
            m_WichtigeInformationAnAnwenderIcon.IsVisible = false;
            // Right row order: notice icon first, menu button last, so the menu button sits at the
            // right edge.
            m_RightShortcutContainer = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.End, BackgroundColor = CColors.m_MenuBk };
            m_RightShortcutContainer.Children.Add(m_WichtigeInformationAnAnwenderIcon);
            m_RightShortcutContainer.Children.Add(m_MenuButton);
            m_CenterContainer = new StackLayout();
            m_CenterContainer.Orientation = StackOrientation.Vertical;
            m_CenterContainer.BackgroundColor = CColors.m_MenuBk;
            m_CenterContainer.HorizontalOptions = LayoutOptions.CenterAndExpand;
            m_CenterContainer.VerticalOptions = LayoutOptions.Fill;
            m_MainContainer = new Grid();
            m_MainContainer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            m_MainContainer.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            m_MainContainer.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            m_MainContainer.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            m_MainContainer.BackgroundColor = CColors.m_MenuBk;
            m_MainContainer.HorizontalOptions = LayoutOptions.FillAndExpand;
            // The left row goes straight into grid column 0, so this toolbar shows it without the
            // base class's scroll view; GetMainView returns the grid.
            m_MainContainer.Children.Add(this.m_ShortcutContainer, 0, 0);
            m_MainContainer.Children.Add(this.m_CenterContainer, 1, 0);
            m_MainContainer.Children.Add(m_RightShortcutContainer, 2, 0);
            m_ShortcutContainer.Margin = new Thickness(10, 0, 0, 0);
            m_RightShortcutContainer.Margin = new Thickness(0, 0, 10, 0);
        }

        /// <summary>
        /// Entry point for refreshing the icons after state changes; m_bHasMenuOption and
        /// UpdateTitle both call it.
        /// </summary>
        public void UpdateMainIcons()
        {
            UpdateWichtigeInformationAnAnwenderIcon();
        }

        /// <summary>
        /// Visible only when the page has a menu option and at least one of the two notices
        /// applies.
        /// </summary>
        public void UpdateWichtigeInformationAnAnwenderIcon()
        {
            m_WichtigeInformationAnAnwenderIcon.IsVisible = m_bHasMenuOption && (m_bZeigeInfoEnergieSparen || m_bZeigeInfoNotificationAusgeschaltet);
        }

        /// <summary>
        /// True when the page wants the battery icon, the platform can report battery optimization
        /// and that optimization is switched on.
        /// </summary>
        private Boolean m_bZeigeInfoEnergieSparen
        {
            get
            {
                return
                    m_Parent.ZeigeEnergieSparenIcon() &&
                    PlattformSpecific.CPlattformSpecific.HabeBatteryOptimizationInformation() &&
                    PlattformSpecific.CPlattformSpecific.BatteryOptimizationAngeschaltet()
                    ;
            }
        }
        /// <summary>
        /// True when the page returns a non-null value from ZeigeNotificationAusgeschaltetIcon, the
        /// platform can report the notification setting and notifications are switched off.
        /// </summary>
        private Boolean m_bZeigeInfoNotificationAusgeschaltet
        {
            get
            {
                return
                    (m_Parent.ZeigeNotificationAusgeschaltetIcon() != null) && 
                    PlattformSpecific.CPlattformSpecific.HabeNotificationInformation() &&
                    !PlattformSpecific.CPlattformSpecific.NotificationInformationAngeschaltet()
                    ;
            }
        }

        /// <summary>
        /// Changes only the grid and the middle container; the two shortcut rows keep the menu
        /// background color.
        /// </summary>
        public virtual void SetBackgroundColor(Color Clr)
        {
            m_MainContainer.BackgroundColor = Clr;
            m_CenterContainer.BackgroundColor = Clr;
        }

        public override View GetMainView()
        {
            return m_MainContainer;
        }

        public override void Clear()
        {
            m_ShortcutContainer.Children.Clear();
            ClearRightShortcutContainer();
        }
        /// <summary>
        /// Leaves m_MenuButton as the only child; the notice icon added in the constructor is not
        /// put back, so callers that need it must add it again.
        /// </summary>
        public virtual void ClearRightShortcutContainer()
        {
            m_RightShortcutContainer.Children.Clear();
            m_RightShortcutContainer.Children.Add(m_MenuButton);
        }

        public virtual void AddRightShortcut(View vw)
        {
            m_RightShortcutContainer.Children.Add(vw);
        }

        /// <summary>
        /// Inserting at index 0 places the view at the left end of the right row.
        /// </summary>
        public virtual void AddAsFirstRightShortcut(View vw)
        {
            m_RightShortcutContainer.Children.Insert(0, vw);
        }

        public LabelButton AddRightShortcutTextButton(String Text)
        {
            var Btn = this.CreateShortcutTextButton(Text);
            this.AddRightShortcut(Btn);
            return Btn;
        }
        public LabelButton AddAsFirstRightShortcutTextButton(String Text)
        {
            var Btn = this.CreateShortcutTextButton(Text);
            this.AddAsFirstRightShortcut(Btn);
            return Btn;
        }

        public CShortcutImage AddRightShortcutImageButton(String ImgRes, Action cmd = null)
        {
            CShortcutImage Btn = CreateShortcutImageButton(ImgRes, cmd);
            this.AddRightShortcut(Btn);
            return Btn;
        }

        public CShortcutImage AddAsFirstRightShortcutImageButton(String ImgRes, Action cmd = null)
        {
            CShortcutImage Btn = CreateShortcutImageButton(ImgRes, cmd);
            this.AddAsFirstRightShortcut(Btn);
            return Btn;
        }
    }

    /// <summary>
    /// Adds a title, a subtitle and a user line in the middle column; UpdateTitle fills them from
    /// the parent page and the multi-user settings.
    /// </summary>
    public class CToolbarWithMenuAndTitle : CToolbarWithMenu
    {
        public const Int32 DefaultTitleFontSize = 20;
        protected Label m_PrgTitleCtrl;
        protected Label m_PrgSubTitleCtrl;
        protected Label m_MultiUserSubTitleCtrl;

        public CToolbarWithMenuAndTitle(ObbeNex.Pages.PageBaseWithProgress _Parent) : base(_Parent)
        {
            m_Parent = _Parent;
            // Subtitle is half the title size and the user line copies the subtitle size; the user
            // line starts hidden until UpdateTitle gives it text.
            m_PrgTitleCtrl = CreateLabel();
            m_PrgSubTitleCtrl = CreateLabel();
            m_PrgSubTitleCtrl.FontSize *= 0.5;
            m_MultiUserSubTitleCtrl = CreateLabel();
            m_MultiUserSubTitleCtrl.FontSize = m_PrgSubTitleCtrl.FontSize;
            m_MultiUserSubTitleCtrl.IsVisible = false;
            m_CenterContainer.Spacing = 0;
            m_CenterContainer.Padding = 0;
            // Transparent spacer a quarter of the default control font size high, placed above the
            // title.
            m_CenterContainer.Children.Add(new BoxView { Color = Color.Transparent, HeightRequest = 0.25 * CCommon.DefaultCtrlFontSize });
            m_CenterContainer.Children.Add(m_PrgTitleCtrl);
            m_CenterContainer.Children.Add(m_PrgSubTitleCtrl);
            m_CenterContainer.Children.Add(m_MultiUserSubTitleCtrl);
        }
        /// <summary>
        /// Labels start with the text "_" and a font size scaled from 20 by the configured display
        /// size; long texts are cut in the middle.
        /// </summary>
        private Label CreateLabel()
        {
            var Res = CCommon.CreateLabel("_");
            Res.FontSize = CProgrammKonfigurationBase.GetAnzeigeGroesse(DefaultTitleFontSize);
            Res.LineBreakMode = LineBreakMode.MiddleTruncation;
            Res.BackgroundColor = CColors.m_MenuBk;
            Res.TextColor = CColors.m_MenuBtnText;
            Res.HorizontalOptions = LayoutOptions.CenterAndExpand;
            Res.VerticalOptions = LayoutOptions.Fill;
            Res.HorizontalTextAlignment = TextAlignment.Center;
            return Res;
        }

        /// <summary>
        /// Removes strEnd once when str ends with it; any other text is left alone.
        /// </summary>
        private static void RemoveEnd(ref String str, String strEnd)
        {
            if (str.EndsWith(strEnd))
            {
                str = str.Left(str.Length - strEnd.Length);
            }
        }

        /// <summary>
        /// Reads title and subtitle from the page, builds the user line and refreshes the icons.
        /// For a logged-in user "Meier (A)", " (A)" is removed, giving "Benutzer: Meier". If
        /// nothing is left after the removal, the line stays empty and is hidden.
        /// </summary>
        public void UpdateTitle()
        {
            String Title = this.m_Parent.GetPageTitle();
            String SubTitle = this.m_Parent.GetPageSubTitle();
            String MultiUserSubTitle = "";
            // The user line is only filled when multi-user mode is on and no new password is
            // needed.
            if (CMultiUserOptions.m_bEnabled && !CMultiUserOptions.NeedEnterNewPassword())
            {
                // Multiuser angeschaltet, Passwort schon eingegeben --> Benutzer anzeigen
                if (!String.IsNullOrEmpty(CMultiUserOptions.m_RealUserNameLoggedIn))
                {
                    MultiUserSubTitle = CMultiUserOptions.m_RealUserNameLoggedIn;
                    RemoveEnd(ref MultiUserSubTitle, " (A)");
                    RemoveEnd(ref MultiUserSubTitle, " (M)");
                    if (!String.IsNullOrEmpty(MultiUserSubTitle))
                    {
                        MultiUserSubTitle = "Benutzer: " + MultiUserSubTitle;
                    }
                }
            }

            UpdateMainTitle(Title);
            UpdateSubTitle(SubTitle);
            UpdateMultiUserSubTitle(MultiUserSubTitle);
            UpdateMainIcons();
        }

        public void UpdateMainTitle(String Title)
        {
            UpdateText(m_PrgTitleCtrl, Title);
        }

        public void UpdateSubTitle(String Title)
        {
            UpdateText(m_PrgSubTitleCtrl, Title);
        }

        public void UpdateMultiUserSubTitle(String Title)
        {
            UpdateText(m_MultiUserSubTitleCtrl, Title);
        }

        /// <summary>
        /// An empty or null text hides the label, so no blank line takes space in the middle
        /// column.
        /// </summary>
        private static void UpdateText(Label lbl, String Text)
        {
            lbl.IsVisible = !String.IsNullOrEmpty(Text);
            lbl.Text = Text;
        }

        public Label GetUeberschriftLabel()
        {
            return m_PrgTitleCtrl;
        }

        /// <summary>
        /// Only the main title label takes the new color; the subtitle and user labels keep the
        /// menu background.
        /// </summary>
        public override void SetBackgroundColor(Color Clr)
        {
            base.SetBackgroundColor(Clr);
            m_PrgTitleCtrl.BackgroundColor = Clr;
        }
    }

    /// <summary>
    /// Data for one widget row: display text, a reference string, a bold flag and an icon ID that
    /// defaults to 0.
    /// </summary>
    public class CWidgetData
    {
        public String Textzeile
        {
            get;
            set;
        }
        public String ItemRefData
        {
            get;
            set;
        }
        public Boolean bBold
        {
            get;
            set;
        }
        public Int32 m_IconID
        {
            get;
            set;
        }
        public CWidgetData(String _Textzeile, String _ItemRefData, Boolean _bBold, Int32 _IconID = 0)
        {
            Textzeile = _Textzeile;
            ItemRefData = _ItemRefData;
            bBold = _bBold;
            m_IconID = _IconID;
        }
    }

    /// <summary>
    /// Named date range with inclusive ends m_Von and m_Bis; m_IstGesamt makes Enthaelt accept any
    /// date, while m_IstFreieEingabe is only a flag for callers.
    /// </summary>
    public class CZeitbereich
    {
        public T_Datum m_Von;
        public T_Datum m_Bis;
        public String m_Text;

        public Boolean m_IstFreieEingabe;
        public Boolean m_IstGesamt;

        public CZeitbereich(String _Text, T_Datum _von, T_Datum _bis)
        {
            this.m_Von = _von;
            this.m_Bis = _bis;
            this.m_Text = _Text;
        }

        /// <summary>
        /// Start and end are the same day, so the range covers exactly one day.
        /// </summary>
        public static CZeitbereich Gestern()
        {
            T_Datum t = T_Datum.Now;
            t.Decr();
            T_Datum t2 = new T_Datum(t);
            return new CZeitbereich("gestern", t, t2);
        }

        public static CZeitbereich Heute()
        {
            T_Datum t = T_Datum.Now;
            T_Datum t2 = new T_Datum(t);
            return new CZeitbereich("heute", t, t2);
        }

        public static CZeitbereich Morgen()
        {
            T_Datum t = T_Datum.Now;
            t.Incr();
            T_Datum t2 = new T_Datum(t);
            return new CZeitbereich("morgen", t, t2);
        }

        /// <summary>
        /// Goes back to this week's Monday, then 7 more days; the end is 6 days after that start,
        /// i.e. the Sunday before this week.
        /// </summary>
        public static CZeitbereich LetzteWoche()
        {
            T_Datum t = T_Datum.Now;
            t.DecrementUntilMonday();
            t.Sub(7);
            T_Datum t2 = new T_Datum(t);
            t2.Add(6);
            return new CZeitbereich("letzte Woche", t, t2);
        }

        public static CZeitbereich DieseWoche()
        {
            T_Datum t = T_Datum.Now;
            t.DecrementUntilMonday();
            // Woche anfangen
            T_Datum tLast = new T_Datum(t);
            tLast.Add(6);
            return new CZeitbereich("diese Woche", t, tLast);
        }

        /// <summary>
        /// Monday of this week plus 7 gives next Monday; the range runs 6 days from there.
        /// </summary>
        public static CZeitbereich NaaechsteWoche()
        {
            T_Datum t = T_Datum.Now;
            t.DecrementUntilMonday();
            t.Add(7);
            T_Datum t2 = new T_Datum(t);
            t2.Add(6);
            return new CZeitbereich("nächste Woche", t, t2);
        }

        /// <summary>
        /// The day is set to 1 before the month changes, so the day is valid in every month;
        /// January wraps to December of the previous year, and the end day is the length of that
        /// month.
        /// </summary>
        public static CZeitbereich LetzterMonat()
        {
            T_Datum t = T_Datum.Now;
            t.Tag = 1; t.Monat--;
            if (t.Monat == 0) { t.Monat = 12; t.Jahr--; }
            T_Datum t2 = new T_Datum(t);
            t2.Tag = t.GetAnzahlTageMonat();
            return new CZeitbereich("letzter Monat", t, t2);
        }

        public static CZeitbereich DieserMonat()
        {
            T_Datum t = T_Datum.Now;
            t.Tag = 1;
            T_Datum t2 = new T_Datum(t);
            t2.Tag = t.GetAnzahlTageMonat();
            return new CZeitbereich("dieser Monat", t, t2);
        }

        public static CZeitbereich NaechsterMonat()
        {
            T_Datum t = T_Datum.Now;
            t.Tag = 1; t.Monat++;
            if (t.Monat == 13) { t.Monat = 1; t.Jahr++; }
            T_Datum t2 = new T_Datum(t);
            t2.Tag = t.GetAnzahlTageMonat();
            return new CZeitbereich("nächster Monat", t, t2);
        }

        /// <summary>
        /// Finds the first month of the current quarter: for May, (5 - 1) / 3 = 1 and 1 * 3 + 1 =
        /// 4, so the range runs from 1 April to 30 June.
        /// </summary>
        private static CZeitbereich GetCurrentQuartal_H(String Text)
        {
            T_Datum t = T_Datum.Now;
            t.Tag = 1;
            t.Monat = (t.Monat - 1) / 3;
            t.Monat = t.Monat * 3 + 1;
            T_Datum t2 = new T_Datum(t);
            t2.Monat += 2;
            t2.Tag = t2.GetAnzahlTageMonat();
            return new CZeitbereich(Text, t, t2);
        }

        /// <summary>
        /// Moves both ends back three months. From the first quarter the start month drops to -2 or
        /// below, so the range becomes 1 October to 31 December of the previous year. Otherwise the
        /// end day is recomputed, e.g. 31 December becomes 30 September.
        /// </summary>
        public static CZeitbereich LetztesQuartal()
        {
            CZeitbereich Res = GetCurrentQuartal_H("letztes Quartal");
            Res.m_Von.Monat -= 3;
            Res.m_Bis.Monat -= 3;
            if (Res.m_Von.Monat <= 0) { Res.m_Von.Monat = 10; Res.m_Von.Jahr--; Res.m_Bis.Tag = 31; Res.m_Bis.Monat = 12; Res.m_Bis.Jahr = Res.m_Von.Jahr; }
            else Res.m_Bis.Tag = Res.m_Bis.GetAnzahlTageMonat();
            return Res;
        }

        public static CZeitbereich DiesesQuartal()
        {
            return GetCurrentQuartal_H("dieses Quartal");
        }

        /// <summary>
        /// Moves both ends forward three months. From the fourth quarter the start month passes 12,
        /// so the range becomes 1 January to 31 March of the next year. Otherwise the end day is
        /// recomputed, e.g. 30 June becomes 30 September.
        /// </summary>
        public static CZeitbereich NaechsterQuartal()
        {
            CZeitbereich Res = GetCurrentQuartal_H("nächstes Quartal");
            Res.m_Von.Monat += 3;
            Res.m_Bis.Monat += 3;
            if (Res.m_Von.Monat > 12) { Res.m_Von.Monat = 1; Res.m_Von.Jahr++; Res.m_Bis.Tag = 31; Res.m_Bis.Monat = 3; Res.m_Bis.Jahr = Res.m_Von.Jahr; }
            else Res.m_Bis.Tag = Res.m_Bis.GetAnzahlTageMonat();
            return Res;
        }

        public static CZeitbereich LetztesJahr()
        {
            T_Datum t = T_Datum.Now;
            t.Tag = 1;
            t.Monat = 1;
            t.Jahr--;
            T_Datum t2 = new T_Datum(t);
            t2.Tag = 31;
            t2.Monat = 12;
            return new CZeitbereich("letztes Jahr", t, t2);
        }

        public static CZeitbereich DiesesJahr()
        {
            T_Datum t = T_Datum.Now;
            t.Tag = 1;
            t.Monat = 1;
            T_Datum t2 = new T_Datum(t);
            t2.Tag = 31;
            t2.Monat = 12;
            return new CZeitbereich("dieses Jahr", t, t2);
        }

        public static CZeitbereich NaechstesJahr()
        {
            T_Datum t = T_Datum.Now;
            t.Tag = 1;
            t.Monat = 1;
            t.Jahr++;
            T_Datum t2 = new T_Datum(t);
            t2.Tag = 31;
            t2.Monat = 12;
            return new CZeitbereich("nächstes Jahr", t, t2);
        }

        /// <summary>
        /// Default range from 1.1.2000 to 31.12 of next year, marked as free input; unlike Gesamt,
        /// Enthaelt still checks these bounds.
        /// </summary>
        public static CZeitbereich FreieEingabe()
        {
            return new CZeitbereich("Zeitbereich", new T_Datum(1, 1, 2000), new T_Datum(31, 12, T_Datum.Now.Jahr + 1)) { m_IstFreieEingabe = true };
        }

        public static CZeitbereich Gesamt()
        {
            return new CZeitbereich("Alles", new T_Datum(1, 1, 2000), new T_Datum(31, 12, T_Datum.Now.Jahr + 1)) { m_IstGesamt = true };
        }

        /// <summary>
        /// Both ends count as inside: a date equal to m_Von or m_Bis gives true.
        /// </summary>
        public Boolean Enthaelt(T_Datum Datum)
        {
            if (this.m_IstGesamt)
            {
                return true;
            }
            if (Datum.Compare(this.m_Von) < 0)
            {
                return false;
            }
            if (Datum.Compare(this.m_Bis) > 0)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Builds DateTime values from T_Datum and T_Zeit parts; milliseconds are dropped and the
    /// result has DateTimeKind.Unspecified.
    /// </summary>
    public static class CZeitstempelHelper
    {
        /// <summary>
        /// Keeps the time of day from Zeitstempel and takes the date from Other; an impossible date
        /// makes the DateTime constructor throw ArgumentOutOfRangeException.
        /// </summary>
        public static DateTime SetDatum(DateTime Zeitstempel, T_Datum Other)
        {
            return new DateTime(Other.Jahr, Other.Monat, Other.Tag, Zeitstempel.Hour, Zeitstempel.Minute, Zeitstempel.Second);
        }

        /// <summary>
        /// Keeps the date and replaces the time; values out of range (e.g. hour 24) throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static DateTime SetTime(DateTime Zeitstempel, int hourOfDay, int minute, int second)
        {
            return new DateTime(Zeitstempel.Year, Zeitstempel.Month, Zeitstempel.Day, hourOfDay, minute, second);
        }
        public static DateTime SetTime(DateTime Zeitstempel, T_Zeit Zeit)
        {
            return SetTime(Zeitstempel, Zeit.Stunde, Zeit.Minute, Zeit.Sekunde);
        }

        public static DateTime GetFromDateTime(T_Datum other, T_Zeit zeit)
        {
            return new DateTime(other.Jahr, other.Monat, other.Tag, zeit.Stunde, zeit.Minute, zeit.Sekunde);
        }
    }
}
