using System;
using System.Reflection;
using Xamarin.Forms;

namespace ObbeNex.Base
{
    public delegate void T_StartAction();

    /// <summary>
    /// A large button of the start screens and dialogs: a caption, optionally an icon, and an
    /// action run on tap.
    /// </summary>
    public class CStartButton
    {
        protected T_StartAction m_StartAction;
        protected ImageSource m_ImageSource;
        private string _Bezeichnung;
        private Button m_Button;

        public string m_Bezeichnung
        {
            get { return _Bezeichnung; }
            set { _Bezeichnung = value; if (m_Button != null) m_Button.Text = value; }
        }

        public CStartButton(string _Bezeichnung, T_StartAction _StartAction, string _ImageRes = null)
        {
            m_Bezeichnung = _Bezeichnung;
            m_StartAction = _StartAction;
            if (!string.IsNullOrEmpty(_ImageRes))
                m_ImageSource = ValueConverter.GetImageSourceFromName.Current.GetImageSource(_ImageRes);
        }

        protected virtual void OnStartAction()
        {
            m_StartAction?.Invoke();
        }

        /// <summary>
        /// Builds the button once; when AddTo is given the button is also appended to it.
        /// </summary>
        public View GetMainView(Layout<View> AddTo = null)
        {
            if (m_Button == null)
            {
                m_Button = new Button
                {
                    Text = m_Bezeichnung,
                    FontSize = ObbeNex.Pages.PageWithStartButtonsHelper.DefaultButtonFontSize,
                    BackgroundColor = CColors.m_BtnBk,
                    TextColor = CColors.m_BtnText,
                    CornerRadius = 5,
                    ImageSource = m_ImageSource,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                m_Button.Clicked += (s, e) => OnStartAction();
            }
            AddTo?.Children.Add(m_Button);
            return m_Button;
        }
    }

    /// <summary>
    /// A start button whose icon is an embedded image resource of the given assembly.
    /// </summary>
    public class CStartButtonWithImage : CStartButton
    {
        public CStartButtonWithImage(string _Bezeichnung, T_StartAction _StartAction, string ResName, Assembly ResAssembly)
            : base(_Bezeichnung, _StartAction)
        {
            m_ImageSource = ImageSource.FromResource(ResName, ResAssembly);
        }
    }

    /// <summary>
    /// An extra icon with its own action at the right end of a flat start button.
    /// </summary>
    public class CFlatStartButtonAction
    {
        public ImageSource m_ImgSrc;
        public Action m_Action;

        public CFlatStartButtonAction(ImageSource _ImgSrc, Action _Action)
        {
            m_ImgSrc = _ImgSrc;
            m_Action = _Action;
        }
    }
}
