/*
 * Date separator row for the planner list. It shows the date as centred white text on a blue
 * background for today and later dates, and on grey once the date has passed, using the base
 * class's comparison with today.
 */
using Xamarin.Forms;
using ObbeNex.Base;

namespace PelbeRen.BstPlaner.Base
{
    public class CBstPlanerHeaderListEntry : CBstPlanerListEntryBase
    {
        public T_Datum m_Data;

        public CBstPlanerHeaderListEntry(T_Datum _Data)
        {
            m_Data = _Data;
        }

        protected override string GetText()
        {
            return m_Data.ToString();
        }

        protected override TextAlignment GetHorizontalTextAlignment()
        {
            return TextAlignment.Center;
        }

        protected override T_Datum GetDatum()
        {
            return m_Data;
        }

        protected override Color GetBkColor()
        {
            if (LiegtInVergangenheit() == false)
                return CColors.m_MFBlau;
            return Color.Gray;
        }
        protected override Color GetTextColor()
        {
            return Color.White;
        }
    }

}
