using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ObbeNex.Base
{
    /// <summary>
    /// Picks one text of a list, starting at the current one; with bFreieEingabe a text of one's
    /// own may be typed instead (it wins when not empty). OK hands the text to OnNewStringValue,
    /// whose failure keeps the dialog open.
    /// </summary>
    public class CDialogStringPickerEx : CDialogStringPicker
    {
        public delegate Task<CSuccessResult> T_OnNewStringValue(string Value);

        readonly List<string> m_Liste;
        readonly T_OnNewStringValue m_OnNewStringValue;
        readonly Entry m_FreieEingabe;
        int m_SelIndex = -1;

        public CDialogStringPickerEx(List<string> Liste, string Title, string CurValue, bool bFreieEingabe, T_OnNewStringValue OnNewStringValue)
            : base(Liste, Title, Liste.IndexOf(CurValue))
        {
            m_Liste = Liste;
            m_OnNewStringValue = OnNewStringValue;
            OnSelItem += (s, Index) => m_SelIndex = Index;
            if (bFreieEingabe)
            {
                m_FreieEingabe = new Entry { Text = Liste.Contains(CurValue) ? "" : CurValue, Placeholder = "freie Eingabe" };
                Add(m_FreieEingabe);
            }
        }

        public override async Task<CSuccessResult> CanCloseDialogWithOK()
        {
            string Wert;
            if (!string.IsNullOrWhiteSpace(m_FreieEingabe?.Text))
            {
                Wert = m_FreieEingabe.Text.Trim();
            }
            else
            {
                CSuccessResult Res = await base.CanCloseDialogWithOK();
                if (!CSuccessResult.Success(Res))
                    return Res;
                Wert = m_Liste[m_SelIndex];
            }
            return m_OnNewStringValue == null ? CSuccessResult.OK() : await m_OnNewStringValue(Wert);
        }
    }
}
