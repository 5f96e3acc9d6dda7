/*
 * Lets the user choose a new image size as a percentage of the original with a 0–100 slider, and
 * shows the percentage and the old and new pixel sizes in a label below it. Each slider change
 * recomputes m_NeueGroesse in OnSliderValueChanged. On OK, CanCloseDialogWithOK rejects a size
 * that is empty or unchanged, and otherwise returns whatever the size callback returns.
 */
using ObbeNex.Base;
using SkiaSharp;
using System.Text;
using System.Xml.Serialization;
using Xamarin.Forms;

namespace ObbeNex.AlmeNo
{
	public class CDialogResizeImage : CDialogBaseCtrl
	{
		Slider m_Slider;
		Label m_Label;
		SKSizeI m_OriginalGroesse;
		SKSizeI m_NeueGroesse;

		public delegate CSuccessResult T_OnSizeChanged(SKSizeI NewValue);
		T_OnSizeChanged m_OnSizeChanged;

		public CDialogResizeImage(SKSizeI _OriginalGroesse, T_OnSizeChanged _OnSizeChanged) : base("Bildgröße")
		{
			m_OriginalGroesse = _OriginalGroesse;
			m_NeueGroesse = _OriginalGroesse;
			m_OnSizeChanged = _OnSizeChanged;

			m_Slider = new Slider {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				ThumbColor = CColors.m_MFBlau,
				MinimumTrackColor = CColors.m_MFBlau,
				MaximumTrackColor = CColors.m_ColorForeground,
				Minimum = 0,
				Maximum = 100
			};
			m_Label = CCommon.CreateTextLabel("");

			m_Slider.ValueChanged += OnSliderValueChanged;
			// Subscribing first and then setting 75 runs the handler once, so m_NeueGroesse and
			// the label are filled before the dialog is shown.
			m_Slider.Value = 75;

			Add(m_Slider);
			Add(m_Label);
		}

		bool HabeGueltigeNeueGroesse()
		{
			// 0% gives width 0, and an empty original gives 0x0, so both count as invalid.
			if (m_NeueGroesse.Width <= 0 || m_NeueGroesse.Height <= 0)
				return false;
			// 100% reproduces the original size, which is also treated as invalid.
			if (m_NeueGroesse == m_OriginalGroesse)
				return false;
			return true;
		}

		void OnSliderValueChanged(object sender, ValueChangedEventArgs e)
		{
			StringBuilder sb = new StringBuilder("");
			sb.AppendFormat("{0:0}%", e.NewValue);

			if (m_OriginalGroesse.Width <= 0 || m_OriginalGroesse.Height <= 0)
			{
				m_NeueGroesse = new SKSizeI(0, 0);
			}
			else
			{
				// The width is rounded to nearest. For example, 1000x600 at 75% gives (int)(0.5 +
				// 750) = 750.
				m_NeueGroesse.Width = (int)(0.5 + (m_OriginalGroesse.Width * e.NewValue / 100));
				// The height is scaled from the rounded width to keep the aspect ratio. The
				// product and division are integer operations, so 600*750/1000 = 450, giving 450.
				m_NeueGroesse.Height = (int)(0.5 + m_OriginalGroesse.Height * m_NeueGroesse.Width / m_OriginalGroesse.Width);
			}

			sb.AppendFormat(" {0}x{1}", m_OriginalGroesse.Width, m_OriginalGroesse.Height);
			sb.AppendFormat(" -> {0}x{1}", m_NeueGroesse.Width, m_NeueGroesse.Height);

			m_Label.TextColor = HabeGueltigeNeueGroesse() ? CColors.m_ColorForeground : CColors.m_GetRedColor;
			m_Label.Text = sb.ToString();
		}

		public override System.Threading.Tasks.Task<CSuccessResult> CanCloseDialogWithOK()
		{
			if (!HabeGueltigeNeueGroesse())
				return System.Threading.Tasks.Task.FromResult(CSuccessResult.Fehler("Die neue Größe ist ungültig."));
			// Without a callback, any valid size closes the dialog with OK.
			return System.Threading.Tasks.Task.FromResult(m_OnSizeChanged != null ? m_OnSizeChanged(m_NeueGroesse) : CSuccessResult.OK());
		}

	}
}
