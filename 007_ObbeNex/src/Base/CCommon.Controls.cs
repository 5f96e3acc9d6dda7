/*
 * Builds Xamarin.Forms controls with the shared font size and colours from CColors, and adds tap
 * feedback, text search, number formatting and validated number input. The sizes call
 * GetAnzeigeGroesse on every read, so each new control gets the current display scale. Input
 * checks return a CSuccessResult whose message the caller shows. GetMinMaxValue_Double and
 * GetMinMaxValue_Int parse the text first and then pass the number to DDX_Double or DDX_Int for
 * the range check.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ObbeNex.Base
{
    /// <summary>
    /// Shared factory and formatting helpers for the controls; sizes follow the configured display
    /// scale (CProgrammKonfigurationBase.GetAnzeigeGroesse).
    /// </summary>
    public static partial class CCommon
    {
        /// <summary>
        /// These are computed on each access rather than cached, so a changed display size applies
        /// to every control created afterwards.
        /// </summary>
        public static int DefaultCtrlFontSize { get { return CProgrammKonfigurationBase.GetAnzeigeGroesse(20); } }
        public static int DefaultIconSize { get { return CProgrammKonfigurationBase.GetAnzeigeGroesse(32); } }
        public static int DefaultListViewIconSize { get { return CProgrammKonfigurationBase.GetAnzeigeGroesse(16); } }

        public static Label CreateLabel(string Text)
        {
            return new Label { Text = Text, FontSize = DefaultCtrlFontSize, TextColor = CColors.m_ColorForeground, VerticalTextAlignment = TextAlignment.Center };
        }

        public static Label CreateTextLabel(string Text)
        {
            var lbl = CreateLabel(Text);
            lbl.LineBreakMode = LineBreakMode.WordWrap;
            return lbl;
        }

        public static Label CreateTextLabel(FormattedString Text)
        {
            var lbl = CreateTextLabel("");
            lbl.FormattedText = Text;
            return lbl;
        }

        public static LabelButton CreateTextLabelButton(string Text, Action cmd = null)
        {
            var lbl = new LabelButton { Text = Text, FontSize = DefaultCtrlFontSize, TextColor = CColors.m_ColorForeground, VerticalTextAlignment = TextAlignment.Center };
            // A command is attached only when cmd is given; otherwise the label does nothing when
            // tapped until a caller sets Command.
            if (cmd != null) lbl.Command = new Command(cmd);
            return lbl;
        }

        public static Button CreateButton(string Text, Action cmd)
        {
            var Btn = new Button { Text = Text, FontSize = DefaultCtrlFontSize, BackgroundColor = CColors.m_BtnBk, TextColor = CColors.m_BtnText, CornerRadius = 5 };
            // With a null cmd the button gets no Clicked handler at all.
            if (cmd != null) Btn.Clicked += (s, e) => cmd();
            return Btn;
        }

        public static CMyEntry CreateEntry(string Text)
        {
            return new CMyEntry { Text = Text, FontSize = DefaultCtrlFontSize, TextColor = CColors.m_ColorForeground, BackgroundColor = CColors.m_ColorWindowBackground, HorizontalOptions = LayoutOptions.FillAndExpand };
        }

        public static CShortcutImage CreateShortcutImage(string ImgRes, Command cmd)
        {
            var img = new CShortcutImage();
            img.BackgroundColor = CColors.m_MenuBk;
            img.SetShortcutImage(ImgRes);
            img.Command = cmd;
            return img;
        }

        public static CShortcutImage CreateShortcutImage(string ImgRes, Action cmd = null)
        {
            // A null Action becomes a null Command, so the image stays without a command.
            return CreateShortcutImage(ImgRes, cmd == null ? null : new Command(cmd));
        }

        public static CShortcutImage CreateShortcutImage(ImageSource ImgSrc, Action cmd = null)
        {
            var img = new CShortcutImage();
            img.BackgroundColor = CColors.m_MenuBk;
            img.Source = ImgSrc;
            if (cmd != null) img.Command = new Command(cmd);
            return img;
        }

        /// <summary>
        /// The "..." button at the end of a list row; the caller sets its command.
        /// </summary>
        public static CShortcutImage CreateOptionButton()
        {
            // The cast selects the Command overload; a bare null literal would be ambiguous
            // between the string overloads.
            var img = CreateShortcutImage("option.png", (Command)null);
            img.BackgroundColor = Color.Transparent;
            return img;
        }

        public static Image CreateSmallImageForListView()
        {
            return new Image { WidthRequest = DefaultListViewIconSize, HeightRequest = DefaultListViewIconSize, Aspect = Aspect.AspectFit, VerticalOptions = LayoutOptions.Center };
        }

        public static void AddTapGesture(View vw, Action execute)
        {
            vw.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    // The action runs only after the press animation ends, about 200 ms after the
                    // tap.
                    await ShowPress(vw);
                    execute?.Invoke();
                })
            });
        }

        /// <summary>
        /// Shrinks the view briefly and grows it back as tap feedback.
        /// </summary>
        public static async Task ShowPress(View vw)
        {
            // The view scales down to 80 % in 50 ms, holds for 100 ms, then returns to full size
            // in 50 ms.
            await vw.ScaleTo(0.8, 50, Easing.Linear);
            await Task.Delay(100);
            await vw.ScaleTo(1, 50, Easing.Linear);
        }

        /// <summary>
        /// Case-insensitive; an empty search term matches everything, a null text nothing.
        /// </summary>
        public static bool Contains(string Text, string Suchbegriff)
        {
            // The search-term check comes before the null-text check, so Contains(null, "")
            // returns true.
            if (string.IsNullOrEmpty(Suchbegriff)) return true;
            if (Text == null) return false;
            return Text.IndexOf(Suchbegriff, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        public static string GetDoubleValue(double Value, int AnzahlNachkommastellen)
        {
            // A negative digit count is clamped to 0. The output uses the current culture, so 1.5
            // with two digits gives "1,50" under German settings.
            return Value.ToString("F" + Math.Max(0, AnzahlNachkommastellen), CultureInfo.CurrentCulture);
        }

        public static CSuccessResult GetFehler_WertEingabeFehlt(string Bezeichnung)
        {
            return CSuccessResult.Fehler(string.Format("Bitte einen Wert für \"{0}\" eingeben.", Bezeichnung));
        }

        public static CSuccessResult DDX_Double(double Value, double MinVal, double MaxVal, string Bezeichnung)
        {
            // Both bounds are inclusive: a value equal to MinVal or MaxVal passes.
            if (Value < MinVal || Value > MaxVal)
                return CSuccessResult.Fehler("Der Wert für \"{0}\" muss zwischen {1} und {2} liegen.", Bezeichnung, MinVal, MaxVal);
            return CSuccessResult.OK();
        }

        public static CSuccessResult DDX_Int(int Value, int MinVal, int MaxVal, string Bezeichnung)
        {
            // The ints are widened to double, so the integer check uses the same inclusive bounds
            // and the same message.
            return DDX_Double(Value, MinVal, MaxVal, Bezeichnung);
        }

        /// <summary>
        /// Parses with the current culture, accepting ',' and '.' as decimal separator, then checks
        /// the range.
        /// </summary>
        public static CSuccessResult GetMinMaxValue_Double(string Text, double MinVal, double MaxVal, out double Value, string Bezeichnung)
        {
            string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // Both ',' and '.' become the culture's decimal separator, so "1.5" and "1,5" both
            // parse as 1.5. A number with a grouping separator, such as "1.234,5", ends up with
            // two decimal separators and is rejected.
            string norm = (Text ?? "").Trim().Replace(",", sep).Replace(".", sep);
            // On failure Value is 0. Blank or whitespace-only text gets the "value missing"
            // message, and any other unparsable text gets the "not a valid number" message.
            if (!double.TryParse(norm, NumberStyles.Float, CultureInfo.CurrentCulture, out Value))
                return string.IsNullOrWhiteSpace(Text) ? GetFehler_WertEingabeFehlt(Bezeichnung) : CSuccessResult.Fehler("\"{0}\" ist keine gültige Zahl für \"{1}\".", Text, Bezeichnung);
            return DDX_Double(Value, MinVal, MaxVal, Bezeichnung);
        }

        public static CSuccessResult GetMinMaxValue_Int(string Text, int MinVal, int MaxVal, out int Value, string Bezeichnung)
        {
            // Only an optional sign and whole digits parse here, with surrounding spaces trimmed
            // first; "3,0" or "3.5" gives the "not a valid whole number" message.
            if (!int.TryParse((Text ?? "").Trim(), NumberStyles.Integer, CultureInfo.CurrentCulture, out Value))
                return string.IsNullOrWhiteSpace(Text) ? GetFehler_WertEingabeFehlt(Bezeichnung) : CSuccessResult.Fehler("\"{0}\" ist keine gültige ganze Zahl für \"{1}\".", Text, Bezeichnung);
            return DDX_Int(Value, MinVal, MaxVal, Bezeichnung);
        }
    }
}
