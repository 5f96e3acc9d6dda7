/*
 * Text input frames for the multi-user configuration. The label is hidden, spacing is removed, and
 * every text change marks the owning configuration as modified. The second class is the same input
 * in password mode.
 */
using ObbeNex.Controls;
using Xamarin.Forms;

namespace LibAuftrag.Pages
{
    internal class CDialogFrame_EingabeString_MU : CDialogFrame_EingabeString
    {
        private CFrameContent_KonfigurationMultiUser m_Parent;

        /// <summary>
        /// The base gets empty label and value strings because the label is hidden right below.
        /// </summary>
        internal CDialogFrame_EingabeString_MU(CFrameContent_KonfigurationMultiUser _Parent) : base("", "", true)
        {
            Main.Spacing = 0;
            m_Lbl.IsVisible = false;
            m_Parent = _Parent;
        }


        public override View GetMainView() { return Main; }

        protected override void OnTextChangedListener(object sender, TextChangedEventArgs e)
        {
            // Marks the change on m_Parent.m_Parent, not on the frame content itself.
            m_Parent.m_Parent.SetModified();
        }
    }

    internal class CDialogFrame_EingabePwdFuer : CDialogFrame_EingabeString_MU
    {
        internal CDialogFrame_EingabePwdFuer(CFrameContent_KonfigurationMultiUser _Parent) : base(_Parent) 
        {
            SetPasswordMode(true);
        }
    }
}
