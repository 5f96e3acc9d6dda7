/*
 * A day header row that shows the short weekday and the date, centred in white. Its background is
 * blue for today or later dates and gray for past dates. It keeps the rows belonging to that day
 * in Content. A search matches the header only through those rows, not through its own text.
 */
using System.Collections.Generic;
using ObbeNex.Base;
using JobBasedPrgBase.Pages;

namespace LibAuftrag.Pages
{
    class CAuftragListViewItemFile_Tagesueberschrift : CAuftragListViewItemFile_TempEintrag
    {
        internal T_Datum m_Datum;

        /// <summary>
        /// This list is filled by other code. While it is empty, Match always returns false.
        /// </summary>
        internal List<CListViewItemJobFile> Content = new List<CListViewItemJobFile>();

        internal CAuftragListViewItemFile_Tagesueberschrift(T_Datum _Datum)
        {
            m_Datum = new T_Datum(_Datum);
        }
        public override string GetName()
        {
            return "" + m_Datum.GetWochentagKurztext() + ", " + m_Datum.ToString();
        }
        public override Xamarin.Forms.Color GetDisplayNameColor()
        {
            return Xamarin.Forms.Color.White;
        }

        public override Xamarin.Forms.FontAttributes GetDisplayNameFontAttribute()
        {
            return Xamarin.Forms.FontAttributes.None;
        }

        /// <summary>
        /// The date is compared with the current date each time it is called, so a header turns
        /// gray once its day has passed. Today itself counts as not past, because only Compare &lt;
        /// 0 returns true.
        /// </summary>
        protected bool LiegtInVergangenheit()
        {
            T_Datum Datum = new T_Datum();
            Datum.SetCurrent();
            if (m_Datum.Compare(Datum) < 0)
            {
                return true;
            }
            return false;
        }
        protected override Xamarin.Forms.Color GetDisplayNameBKColor()
        {
            if (!LiegtInVergangenheit())
            {
                return CColors.m_MFBlau;
            }
            else
            {
                return Xamarin.Forms.Color.Gray;
            }
        }
        protected override bool HasJobFileImage()
        {
            return false;
        }
        protected override Xamarin.Forms.TextAlignment GetHorizontalTextAlignment()
        {
            return Xamarin.Forms.TextAlignment.Center;
        }
        /// <summary>
        /// The header's own weekday and date text is never searched. It matches if at least one
        /// contained row matches the search term.
        /// </summary>
        public override bool Match(string Suchbegriff)
        {
            foreach (CListViewItemJobFile item in Content)
            {
                if (item.Match(Suchbegriff))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
