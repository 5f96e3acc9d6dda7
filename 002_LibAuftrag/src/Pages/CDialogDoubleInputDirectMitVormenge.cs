/*
 * A numeric input dialog that shows the typed value as the last term of a sum with two other
 * amounts: m_Vormenge and m_IstMengeAndereBtb. The nested keypad control reads those parent fields
 * to build its label. It lets "C" on an empty input clear the Vormenge, and it turns an optional
 * extra button into a preset input text. m_strZusaetzlicherMengenButton must be set before OnShow
 * for that button to be added.
 */
using System;
using LibAuftrag.XMLElement;
using ObbeNex.Base;
using Xamarin.Forms;
using ObbeNex.Controls;

namespace LibAuftrag.Pages
{
    class CDialogDoubleInputDirectMitVormenge : CDialogDoubleInputDirectFormel
    {
        internal double m_Vormenge = 0;
        internal double m_IstMengeAndereBtb = 0;
        internal String m_strZusaetzlicherMengenButton = "";

        public CDialogDoubleInputDirectMitVormenge(double _IstMengeAndereBtb, double _Vormenge, String CurValue, String Einheit) : base("", CurValue, Einheit, "Wert eingeben", false)
        {
            m_IstMengeAndereBtb = _IstMengeAndereBtb;
            m_Vormenge = _Vormenge;
            // Replaces the keypad created by the base constructor with the variant that knows this
            // dialog's extra amounts.
            m_TastaturGrid = new CTastaturGridCtrlMitVormenge(this, "Menge", Einheit, CurValue);
        }

        public override void OnShow()
        {
            base.OnShow();
            // An empty caption means no extra button is added.
            if (!String.IsNullOrEmpty(m_strZusaetzlicherMengenButton))
            {
                this.Add(m_TastaturGrid.CreateZusatzButton(m_strZusaetzlicherMengenButton));
            }
        }

        internal bool HabeVormenge()
        {
            // Uses a 0.001 tolerance, so a Vormenge of 0.0005 counts as none and is left out of
            // the label.
            return Math.Abs(m_Vormenge) > 0.001;
        }

        class CTastaturGridCtrlMitVormenge : CDialogDecimalInputDirect.CTastaturGridCtrl
        {
            private CDialogDoubleInputDirectMitVormenge m_Parent;
            public CTastaturGridCtrlMitVormenge(CDialogDoubleInputDirectMitVormenge _Parent, String _ValueTitle, String _Einheit, String CurValue) : base(_Parent, _ValueTitle, _Einheit, CurValue)
            {
                m_Parent = _Parent;
            }

            /// <summary>
            /// Builds the label from the nonzero terms. For example, label "Menge" with other
            /// amount 2, Vormenge 3 and input 5 gives Menge=2+3+5, with both amounts formatted by
            /// CCommon.FormatLocale using PageLeistungen.AnzahlNK. The amount from other Btb is
            /// tested against exactly zero, not against the Vormenge tolerance.
            /// </summary>
            public override String UpdateLabelText_GetText()
            {
                if (m_Parent.HabeVormenge())
                {
                    if (Math.Abs(m_Parent.m_IstMengeAndereBtb) > 0)
                    {
                        return String.Format("{0}={1}+{2}+{3}", GetLabelText(), CCommon.FormatLocale(m_Parent.m_IstMengeAndereBtb, PageLeistungen.AnzahlNK, true), CCommon.FormatLocale(m_Parent.m_Vormenge, PageLeistungen.AnzahlNK, true), GetLabelValueText());
                    }
                    return String.Format("{0}={1}+{2}", GetLabelText(), CCommon.FormatLocale(m_Parent.m_Vormenge, PageLeistungen.AnzahlNK, true), GetLabelValueText());
                }
                if (Math.Abs(m_Parent.m_IstMengeAndereBtb) > 0)
                {
                    return String.Format("{0}={1}+{2}", GetLabelText(), CCommon.FormatLocale(m_Parent.m_IstMengeAndereBtb, PageLeistungen.AnzahlNK, true), GetLabelValueText());
                }
                return String.Format("{0}={1}", GetLabelText(), GetLabelValueText());
            }

            protected override bool CanPressKey(String OldText, String Key, int AnzahlNK)
            {
                if (base.CanPressKey(OldText, Key, AnzahlNK)) return true;
                // zusaetzlicher Fall: loesche
                if (Key.Equals("C") && m_Parent.HabeVormenge()) return true;
                return false;
            }
            protected override void OnKeyDown(String taste)
            {
                // Pressing the extra button replaces whatever was typed with the button's caption
                // text.
                if (taste.Equals(m_Parent.m_strZusaetzlicherMengenButton))
                {
                    m_ValueText = m_Parent.m_strZusaetzlicherMengenButton;
                    UpdateLabelText();
                    return;
                }
                // zusaetzlicher Fall: loesche
                if (taste.Equals("C"))
                {
                    // Only on an already empty input does "C" clear the Vormenge. Otherwise, or
                    // when there is no Vormenge, the base handles the key.
                    if (m_ValueText.Length == 0)
                    {
                        if (m_Parent.HabeVormenge())
                        {
                            m_Parent.m_Vormenge = 0;
                            UpdateLabelText();
                            return;
                        }
                    }
                }
                base.OnKeyDown(taste);
            }
        }

    }
}
