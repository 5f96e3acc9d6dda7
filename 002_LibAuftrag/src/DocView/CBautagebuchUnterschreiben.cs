/*
 * Signing page that closes a Bautagebuch. Opening it marks the diary as closed at once; closing
 * the page without a successful OK resets that flag, so the mark stays only when OnUpdateData
 * accepted a signature. The load step writes an HTML summary of the diary into memory once, and
 * the UI step puts it into a web view shown above the signature pad. On OK, the drawn signature is
 * copied into the diary and JetztAbschliessen runs the base closing step of CBautagebuchView.
 */
using LibAuftrag.Base;
using LibAuftrag.HtmlWriter;
using ObbeNex.Base;
using ObbeNex.HtmlHelper;
using ObbeNex.Pages;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace LibAuftrag.DocView
{
    class CBautagebuchUnterschreiben : ObbeNex.DocView.CBaseView
    {
        CBautagebuchView m_BautagebuchView;

        /// <summary>
        /// Connects OK/Cancel handling to OnUpdateData; the signature pad's change callback marks
        /// it as modified.
        /// </summary>
        internal PageOkCancelHelper m_OkCancelHelper;
        CSignaturView m_SignaturView;

        

        
        /// <summary>
        /// Set only after a signature was accepted; CloseNow reads it to decide whether the closed
        /// flag is undone.
        /// </summary>
        bool m_bOKCalled;

        public CBautagebuchUnterschreiben (CBautagebuchView _BautagebuchView)
        {
            m_BautagebuchView = _BautagebuchView;
            m_BautagebuchView.m_Bautagebuch.m_XmlElement_Abgeschlossen.Value = true;
            m_OkCancelHelper = new PageOkCancelHelper(this, OnUpdateData);

            // Every change reported by the pad marks the page as modified through the helper.
            m_SignaturView = new CSignaturView(
                () =>
                {
                    m_OkCancelHelper.SetModified(true);
                }
                );
        }

        protected override Task CloseNow()
        {
            if (!m_bOKCalled)
            {
                m_BautagebuchView.m_Bautagebuch.m_XmlElement_Abgeschlossen.Value = false;
            }
            return base.CloseNow();
        }


        /// <summary>
        /// An empty signature list fails with a message and leaves m_bOKCalled false. Only a
        /// non-empty one is copied before the diary is closed.
        /// </summary>
        protected Task<CSuccessResult> OnUpdateData()
        {
            if (m_SignaturView.m_NeueUnterschrift.GetList().Count == 0)
            {
                return  Task.FromResult( CSuccessResult.Fehler( "Noch nicht unterschrieben"));
            }

            m_bOKCalled = true;

            m_BautagebuchView.m_Bautagebuch.m_Unterschrift.CopyFrom(m_SignaturView.m_NeueUnterschrift);
            m_BautagebuchView.JetztAbschliessen();

            return Task.FromResult(CSuccessResult.OK());
        }




 
        public override string GetPageSubTitle()
        {
            return "Unterschreiben";
        }

        /// <summary>
        /// Created on first access. LadeDaten_CanBlock writes into it and AfterLoadData_UITask
        /// reads its text.
        /// </summary>
        private CHtmlWriterMem m_HtmlWriterMem
        {
            get
            {
                if (_HtmlWriterMem == null)
                {
                    _HtmlWriterMem = new CHtmlWriterMem();
                }
                return _HtmlWriterMem;
            }
        }
        CHtmlWriterMem _HtmlWriterMem;

        private HtmlWebViewSource m_HtmlWebViewSource
        {
            get
            {
                if (_HtmlWebViewSource == null)
                {
                    _HtmlWebViewSource = new HtmlWebViewSource();
                }
                return _HtmlWebViewSource;
            }
        }
        HtmlWebViewSource _HtmlWebViewSource;

        /// <summary>
        /// Built on first use and bound to the same HtmlWebViewSource that AfterLoadData_UITask
        /// fills.
        /// </summary>
        private WebView m_HtmlContentView
        {
            get
            {
                if (_HtmlContentView == null)
                {
                    _HtmlContentView = new WebView
                    {
                        WidthRequest = 2000,
                        HeightRequest = 2000,
                        Source = m_HtmlWebViewSource,
                        BackgroundColor = CColors.m_ColorWindowBackground
                    };
                }
                return _HtmlContentView;
            }
        }
        WebView _HtmlContentView;

        bool m_bHtmlCreated;

        /// <summary>
        /// Three rows: the web view takes the remaining height (star), the pad takes its own height
        /// (auto), and a blank label fills a fixed 32-unit bottom row.
        /// </summary>
        protected override void AddContent(bool bIsHoriz, StackLayout Parent)
        {
            Grid G = new Grid()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            G.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            G.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

            G.Children.Add(m_HtmlContentView, 0, 0);
            G.Children.Add(m_SignaturView, 0, 1);

            G.RowDefinitions.Add(new RowDefinition { Height = new GridLength(32, GridUnitType.Absolute) });
            G.Children.Add(CCommon.CreateTextLabel(" "), 0, 2);

            Parent.Children.Add(G);

            // Regiemodus is switched off whenever this content is built.
            m_BautagebuchView.m_Bautagebuch.m_bRegiemodus = false;
        }

        /// <summary>
        /// Guarded so repeated loads do not rebuild the HTML. The serial number helper's Update is
        /// waited on synchronously before writing, which blocks this loading step until it
        /// finishes.
        /// </summary>
        protected override void LadeDaten_CanBlock()
        {
            if (!m_bHtmlCreated)
            {
                m_bHtmlCreated = true;
                PelbeRen.ZeitmgmtBase.Base.CSeriennummernHelper.Current.Update().Wait();
                new CHtmlWriterBautagebuchFuerUnterschrift(m_BautagebuchView.m_Bautagebuch, m_HtmlWriterMem).WriteHtml();
            }
        }

        /// <summary>
        /// Runs after loading and turns the buffered HTML into the web view's content.
        /// </summary>
        protected override void AfterLoadData_UITask()
        {
            base.AfterLoadData_UITask();
            m_HtmlWebViewSource.Html = m_HtmlWriterMem.m_Mem.ToString();
        }
        /// <summary>
        /// Touch handling on the pad is added on appearing and removed on disappearing, so it is
        /// active only while the page is shown.
        /// </summary>
        protected override void OnAppearing()
        {

            m_SignaturView.AddTouchEffekt();

            base.OnAppearing();
        }


        protected override void OnDisappearing()
        {
            m_SignaturView.RemoveTouchEffekt();

            base.OnDisappearing();
        }
        /// <summary>
        /// Extra buttons appear only when the diary has photo documentation or weather data; each
        /// pushes its page on top of this one.
        /// </summary>
        protected override void AddShortcutMenueEintraege()
        {
            base.AddShortcutMenueEintraege();
            if (m_BautagebuchView.m_Bautagebuch.m_bHabeFotoDoku)
            {
                AddShortcutImageButton("gallerie.png", new System.Action(() =>
                {
                    StartNewPage(new CBautagebuchFotoFokuView(m_BautagebuchView), true);
                }));
            }
            if (m_BautagebuchView.m_Bautagebuch.m_bHabeWetter)
            {
                AddShortcutImageButton(CAuftragImageSourceFromName.m_ImgSrc_Wetter_Weiss, new System.Action(() =>
                {
                    StartNewPage(new Wetter.PageWetterShow(m_BautagebuchView), true);
                }));
            }
        }
    }
}
