using System;
using PlattformSpecific.PDF;
using Xamarin.Forms;

namespace ObbeNex.PDF
{
    /// <summary>
    /// Shows a PDF file in a web view (the platform's PDF display, m_ShowPDF) inside a tab; used
    /// where the file is only read, e.g. a PDF form on iOS.
    /// </summary>
    public class PageShowImagesViaWebView
    {
        readonly IPDF_ShowPDF m_ShowPDF;
        readonly string m_Filename;
        WebView m_WebView;

        public PageShowImagesViaWebView(IPDF_ShowPDF _ShowPDF, string _Filename)
        {
            m_ShowPDF = _ShowPDF;
            m_Filename = _Filename;
        }

        /// <summary>Puts the web view into Parent.</summary>
        public void AddContentNow(StackLayout Parent)
        {
            m_WebView = new WebView { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            Parent.Children.Add(m_WebView);
        }

        /// <summary>Loads the file into the web view.</summary>
        public void ShowDataImmediate()
        {
            if (m_WebView != null)
                m_WebView.Source = new UrlWebViewSource { Url = new Uri(System.IO.Path.GetFullPath(m_Filename)).AbsoluteUri };
        }

        /// <summary>Lets the web view take the room its parent gives it.</summary>
        public void UpdateLayout()
        {
            (m_WebView?.Parent as Layout)?.ForceLayout();
        }
    }
}
