using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ObbeNex.Base
{
    /// <summary>
    /// A dialog with a number keypad. The typed text is checked and handed on by the subclass when
    /// OK is pressed.
    /// </summary>
    public abstract class CDialogDecimalInputDirect : CDialogBaseCtrl
    {
        public int m_AnzahlNachkommastellen = 2;
        protected CTastaturGridCtrl m_TastaturGrid;
        private bool m_bTastaturAdded = false;
        internal bool m_bSupportVorzeichen;

        /// <summary>Offers a "-" key that switches the sign of the typed value.</summary>
        public void DoSupportVorzeichen()
        {
            m_bSupportVorzeichen = true;
        }

        public CDialogDecimalInputDirect(string Label, string CurValue, string Einheit, string Title, bool bScrollable)
            : base(Title, bScrollable)
        {
            m_TastaturGrid = new CTastaturGridCtrl(this, Label, Einheit, CurValue);
        }

        /// <summary>Sets the value's label, value, unit and the title anew (a dialog shown for another item).</summary>
        public void UpdateTexte(string Label, string CurValue, string Einheit, string Title, bool bScrollable)
        {
            m_Title = Title;
            m_bScrollable = bScrollable;
            m_TastaturGrid.SetTexte(Label, Einheit, CurValue);
        }

        public override void OnShow()
        {
            base.OnShow();
            if (!m_bTastaturAdded)
            {
                m_bTastaturAdded = true;
                Add(m_TastaturGrid.GetMainView());
            }
        }

        /// <summary>
        /// Checks and takes over the typed text; a failure keeps the dialog open.
        /// </summary>
        protected abstract CSuccessResult OnNewValueText(string Text);

        public override Task<CSuccessResult> CanCloseDialogWithOK()
        {
            return Task.FromResult(OnNewValueText(m_TastaturGrid.m_ValueText));
        }

        /// <summary>
        /// The keypad: a line "label=value unit" above the keys 0-9, the decimal comma and C
        /// (deletes the last character).
        /// </summary>
        public class CTastaturGridCtrl
        {
            protected CDialogDecimalInputDirect m_Parent;
            protected string m_ValueTitle;
            protected string m_Einheit;
            public string m_ValueText;
            private Label m_Label;

            public CTastaturGridCtrl(CDialogDecimalInputDirect _Parent, string _ValueTitle, string _Einheit, string CurValue)
            {
                m_Parent = _Parent;
                m_ValueTitle = _ValueTitle;
                m_Einheit = _Einheit;
                m_ValueText = CurValue ?? "";
            }

            public void SetTexte(string _ValueTitle, string _Einheit, string CurValue)
            {
                m_ValueTitle = _ValueTitle;
                m_Einheit = _Einheit;
                m_ValueText = CurValue ?? "";
                UpdateLabelText();
            }

            public string GetLabelText()
            {
                return m_ValueTitle;
            }

            public string GetLabelValueText()
            {
                return string.IsNullOrEmpty(m_Einheit) ? m_ValueText : m_ValueText + " " + m_Einheit;
            }

            public virtual string UpdateLabelText_GetText()
            {
                if (string.IsNullOrEmpty(GetLabelText())) return GetLabelValueText();
                return string.Format("{0}={1}", GetLabelText(), GetLabelValueText());
            }

            public void UpdateLabelText()
            {
                if (m_Label != null) m_Label.Text = UpdateLabelText_GetText();
            }

            /// <summary>
            /// Digits stop once AnzahlNK decimals are typed; the comma only once and only with
            /// decimals; C only when there is something to delete.
            /// </summary>
            protected virtual bool CanPressKey(string OldText, string Key, int AnzahlNK)
            {
                int iKomma = OldText.IndexOfAny(new[] { ',', '.' });
                if (Key == "C") return OldText.Length > 0;
                if (Key == "-") return true;
                if (Key == ",") return AnzahlNK > 0 && iKomma < 0;
                if (iKomma >= 0 && OldText.Length - iKomma - 1 >= AnzahlNK) return false;
                return true;
            }

            protected virtual void OnKeyDown(string taste)
            {
                if (taste == "C")
                    m_ValueText = m_ValueText.Substring(0, m_ValueText.Length - 1);
                else if (taste == "-")
                    m_ValueText = m_ValueText.StartsWith("-") ? m_ValueText.Substring(1) : "-" + m_ValueText;
                else
                    m_ValueText += taste;
                UpdateLabelText();
            }

            private View CreateTaste(string Taste)
            {
                var Btn = new Button { Text = Taste, FontSize = CCommon.DefaultCtrlFontSize, BackgroundColor = CColors.m_BtnBk, TextColor = CColors.m_BtnText };
                Btn.Clicked += (s, e) =>
                {
                    if (CanPressKey(m_ValueText, Taste, m_Parent.m_AnzahlNachkommastellen))
                        OnKeyDown(Taste);
                };
                return Btn;
            }

            /// <summary>An extra key with a proposed value (e.g. the quantity still open): pressing it takes the value over.</summary>
            public View CreateZusatzButton(string Wert)
            {
                var Btn = new Button { Text = Wert, FontSize = CCommon.DefaultCtrlFontSize, BackgroundColor = CColors.m_BtnBk, TextColor = CColors.m_BtnText };
                Btn.Clicked += (s, e) =>
                {
                    m_ValueText = Wert;
                    UpdateLabelText();
                };
                return Btn;
            }

            public View GetMainView()
            {
                m_Label = CCommon.CreateTextLabel("");
                m_Label.HorizontalTextAlignment = TextAlignment.End;
                UpdateLabelText();
                var Grid = new Grid { ColumnSpacing = 4, RowSpacing = 4 };
                string[] Tasten = { "7", "8", "9", "4", "5", "6", "1", "2", "3", ",", "0", "C" };
                for (int i = 0; i < Tasten.Length; i++)
                    Grid.Children.Add(CreateTaste(Tasten[i]), i % 3, i / 3);
                if (m_Parent.m_bSupportVorzeichen)
                    Grid.Children.Add(CreateTaste("-"), 0, Tasten.Length / 3);
                return new StackLayout { Children = { m_Label, Grid } };
            }
        }
    }
}
