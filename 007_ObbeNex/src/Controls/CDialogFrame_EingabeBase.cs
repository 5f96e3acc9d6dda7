/*
 * Provides input rows for settings frames built on CDialogFrame. Text input uses an editable Entry
 * next to a label. Number input shows the value in a read-only, underlined label; tapping the row
 * asks the parent page to show a numeric input dialog, whose OnNewValue writes back through
 * m_Value and so refreshes the label. DDX methods read the shown text back, check it, store it and
 * return a CSuccessResult. The generic radio-button frame keeps its selected enum value and the
 * group's SelectedIndex in step in both directions and raises TypChanged for each real change.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using ObbeNex.Base;

namespace ObbeNex.Controls
{
    //*************************************************************************************************************
    public class CDialogFrame_EingabeBase : CDialogFrame
    {
                                             /// <summary>
                                             /// Built in the constructor so subclasses can add
                                             /// children to the row, as the password button does.
                                             /// </summary>
                                             protected StackLayout Main;
                                             protected Label       m_Lbl;
                                             protected Entry       m_Entry;

        public CDialogFrame_EingabeBase(string Label, string _FrameTitle = "") : base(_FrameTitle)
        {
            m_Lbl   = ObbeNex.Base.CCommon.CreateTextLabel(Label);
            m_Entry = ObbeNex.Base.CCommon.CreateEntry("");
            // Every text change reaches the virtual handler, which does nothing here and is there
            // for subclasses to override.
            m_Entry.TextChanged += OnTextChangedListener;

            Main    = new StackLayout { Orientation = StackOrientation.Horizontal,
                                        VerticalOptions = LayoutOptions.Start,
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        Children={ m_Lbl, m_Entry } };
        }

        protected virtual void OnTextChangedListener(object sender, TextChangedEventArgs e)
        {
        }

        protected override View CreateContent()
        {
            return Main;
        }
    }

    //*************************************************************************************************************
    public abstract class CDialogFrame_EingabeDecimalBase : CDialogFrame
    {
        protected bool   m_bHasDecimalpoint = true;
        protected string m_strLabel         = "";
        protected string m_strEinheit       = "";

                                             private StackLayout Main;
        protected                Label       m_Lbl;
        protected                Label       m_LblEntry;


        /// <summary>
        /// Called on each tap, so every tap gets a fresh dialog seeded with the current text.
        /// </summary>
        protected abstract ObbeNex.Base.CDialogDecimalInputDirect CreateDialogDecimalInputDirect();
        /// <summary>
        /// Returns the text for the read-only label; an empty string leaves the label blank.
        /// </summary>
        protected abstract string GetCurrentValueAsString();

        private ObbeNex.Pages.PageBaseWithProgress m_MainParent;

        public CDialogFrame_EingabeDecimalBase(ObbeNex.Pages.PageBaseWithProgress _MainParent, bool _bHasDecimalpoint, string Label, string Einheit, string _FrameTitle = "") : base(_FrameTitle)
        {
            m_MainParent     = _MainParent;
            m_strLabel       = Label;
            m_strEinheit     = Einheit;
            string LabelText = m_strLabel;
            // For example, Label "Width" with unit "mm" gives "Width [mm]", and an empty unit adds
            // no brackets; m_strLabel keeps the label without the unit for the dialog.
            if (!string.IsNullOrEmpty(Einheit))  LabelText += " [" + Einheit + "]";

            m_bHasDecimalpoint = _bHasDecimalpoint;
            m_Lbl              = ObbeNex.Base.CCommon.CreateTextLabel(LabelText);
            m_LblEntry         = ObbeNex.Base.CCommon.CreateTextLabel("");

            // The value sits in a label above a bar 2 units high, so it looks like an entry but
            // cannot be typed into.
            var frmEntry =                new StackLayout { Orientation = StackOrientation.Vertical,
                                                            HorizontalOptions = LayoutOptions.FillAndExpand,
                                                            Children={ m_LblEntry,
                                                                       new BoxView { Color = ObbeNex.Base.CColors.m_MFBlau,
                                                                                     HeightRequest = 2 } } };

                Main           = new StackLayout { Orientation = StackOrientation.Horizontal,
                                                   VerticalOptions = LayoutOptions.Start,
                                                   HorizontalOptions = LayoutOptions.FillAndExpand,
                                                   Children={ m_Lbl, frmEntry } };

            // The tap covers the whole row, label included, and the dialog is created only when a
            // tap happens.
            ObbeNex.Base.CCommon.AddTapGesture(Main, () => { m_MainParent.ShowDialog(CreateDialogDecimalInputDirect()); });
        }

        protected override View CreateContent()
        {
            return Main;
        }

        //*********************************************************************************************************
        protected string PlainText
        {
            get {
                // Guarded against a missing label: a read gives "" and a write is dropped.
                if (m_LblEntry == null)  return "";
                return m_LblEntry.Text;
            }
            set {
                if (m_LblEntry != null)  m_LblEntry.Text = value;
            }
        }

        //*********************************************************************************************************
        public void UpdateEntryText()
        {
            // Call this after changing the value outside the m_Value setter, so the label shows
            // the new value.
            PlainText = GetCurrentValueAsString();
        }
    }

    //*************************************************************************************************************
    public class CDialogFrame_EingabeDouble : CDialogFrame_EingabeDecimalBase
    {
        /// <summary>
        /// Backing field; DDX writes it directly, so parsing a value does not reformat the label
        /// the user sees.
        /// </summary>
        private double m_Value_simpleAccess;
        public  double m_Value
        {
            get {
                return m_Value_simpleAccess;
            }
            // Every assignment, including one from the input dialog, refreshes the label.
            set {
                m_Value_simpleAccess = value;
                UpdateEntryText();
            }
        }

        /// <summary>
        /// While this flag is true, a value equal to m_ValueLeereEingabe is shown as an empty
        /// label, and an empty label is read back as that value.
        /// </summary>
        bool   m_HabeLeereEingabe = true;
        double m_ValueLeereEingabe;


        //****************************************************************************************************
        public CDialogFrame_EingabeDouble(ObbeNex.Pages.PageBaseWithProgress _MainParent, string Label, string _Einheit, string _FrameTitle = "", int _AnzahlNachkommastellen = 2) : base(_MainParent, true, Label, _Einheit, _FrameTitle)
        {
            // At this point m_Value and m_ValueLeereEingabe are both 0 and the flag is true, so
            // the label starts empty and the digit count assigned next is not yet needed.
            UpdateEntryText();
            m_AnzahlNachkommastellen = _AnzahlNachkommastellen;
        }

        //****************************************************************************************************
        public int m_AnzahlNachkommastellen;

        protected override string GetCurrentValueAsString()
        {
            // Doubles compare with a 0.0001 tolerance. With m_ValueLeereEingabe 0, a value of
            // 0.00005 shows as empty, while 0.5 is formatted by CCommon.GetDoubleValue with
            // m_AnzahlNachkommastellen digits.
            if (!m_HabeLeereEingabe || Math.Abs(m_Value-m_ValueLeereEingabe)>0.0001) {
                return ObbeNex.Base.CCommon.GetDoubleValue(m_Value, m_AnzahlNachkommastellen);
            }else{
                return "";
            }
        }

        //*********************************************************************************************************
        public CSuccessResult DDX(double MinVal, double MaxVal)
        {
            // When empty input is allowed, an empty label is taken as m_ValueLeereEingabe and is
            // still range-checked against MinVal and MaxVal.
            if (m_HabeLeereEingabe && string.IsNullOrEmpty(PlainText)) {
                m_Value_simpleAccess = m_ValueLeereEingabe;
                return ObbeNex.Base.CCommon.DDX_Double(m_Value_simpleAccess, MinVal, MaxVal, GetTitle());
            }
            // Otherwise the label text is parsed and checked; the out parameter writes the backing
            // field directly, so the label keeps the text as it was shown.
            return ObbeNex.Base.CCommon.GetMinMaxValue_Double(PlainText, MinVal, MaxVal, out m_Value_simpleAccess, GetTitle());
        }

        //****************************************************************************************************
        protected override ObbeNex.Base.CDialogDecimalInputDirect CreateDialogDecimalInputDirect()
        {
            // The dialog starts from the label's current text (empty when the empty rule applies)
            // and shows the label without its unit plus the unit separately.
            var DlgInput                      = new ObbeNex.Base.CDialogDoubleInputDirect(m_strLabel, GetCurrentValueAsString(), m_strEinheit, "Wert eingeben", false);
                DlgInput.m_AnzahlNachkommastellen = m_AnzahlNachkommastellen;
                // Assigns through m_Value so the accepted number shows at once.
                DlgInput.OnNewValue              += (object o, double e) =>
                {
                        m_Value = e;
                };

            return DlgInput;
        }
    }

    //*************************************************************************************************************
    public class CDialogFrame_EingabeInt : CDialogFrame_EingabeDecimalBase
    {
        private int m_Value_simpleAccess;
        public  int m_Value
        {
            get {
                return m_Value_simpleAccess;
            }
            set {
                m_Value_simpleAccess = value;
                UpdateEntryText();
            }
        }

        bool   m_HabeLeereEingabe = true;
        int    m_ValueLeereEingabe;


        //****************************************************************************************************
        public CDialogFrame_EingabeInt(ObbeNex.Pages.PageBaseWithProgress _MainParent, string Label, string _Einheit, string _FrameTitle = "") : base(_MainParent, false, Label, _Einheit, _FrameTitle)
        {
            UpdateEntryText();
        }

        //****************************************************************************************************
        protected override string GetCurrentValueAsString()
        {
            // Integers compare exactly: with m_ValueLeereEingabe 0, a value of 0 shows as empty
            // and 5 shows as "5".
            if (!m_HabeLeereEingabe || m_Value != m_ValueLeereEingabe) {
                return string.Format("{0}", m_Value);
            }else{
                return "";
            }
        }

        //*****************************************************************************************************
        public CSuccessResult DDX(int MinVal, int MaxVal)
        {
            // Same rule as the double version: an empty label becomes m_ValueLeereEingabe and is
            // range-checked; otherwise the text is parsed into the backing field.
            if (m_HabeLeereEingabe && string.IsNullOrEmpty(PlainText)) {
                m_Value_simpleAccess = m_ValueLeereEingabe;
                return ObbeNex.Base.CCommon.DDX_Int(m_Value_simpleAccess, MinVal, MaxVal, GetTitle());
            }
            return ObbeNex.Base.CCommon.GetMinMaxValue_Int(PlainText, MinVal, MaxVal, out m_Value_simpleAccess, GetTitle());
        }

        //****************************************************************************************************
        protected override ObbeNex.Base.CDialogDecimalInputDirect CreateDialogDecimalInputDirect()
        {
            var DlgInput      = new ObbeNex.Base.CDialogIntegerInputDirect(m_strLabel, GetCurrentValueAsString(), m_strEinheit, "Wert eingeben", false);
                // Assigning m_Value refreshes the label with the new integer.
                DlgInput.OnNewValue += (object o, int e) => {
                        m_Value = e;
                };

            return DlgInput;
        }
    }

    //*************************************************************************************************************
    public class CDialogFrame_EingabeString : CDialogFrame_EingabeBase
    {
        private string _Value = "";
        /// <summary>
        /// The field starts false, but the constructor's default argument allows empty input unless
        /// the caller passes false.
        /// </summary>
        protected        bool   m_bHabeLeereEingabe = false;

        //*************************************************************************************************************
        public CDialogFrame_EingabeString(string Label, string _FrameTitle = "", bool _bHabeLeereEingabe = true) : base(Label, _FrameTitle)
        {
            m_bHabeLeereEingabe       = _bHabeLeereEingabe;
        }

        //*************************************************************************************************************
        public string m_Value
        {
            // Reads the Entry on every access, so the getter reflects what the user typed even
            // before DDX runs.
            get {
                if (m_Entry != null)  _Value = m_Entry.Text;
                return _Value;
            }
            set {
                           _Value       = value;
                if (m_Entry != null)  m_Entry.Text = _Value ;
            }
        }


        //*****************************************************************************************************
        private bool m_bPwdMode = false;
        public void SetPasswordMode(bool bPwdMode)
        {
            // IsPassword is set before the button is built, so the first icon matches the current
            // masking state.
            m_Entry.IsPassword = bPwdMode;
            m_bPwdMode         = bPwdMode;

            if (bPwdMode) {
                // The eye button is added only once; repeated calls with true keep the existing
                // button.
                if(m_BtnShowPassword == null) {
                    m_BtnShowPassword = new ObbeNex.Base.MFImageButton {
                        WidthRequest  = CCommon.DefaultIconSize,
                        HeightRequest = CCommon.DefaultIconSize,
                        Source        = GetImageSourceAuge(),
                        Command       = new Command(OnTogglePasswortMode),
                        Aspect        = Aspect.AspectFit
                    };
                    Main.Children.Add(m_BtnShowPassword);
                }
            }else{
                // Removing the button also clears the reference, so a later SetPasswordMode(true)
                // builds and appends a new one.
                if(m_BtnShowPassword != null) {
                    Main.Children.Remove(m_BtnShowPassword);
                    m_BtnShowPassword = null;
                }
            }
        }

        ObbeNex.Base.MFImageButton m_BtnShowPassword = null;

        ImageSource GetImageSourceAuge()
        {
            // The icon set follows the resolved design mode at the moment of the call, so it is
            // chosen again on every toggle.
            if (CBackgroundForegroundDesignModeItem.IstDarkmode()) {
                return GetImageSourceAuge("auge_weiß_an.png", "auge_weiß_aus.png");
            }else{
                return GetImageSourceAuge("auge_schwarz_an.png", "auge_schwarz_aus.png");
            }
        }

        /// <summary>
        /// A single converter instance is shared by all string frames.
        /// </summary>
        static ObbeNex.ValueConverter.GetImageSourceFromName Converter = new ObbeNex.ValueConverter.GetImageSourceFromName();
        ImageSource GetImageSourceAuge(string strAn, string strAus)
        {
            // The first name is used while the text is masked, the second while it is shown.
            return Converter.GetImageSource(m_Entry.IsPassword ? strAn : strAus);
        }

        void OnTogglePasswortMode()
        {
            // Flips only the Entry's masking; the button stays in the row until
            // SetPasswordMode(false) removes it.
            m_Entry.IsPassword   = !m_Entry.IsPassword;
            m_BtnShowPassword.Source = GetImageSourceAuge();
        }

        /// <summary>
        /// Hook for subclasses; a failing result stops DDX before the value is stored.
        /// </summary>
        public virtual CSuccessResult IsValid(string Val)
        {
            return ObbeNex.Base.CSuccessResult.OK();
        }

        public virtual CSuccessResult DDX()
        {
            // Checks run in this order: missing required text first, then IsValid; only when both
            // pass is the text stored in m_Value.
            if(!m_bHabeLeereEingabe  &&  string.IsNullOrEmpty(m_Entry.Text)) {
                return CCommon.GetFehler_WertEingabeFehlt(GetTitle());
            }
            CSuccessResult Res = IsValid(m_Entry.Text);
            if (!CSuccessResult.Success(Res)) {
                return Res;
            }
            // Through the setter this also writes the same text back into the Entry.
            m_Value = m_Entry.Text;
            return CSuccessResult.OK();
        }
    }

    //*************************************************************************************************************
    internal class RadioButtonGroup_DlgFrame<TEnum, TItem> : ObbeNex.Controls.RadioButton.MFRadioButtonGroup where TItem : class
    {
        private CDialogFrame_Radiobuttons<TEnum, TItem> m_Parent;

        internal RadioButtonGroup_DlgFrame(CDialogFrame_Radiobuttons<TEnum, TItem> _Parent)
        {
            m_Parent = _Parent;
        }

        //*************************************************************************************************************
        protected override string GetGroup(object item)
        {
            // Only items of type TItem get a group from the parent; anything else gets null.
            if (item is TItem) {
                return m_Parent.GetGroup(item as TItem) ;
            }else{
                return null;
            }
        }

        protected override View CreateGroup(string strText)
        {
            return m_Parent.CreateGroup(strText);
        }
    }

    //*************************************************************************************************************
    public abstract class CDialogFrame_Radiobuttons<TEnum, TItem> : CDialogFrame where TItem : class
    {
        private ObbeNex.Controls.RadioButton.MFRadioButtonGroup _Radio;
        private TEnum _Typ;

        protected                        ObbeNex.Controls.RadioButton.MFRadioButtonGroup m_Radio
        {
            get {
                if (_Radio == null) {
                    // _Radio is assigned before GetRadioIndex runs below, because GetRadioIndex
                    // reads m_Radio; in the other order the getter would call itself endlessly.
                    _Radio                = new RadioButtonGroup_DlgFrame<TEnum, TItem>(this);
                    _Radio.CheckedChanged += Radio_CheckedChanged;

                          // ItemsSource must be set before SelectedIndex, since the index is
                          // looked up in these items. If setting SelectedIndex raises
                          // CheckedChanged, the handler assigns the type already stored, and
                          // IsEqual makes that a no-op.
                          _Radio.ItemsSource      = GetData();
                          _Radio.SelectedIndex    = GetRadioIndex(m_Typ);
                }
                return _Radio;
            }
        }
        public  event EventHandler<TEnum>  TypChanged;
        public                           TEnum m_Typ
        {
            get {
                return _Typ;
            }
            set {
                // Only real changes continue. The group index is set only when it differs, which
                // stops a change coming from Radio_CheckedChanged from being fed back; then
                // TypChanged and UpdateControls run in that order.
                if (!IsEqual(_Typ, value) ) {
                    _Typ             = value;
                    int neuerIndex   = GetRadioIndex(value);
                    if (neuerIndex != m_Radio.SelectedIndex) {
                        m_Radio.SelectedIndex = neuerIndex;
                    }
                    TypChanged?.Invoke(this,value);
                    UpdateControls();
                }
            }
        }

        protected abstract TEnum GetType(TItem Item);
        protected abstract bool IsEqual(TEnum e1, TEnum e2);
        protected abstract List<TItem> GetData();

        //****************************************************************************************************
        public CDialogFrame_Radiobuttons(TEnum _InitialTyp, string _FrameTitle = "") : base(_FrameTitle)
        {
            _Typ  = _InitialTyp;
        }

        //*************************************************************************************************************
        int GetRadioIndex(TEnum Typ)
        {
            // Returns the position of the first item whose type equals Typ, or -1 if there is
            // none; with items WieOS, ImmerHell, ImmerDunkel, the type ImmerHell gives 1.
            int index = 0;
            foreach (TItem item in m_Radio.ItemsSource) {
                if (IsEqual(Typ, GetType(item) )) {
                    return index;
                }
                ++index;
            }
            return -1;
        }

        //*************************************************************************************************************
        void Radio_CheckedChanged(object sender, int Index)
        {
            // Index is taken to be a valid position in ItemsSource; the type is assigned through
            // m_Typ so that listeners are notified.
            TItem newItem                 = (TItem) m_Radio.ItemsSource[Index];
            this.m_Typ                    = GetType(newItem);
        }

        //*************************************************************************************************************
        protected override View CreateContent()
        {
            // Returns the same cached group on each call.
            return m_Radio;
        }

        protected virtual void UpdateControls()
        {
        }

        public override StackLayout CreateMainContainer()
        {
            // UpdateControls runs after the content exists, so subclasses can adjust their
            // controls to the initial type.
            StackLayout Cont = base.CreateMainContainer();
            UpdateControls();
            return Cont;
        }


        /// <summary>
        /// Returns null for every item by default; override to give items group names, and
        /// CreateGroup builds the view for a group name.
        /// </summary>
        public virtual string GetGroup(TItem item)
        {
            return null;
        }

        public virtual View CreateGroup(string strText)
        {
            return CCommon.CreateLabel(strText);
        }
    }

    //*************************************************************************************************************
    public class CDialogFrame_SimpleText : CDialogFrame
    {
                                            public string m_Text;
                                            private Label m_Label;

        //****************************************************************************************************
        public CDialogFrame_SimpleText(string _FrameTitle = "", string _Text = "") : base(_FrameTitle)
        {
            m_Text                    = _Text;
        }

        //****************************************************************************************************
        protected virtual string GetText()
        {
            // Subclasses may override this to compute the text; UpdateText reads it again.
            return m_Text;
        }

        protected override View CreateContent()
        {
            // The label is kept so UpdateText can change its text later.
            m_Label = ObbeNex.Base.CCommon.CreateTextLabel( GetText() );
            return m_Label;
        }

        public void UpdateText()
        {
            // Does nothing before CreateContent has built the label.
            if(m_Label != null)    m_Label.Text = GetText();
        }

    }
}
