/*
 * Builds a waiting panel with a text label, a spinning activity indicator and a hidden progress
 * bar, stacked vertically. SetProgress switches to the bar and sets its fraction, and
 * SetProgressIndeterminate switches back to the spinner. Both post their changes to the main
 * thread, so background work can call them. Callers put GetMainView into their layout, switch
 * IsVisible, and can add a cancel button with AddAbbrechen.
 */
using ObbeNex.Base;
using ObbeNex.Pages;
using System;
using Xamarin.Forms;

namespace ObbeNex.Controls
{
    public class CProgressControl
    {
        public const string DefaultText = "Bitte warten...";

        private StackLayout m_CtrlProgressContainer;
        Label m_CtrlProgressLblBitteWarten;
        ActivityIndicator m_CtrlProgress_ActivityIndicator;
        ProgressBar m_CtrlProgress_ProgressBar;
        View m_CancelButton = null;

        /// <summary>
        /// With bVerticalExpand false the container keeps its default vertical options and does not
        /// take free vertical space.
        /// </summary>
        public CProgressControl(bool bVerticalExpand = true, string Text=DefaultText)
        {
            // ProgressControl
            m_CtrlProgressLblBitteWarten = CCommon.CreateLabel(Text);
            m_CtrlProgressLblBitteWarten.HorizontalOptions = LayoutOptions.CenterAndExpand;
            m_CtrlProgress_ActivityIndicator = new ActivityIndicator()
            {
                IsRunning = true,
                Color = CColors.m_MFBlau
            };
            m_CtrlProgress_ProgressBar = new ProgressBar() { ProgressColor = CColors.m_MFBlau, IsVisible = false, HeightRequest=4 };
            m_CtrlProgressContainer = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    m_CtrlProgressLblBitteWarten,
                    m_CtrlProgress_ActivityIndicator,
                    m_CtrlProgress_ProgressBar
                }
            };
            if (bVerticalExpand)
            {
                m_CtrlProgressContainer.VerticalOptions = LayoutOptions.CenterAndExpand;
            }
        }

        public void SetProgress(double Current, double Count, string strProgressText = null)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // The first call swaps the spinner for the bar; later calls only update it.
                if (!m_CtrlProgress_ProgressBar.IsVisible)
                {
                    m_CtrlProgress_ActivityIndicator.IsVisible = false;
                    m_CtrlProgress_ProgressBar.IsVisible = true;
                }
                // Zero or negative Current or Count keeps the previous fraction and avoids
                // dividing by zero. Example: Current 25 and Count 100 gives 0.25.
                if (Current > 0 && Count > 0)
                {
                    m_CtrlProgress_ProgressBar.Progress = Current / Count;
                }
                // Null keeps the current text; an empty string clears it.
                if (strProgressText != null)
                {
                    m_CtrlProgressLblBitteWarten.Text = strProgressText;
                }
            });
        }

        /// <summary>
        /// Null text keeps the label as it is.
        /// </summary>
        public void SetProgressIndeterminate(string strProgressText = null)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (!m_CtrlProgress_ActivityIndicator.IsVisible)
                {
                    m_CtrlProgress_ActivityIndicator.IsVisible = true;
                    m_CtrlProgress_ProgressBar.IsVisible = false;
                }
                if (strProgressText != null)
                {
                    m_CtrlProgressLblBitteWarten.Text = strProgressText;
                }
            });
        }

        public bool IsVisible
        {
            // The colours are applied again each time the panel is shown, so it picks up the
            // current CColors values.
            set
            {
                m_CtrlProgressContainer.IsVisible = value;
                if (value)
                {
                    m_CtrlProgressLblBitteWarten.TextColor = CColors.m_ColorForeground;
                    m_CtrlProgressLblBitteWarten.BackgroundColor = CColors.m_ColorWindowBackground;
                }
            }
            get { return m_CtrlProgressContainer.IsVisible; }
        }

        public View GetMainView()
        {
            return m_CtrlProgressContainer;
        }

        /// <summary>
        /// Removes any earlier cancel button first, so repeated calls leave one button, placed at
        /// the bottom of the stack.
        /// </summary>
        public void AddAbbrechen(Action action)
        {
            if (m_CancelButton != null)
            {
                m_CtrlProgressContainer.Children.Remove(m_CancelButton);
            }
            // A null action is allowed; the button then does nothing.
            m_CancelButton = new CStartButton("Abbrechen", () => { action?.Invoke(); }).GetMainView();
            m_CancelButton.HorizontalOptions = LayoutOptions.Center;
            m_CtrlProgressContainer.Children.Add(m_CancelButton);
        }
    }
}
