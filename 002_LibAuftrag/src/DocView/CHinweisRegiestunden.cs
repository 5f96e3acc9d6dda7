/*
 * Shows a framed label for a CBautagebuchDoc that names its mode: "Regiearbeiten" while
 * m_bRegiemodus is set and "Auftragsarbeiten" otherwise. The constructor sets only size, corners
 * and shadow. Text, colours and visibility come from UpdateHinweisRegiestunden, which the owner
 * has to call after creating the label and after each change, since nothing here reacts to
 * changes.
 */
using LibAuftrag.Base;
using LibAuftrag.HtmlWriter;
using LibAuftrag.XMLElement;
using ObbeNex.Base;
using ObbeNex.DocView;
using ObbeNex.Gestures;
using ObbeNex.Pages;
using WebServerBase.Zugriffsrechte;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LibAuftrag.DocView
{
    internal class CHinweisRegiestundenBase : Frame
    {
        CBautagebuchDoc m_Bautagebuch;
        Label m_Label;

        internal CHinweisRegiestundenBase (CBautagebuchDoc _Bautagebuch)
        {
            m_Bautagebuch = _Bautagebuch;
            BorderColor = CColors.m_MFBlau ;
            Content = (m_Label = CCommon.CreateLabel(""));
            m_Label.HorizontalTextAlignment = TextAlignment.Center;
            m_Label.VerticalTextAlignment = TextAlignment.Center;
            CornerRadius = 5;
            Padding = (Thickness)5;
            HeightRequest = 2 * CCommon.DefaultCtrlFontSize;
            if ( Device.RuntimePlatform == "Android")
            {
                HasShadow = true;
            }
            else
            {
                HasShadow = false;
            }
        }

        string GetHinweistext ()
        {
            if (!m_Bautagebuch.m_bRegiemodus)
            {
                return "Auftragsarbeiten";
            }
            return "Regiearbeiten";
        }

        internal void UpdateHinweisRegiestunden ()
        {
            // Outside Regie mode the hint shows only when the diary already holds Regie work; with
            // the mode off and no such work it is hidden.
            IsVisible = m_Bautagebuch.m_bRegiemodus || m_Bautagebuch.HabeRegiearbeiten();
            // The two modes swap the colours. In Regie mode the frame is transparent with an
            // orange border and the label takes the window background. Otherwise the frame and the
            // label are filled with the menu background inside a blue border.
            m_Label.TextColor = m_Bautagebuch.m_bRegiemodus ? CColors.m_MenuBk : CColors.m_MenuBtnText;
            BackgroundColor = !m_Bautagebuch.m_bRegiemodus ? CColors.m_MenuBk : Color.Transparent; 
            m_Label.BackgroundColor = m_Bautagebuch.m_bRegiemodus ? CColors.m_ColorWindowBackground : CColors.m_MenuBk;
            BorderColor = m_Bautagebuch.m_bRegiemodus ? CBautagebuchView.m_Orange : CColors.m_MFBlau;
            m_Label.Text = GetHinweistext();
        }

    }

    internal class CHinweisRegiestundenOben : CHinweisRegiestundenBase
    {
        internal CHinweisRegiestundenOben(CBautagebuchDoc _Bautagebuch) : base(_Bautagebuch)
        {
        }

    }
}
