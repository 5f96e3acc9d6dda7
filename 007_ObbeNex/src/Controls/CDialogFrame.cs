/*
 * Builds framed settings panels in Xamarin.Forms. CDialogFrame lazily creates one Frame that wraps
 * a stack of a title label and whatever CreateContent returns, and caches that frame for later
 * calls. The design-mode item class turns each background/foreground mode into display text and
 * resolves the configured mode to a dark or light result. CDialogFrame_DarkMode feeds those items
 * into a radio-button frame. On each change it writes the chosen mode into its parent tab item and
 * marks that parent modified. CFrameContent_Darkmode embeds the radio stack without its own Frame.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using ObbeNex.Base;
using Xamarin.Essentials;
using ObbeNex.ValueConverter;
using ObbeNex.Pages;
using ObbeNex.DocView;

namespace ObbeNex.Controls
{
    //*************************************************************************************************************
    public abstract class CDialogFrame
    {
                                             private string m_FrameTitle;
        public                     Label     m_TitleCtrl;
                           /// <summary>
                           /// Created once by CreateMainView and returned on every later call; once
                           /// it exists, IsVisible also writes through to it.
                           /// </summary>
                           protected View      m_MainFrm             = null;
                           protected abstract View      CreateContent();


        //*********************************************************************************************************
        protected bool m_bShowRahmen = true;

                                          /// <summary>
                                          /// Holds visibility before the frame exists, so a value
                                          /// set early is applied when CreateMainView builds the
                                          /// frame.
                                          /// </summary>
                                          private bool     m_bIsVisible    = true;
        public                            bool IsVisible                    { get { return m_bIsVisible;    } 
                                                                              set { m_bIsVisible = value;  if (m_MainFrm != null) { m_MainFrm.IsVisible = value; } } }


        //*********************************************************************************************************
        public CDialogFrame(string _FrameTitle = "")
        {
            m_FrameTitle      = _FrameTitle;
        }

        //*********************************************************************************************************
        public virtual Label CreateUeberschrift()
        {
            return CCommon.CreateLabel(GetTitle());
        }

        //*********************************************************************************************************
        public virtual StackLayout CreateMainContainer()
        {
            m_TitleCtrl = CreateUeberschrift();
            // A null or empty title hides the label instead of leaving a blank row; the dark-mode
            // frame passes "" and shows only its buttons.
            if(string.IsNullOrEmpty(m_TitleCtrl.Text))  m_TitleCtrl.IsVisible = false;

            // Not cached: each call builds a new title label and calls CreateContent again.
            StackLayout Stk = new StackLayout ();
                Stk.Children.Add(m_TitleCtrl);
                Stk.Children.Add(CreateContent ());
            return  Stk;  
        }

        //*********************************************************************************************************
        public virtual View CreateMainView()
        {
            // The frame is built only on the first call, and m_bShowRahmen and the colors are read
            // just then, so changing them afterwards does not affect the cached frame.
            if (m_MainFrm == null ) {
                var LFrame                  = new Frame();
                    m_MainFrm               = LFrame;
                    LFrame.IsVisible        = m_bIsVisible;
                    LFrame.Content          = CreateMainContainer();
                    LFrame.BackgroundColor  = CColors.m_ColorWindowBackground;

                // With m_bShowRahmen false only the background color is set; border, shadow,
                // corner, margin and padding keep their Xamarin.Forms defaults.
                if (m_bShowRahmen) {
                    LFrame.BorderColor      = CColors.m_MFBlau;
                    LFrame.HasShadow        = true;
                    LFrame.CornerRadius     = 5;
                    LFrame.Margin           = 8;
                    LFrame.Padding          = 3;
                }
            }
            return m_MainFrm;
        }

        public virtual View GetMainView()
        {
            if (m_MainFrm == null ) {
                CreateMainView();
            }
            return m_MainFrm;
        }

        /// <summary>
        /// Subclasses may override this to compute the title; CreateUeberschrift reads it each time
        /// the container is built.
        /// </summary>
        protected virtual string GetTitle()
        {
            return m_FrameTitle;
        }
    }

    //*************************************************************************************************************
    public class CBackgroundForegroundDesignModeItem
    {
        public string m_Name;
        public T_BackgroundForegroundDesignMode m_Typ;

        public CBackgroundForegroundDesignModeItem(T_BackgroundForegroundDesignMode _Typ)
        {
            // The text is fixed at construction, so for WieOS it embeds the device theme as it was
            // at that moment; a later theme change needs new items.
            m_Name = GetAsText(_Typ);
            m_Typ  = _Typ;
        }
        /// <summary>
        /// Returns the stored text, so any control that shows items through ToString displays
        /// m_Name.
        /// </summary>
        public override string ToString()
        {
            return m_Name;
        }

        public static bool IstDarkmode()
        {
            // Maps the configured mode to a dark flag: WieOS follows the OS flag, the two fixed
            // modes return constants, and any other value counts as light.
            switch (CProgrammKonfigurationBase.m_BackgroundForegroundDesignMode) {
                case T_BackgroundForegroundDesignMode.WieOS            : return COSDesignHelper.m_bOSIsDark;
                case T_BackgroundForegroundDesignMode.ImmerHell        : return false;
                case T_BackgroundForegroundDesignMode.ImmerDunkel      : return true;
                default:                                                 return false;
            }
        }

        public static string GetGeraeteeinstellungDarkModeAlsText()
        {
            // Gives one text per AppTheme value; Unspecified and unknown values both say that
            // light is used.
            switch (COSDesignHelper.GetSafeAppTheme()) {
                case AppTheme.Unspecified: return "Keine Geräteunterstützung. Es wird \"Hell\" verwendet.";
                case AppTheme.Light      : return "Gerät ist auf \"Hell\" eingestellt.";
                case AppTheme.Dark       : return "Gerät ist auf \"Dunkel\" eingestellt.";
                default                  : return "Unbekanntes Geräte-Design-Thema. Es wird \"Hell\" verwendet.";
            }
        }

        public static string GetAsText(T_BackgroundForegroundDesignMode Typ)
        {
            switch (Typ) {
                case T_BackgroundForegroundDesignMode.WieOS            : return "Wie Geräteeinstellung\n" + GetGeraeteeinstellungDarkModeAlsText();
                case T_BackgroundForegroundDesignMode.ImmerHell        : return "immer \"Hell\"";
                case T_BackgroundForegroundDesignMode.ImmerDunkel      : return "immer \"Dunkel\"";
                default:                                                 return "unbekannt";
            }
        }

        /// <summary>
        /// Walks the enum values from WieOS up to ImmerDunkel, relying on the three modes being
        /// numbered consecutively from WieOS; a new mode past ImmerDunkel would not be listed.
        /// </summary>
        public static List<CBackgroundForegroundDesignModeItem> GetListe()
        {
            List<CBackgroundForegroundDesignModeItem> Liste = new List<CBackgroundForegroundDesignModeItem>();
            for(T_BackgroundForegroundDesignMode eTyp=T_BackgroundForegroundDesignMode.WieOS; eTyp<=T_BackgroundForegroundDesignMode.ImmerDunkel; eTyp++) {
                Liste.Add(new CBackgroundForegroundDesignModeItem(eTyp));
            }
            return Liste;
        }
    }

    //*************************************************************************************************************
    public class CDialogFrame_DarkMode : CDialogFrame_Radiobuttons<T_BackgroundForegroundDesignMode, CBackgroundForegroundDesignModeItem>
    {
        CTabHeaderCtrlItem_KonfigurationAnzeige m_Parent;
        public CDialogFrame_DarkMode(CTabHeaderCtrlItem_KonfigurationAnzeige _Parent) : base(CProgrammKonfigurationBase.m_BackgroundForegroundDesignMode, "")
        {
            m_Parent                = _Parent;
            // The base constructor stores the initial type without raising TypChanged, so only
            // later selections reach OnTypChanged.
            TypChanged             += OnTypChanged;
        }

        void OnTypChanged(object sender, T_BackgroundForegroundDesignMode e)
        {
            // Stores the choice in the parent tab item, not in CProgrammKonfigurationBase, and
            // flags the parent as modified.
            m_Parent.m_BackgroundForegroundDesignMode = e;
            m_Parent.SetModified();
        }

        //****************************************************************************************************
        protected override List<CBackgroundForegroundDesignModeItem> GetData()
        {
            return CBackgroundForegroundDesignModeItem.GetListe();
        }

        protected override T_BackgroundForegroundDesignMode GetType(CBackgroundForegroundDesignModeItem Item)
        {
            return Item.m_Typ;
        }

        protected override bool IsEqual(T_BackgroundForegroundDesignMode e1, T_BackgroundForegroundDesignMode e2)
        {
            return e1 == e2;
        }
    }

    //*************************************************************************************************************
    public class CFrameContent_Darkmode : CFrameContent
    {
        CDialogFrame_DarkMode m_Auswahl;
        CTabHeaderCtrlItem_KonfigurationAnzeige m_Parent;

        public CFrameContent_Darkmode(CTabHeaderCtrlItem_KonfigurationAnzeige _Parent) : base(_Parent.m_ParentContentPage, "Design")
        {
            m_Parent  = _Parent;
            // The configured mode at this moment becomes the initial selection.
            m_Auswahl = new CDialogFrame_DarkMode(_Parent);
        }

        protected override View CreateContent()
        {
            // Uses the selection's title-and-radio stack, not its Frame from GetMainView; the
            // empty title keeps the title label hidden.
            return m_Auswahl.CreateMainContainer();
        }
    }
}
