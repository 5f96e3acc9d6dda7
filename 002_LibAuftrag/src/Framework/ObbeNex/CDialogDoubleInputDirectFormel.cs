using System;
using System.Data;
using System.Globalization;

namespace ObbeNex.Base
{
    /// <summary>
    /// Keypad dialog for a decimal number that also takes a small formula such as "2,5*4+1": the
    /// formula is worked out and its result handed on as the value.
    /// </summary>
    public class CDialogDoubleInputDirectFormel : CDialogDoubleInputDirect
    {
        public CDialogDoubleInputDirectFormel(string Label, string CurValue, string Einheit, string Title, bool bScrollable = true)
            : base(Label, CurValue, Einheit, Title, bScrollable)
        {
        }

        protected override CSuccessResult OnNewValueText(string Text)
        {
            if (!string.IsNullOrWhiteSpace(Text) && Text.Trim().IndexOfAny(new[] { '+', '-', '*', '/' }, 1) > 0)
            {
                try
                {
                    double Value = Convert.ToDouble(new DataTable().Compute(Text.Replace(',', '.'), null), CultureInfo.InvariantCulture);
                    Text = CCommon.FormatLocale(Value, m_AnzahlNachkommastellen, false);
                }
                catch (Exception e)
                {
                    return CSuccessResult.Fehler("Die Formel \"" + Text + "\" kann nicht berechnet werden.", e);
                }
            }
            return base.OnNewValueText(Text);
        }
    }
}
