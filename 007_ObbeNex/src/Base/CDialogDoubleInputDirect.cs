using System;

namespace ObbeNex.Base
{
    /// <summary>
    /// Keypad dialog for a decimal number; OK hands the value to OnNewValue. An empty input counts
    /// as 0.
    /// </summary>
    public class CDialogDoubleInputDirect : CDialogDecimalInputDirect
    {
        public event EventHandler<double> OnNewValue;

        public CDialogDoubleInputDirect(string Label, string CurValue, string Einheit, string Title, bool bScrollable)
            : base(Label, CurValue, Einheit, Title, bScrollable)
        {
        }

        protected override CSuccessResult OnNewValueText(string Text)
        {
            double Value = 0;
            if (!string.IsNullOrWhiteSpace(Text))
            {
                CSuccessResult Res = CCommon.GetMinMaxValue_Double(Text, double.MinValue, double.MaxValue, out Value, m_TastaturGrid.GetLabelText());
                if (!CSuccessResult.Success(Res)) return Res;
            }
            OnNewValue?.Invoke(this, Value);
            return CSuccessResult.OK();
        }
    }
}
