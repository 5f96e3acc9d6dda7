using System;

namespace ObbeNex.Base
{
    /// <summary>
    /// Keypad dialog for a whole number (no comma key); OK hands the value to OnNewValue. An empty
    /// input counts as 0.
    /// </summary>
    public class CDialogIntegerInputDirect : CDialogDecimalInputDirect
    {
        public event EventHandler<int> OnNewValue;

        public CDialogIntegerInputDirect(string Label, string CurValue, string Einheit, string Title, bool bScrollable)
            : base(Label, CurValue, Einheit, Title, bScrollable)
        {
            m_AnzahlNachkommastellen = 0;
        }

        protected override CSuccessResult OnNewValueText(string Text)
        {
            int Value = 0;
            if (!string.IsNullOrWhiteSpace(Text))
            {
                CSuccessResult Res = CCommon.GetMinMaxValue_Int(Text, int.MinValue, int.MaxValue, out Value, m_TastaturGrid.GetLabelText());
                if (!CSuccessResult.Success(Res)) return Res;
            }
            OnNewValue?.Invoke(this, Value);
            return CSuccessResult.OK();
        }
    }
}
