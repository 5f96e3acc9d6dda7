/*
 * A search box made of an entry and a magnifier image inside a rounded frame, built lazily by the
 * first GetMainView call. Every text change and every Enter calls the StarteSuche callback, so the
 * search runs while the user types. RemoveTemporaryEntry takes the entry out of the layout, and
 * ReAddTemporaryRemovedEntry puts it back in front. Most members use m_CtrlSuchbegriff, which
 * exists only after GetMainView has built the view.
 */
using ObbeNex.Base;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace ObbeNex.Controls
{
    public class CSuchenContainer
    {
        private View m_SuchenContainer = null;
        private CMyEntry m_CtrlSuchbegriff;
        private T_StarteSuche StarteSuche;
        private string m_InitialerFilter;

        public delegate void T_StarteSuche();

        public CSuchenContainer(T_StarteSuche _StarteSuche, string _InitialerFilter = null)
        {
            StarteSuche = _StarteSuche;
            m_InitialerFilter = _InitialerFilter;
        }

        /// <summary>
        /// Called once, from GetMainView. An override must still create m_CtrlSuchbegriff, and only
        /// a StackLayout result works with the remove and re-add methods.
        /// </summary>
        protected virtual StackLayout CreateSuchenView()
        {
            // Suche
            m_CtrlSuchbegriff = CCommon.CreateEntry("");
            // The initial filter is set before the handlers are attached, so it does not start a
            // search here.
            if (m_InitialerFilter != null)
            {
                m_CtrlSuchbegriff.Text = m_InitialerFilter;
            }

            // Text set through SetSuchbegriff also starts a search, because TextChanged fires for
            // changes made in code too.
            m_CtrlSuchbegriff.TextChanged += (object o, TextChangedEventArgs e) => { StarteSuche(); };
            m_CtrlSuchbegriff.Completed += (object o, EventArgs e) => { StarteSuche(); };

            var MagnifierImg = CCommon.CreateShortcutImage("suchen_2.png");
            MagnifierImg.HeightRequest = CCommon.DefaultCtrlFontSize;
            MagnifierImg.WidthRequest = CCommon.DefaultCtrlFontSize;
            MagnifierImg.BackgroundColor = Color.Transparent;

            return new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    m_CtrlSuchbegriff,
                    MagnifierImg
                }
            };
        }

        public bool IsVisible
        {
            set
            {
                GetMainView().IsVisible = value;
                if (value)
                {
                    m_CtrlSuchbegriff.TextColor = CColors.m_ColorForeground;
                    m_CtrlSuchbegriff.BackgroundColor = CColors.m_ColorWindowBackground;
                }
            }
            get { return GetMainView().IsVisible; }
        }

        public string GetSuchbegriff()
        {
            // Surrounding blanks are dropped: "  abc " gives "abc".
            return m_CtrlSuchbegriff.Text.Trim();
        }

        public void SetSuchbegriff(string str)
        {
            m_CtrlSuchbegriff.Text = str;
        }

        public View GetMainView()
        {
            if (m_SuchenContainer == null)
            {
                m_SuchenContainer = new Frame()
                {
                    BorderColor = CColors.m_MFBlau, BackgroundColor = Color.Transparent, HasShadow = true, CornerRadius = 5, Content = CreateSuchenView(), Margin = 0, Padding = 3
                }; 
            }
            return m_SuchenContainer;
        }

        public void RemoveTemporaryEntry()
        {
            // Entry im MainFrame temporaer entfernen, um das Tastautomenue zuzuklappen
            if (m_SuchenContainer is Frame && (m_SuchenContainer as Frame).Content is StackLayout)
            {
                var _StackLayout = (m_SuchenContainer as Frame).Content as StackLayout;
                // Nothing happens if the entry is already out or the view was never built.
                if (_StackLayout.Children.Contains(m_CtrlSuchbegriff))
                {
                    _StackLayout.Children.Remove(m_CtrlSuchbegriff);
                }
            }
        }

        public void ReAddTemporaryRemovedEntry()
        {
            // Entry wieder hinzufuegen
            if (m_SuchenContainer is Frame && (m_SuchenContainer as Frame).Content is StackLayout)
            {
                var _StackLayout = (m_SuchenContainer as Frame).Content as StackLayout;
                if (!_StackLayout.Children.Contains(m_CtrlSuchbegriff))
                {
                    // Index 0 puts it back in front of the magnifier image.
                    _StackLayout.Children.Insert(0, m_CtrlSuchbegriff);
                }
            }
        }

        public void StarteSucheBeiBedarf()
        {
            // Text made only of blanks still counts here, although GetSuchbegriff would return an
            // empty string for it.
            if (!string.IsNullOrEmpty(m_CtrlSuchbegriff.Text))
            {
                StarteSuche?.Invoke();
            }
        }
    }
}
