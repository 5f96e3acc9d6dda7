/*
 * A plain text row that shows the given text as its name, in the foreground colour with no font
 * attributes. It has a transparent background and no file image, so it carries no file or period
 * of its own.
 */
using ObbeNex.Base;
using Xamarin.Forms;

namespace LibAuftrag.Pages
{
    class CAuftragListViewItemFile_SimpleText : CAuftragListViewItemFile_TempEintrag 
    {
        private string m_Text;

        internal CAuftragListViewItemFile_SimpleText(string _Text)
        {
            m_Text = _Text;
        }

        public override string GetName()
        {
            return m_Text;
        }

        public override Xamarin.Forms.Color GetDisplayNameColor()
        {
            return CColors.m_ColorForeground;
        }

        public override Xamarin.Forms.FontAttributes GetDisplayNameFontAttribute()
        {
            return Xamarin.Forms.FontAttributes.None;
        }

        protected override Xamarin.Forms.Color GetDisplayNameBKColor()
        {
            return Xamarin.Forms.Color.Transparent;
        }
        protected override bool HasJobFileImage()
        {
            return false;
        }

    }
}
